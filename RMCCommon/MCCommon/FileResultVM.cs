/*
 * Collects the results of one checked model file, a linked file or the combined total, and turns
 * them into display values for a results view. Rows come in through AddListItem, which points each
 * ElementReportVM back at this object and refreshes every property that depends on the list. The
 * summary text, total, expand state and grid width are computed each time they are read. Clone
 * rebuilds the whole structure and re-adds copied rows so they point at the new owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    [DebuggerDisplay("{FileDisplay}")]
    public class FileResultVM : ViewModel.NotifyBase
    {
        public enum FileTypeEnum { Primary, Link, Total };

        string _path = string.Empty;
        string _override = string.Empty;
        FileTypeEnum _type;
        /// <summary>
        /// Default panel width. GridWidth reads this minus 30, so 250 gives 220.
        /// </summary>
        double _width = 250;
        List<ElementReportVM> _items = new List<ElementReportVM>();
        bool _showList;

        bool _showCountColumn;

        public FileResultVM(string filePath, FileTypeEnum myType, bool ShowList)
        {
            _path = filePath;
            _type = myType;
            _showList = ShowList;
        }
        /// <summary>
        /// The parameterless constructor makes the Total entry: the path stays empty, and FileName
        /// and FileDisplay both return "Total".
        /// </summary>
        public FileResultVM()
        {
            _type = FileTypeEnum.Total;
        }

        public string FilePath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                OnPropertyChanged("FilePath");
                OnPropertyChanged("FileName");
                OnPropertyChanged("FileDisplay");
            }
        }
        public FileTypeEnum FileType
        {
            get
            {
                return _type;
            }
        }
        public string FileName
        {
            get
            {
                if (_type == FileTypeEnum.Total)
                    return "Total";
                return Path.GetFileName(_path);
            }
        }
        /// <summary>
        /// Summed on every read from each row's ItemsCount, so rows counting 3 and 5 give 8 and an
        /// empty list gives 0.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int count = 0;
                foreach (ElementReportVM elemVm in _items)
                {
                    count += elemVm.ItemsCount;
                }
                return count;
            }
        }
        /// <summary>
        /// Returns the live list. Adding to it directly skips the owner link and the notifications
        /// that AddListItem provides, and both sort methods replace it with a new list.
        /// </summary>
        public List<ElementReportVM> ListItems
        {
            get
            {
                return _items;
            }
        }
        public string DisplayOverride
        {
            get
            {
                return _override;
            }
            set
            {
                _override = value;
                OnPropertyChanged("DisplayOverride");
                OnPropertyChanged("SummaryDisplay");
            }
        }
        public string SummaryDisplay
        {
            get
            {
                // With an empty override the numeric total is shown, for example "8". Any other
                // text is shown in its place.
                if (_override == string.Empty)
                    return TotalCount.ToString();
                return _override;
            }
        }
        public string FileDisplay
        {
            get
            {
                switch (_type)
                {
                    case FileTypeEnum.Link:
                        // A link file named A.rvt is shown as "(Link) A.rvt".
                        return "(" + FileType.ToString() + ") " + FileName;
                    case FileTypeEnum.Primary:
                        return FileName;
                    case FileTypeEnum.Total:
                        return "Total";
                    default:
                        return "Error";
                }
            }
        }
 
        public bool ShowList
        {
            get
            {
                return _showList && ListItems.Count > 0;
            }
        }
        public double DisplayWidth
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                OnPropertyChanged("DisplayWidth");
                OnPropertyChanged("GridWidth");
            }
        }
        public double GridWidth
        {
            get
            {
                return _width - 30;
            }
        }
        public bool AllowExpand
        {
            get
            {
                // Gives the same result as ShowList: false when there are no rows, otherwise the
                // constructor's ShowList flag.
                if (ListItems.Count == 0)
                    return false;
                if (_showList) return true;
                else
                    return false;
            }
        }
        public bool ShowCountColumn
        {
            get
            {
                return _showCountColumn;
            }
            set
            {
                _showCountColumn = value;
                OnPropertyChanged("ShowCountColumn");
            }
        }


        bool _showValues;
        public bool ShowValues
        {
            get
            {
                return _showValues;
            }
            set
            {
                _showValues = value;
                OnPropertyChanged("ShowValues");
            }
        }

        public void AddListItem(ElementReportVM item)
        {
            // The back reference is set first, so the row's AllowShow already reflects this file's
            // type when the list notifications go out.
            item.FileResult = this;
            _items.Add(item);
            OnPropertyChanged("TotalCount");
            OnPropertyChanged("ShowList");
            OnPropertyChanged("AllowExpand");
            OnPropertyChanged("SummaryDisplay");
            OnPropertyChanged("ListItems");
        }

        public void SortResultsByCount()
        {
            // Sorts ascending and then reverses, which puts the largest counts first. Because
            // OrderBy keeps equal items in order, reversing flips them, so A3, B5, C3 becomes B5,
            // C3, A3.
            _items = _items.OrderBy(x => x.ItemsCount).Reverse().ToList();
            OnPropertyChanged("ListItems");
        }
        public void SortResultsByName()
        {
            // Orders by ElementName with the default string comparer and, like the count sort,
            // assigns a new list.
            _items = _items.OrderBy(x => x.ElementName).ToList();
            OnPropertyChanged("ListItems");
        }
       
        public FileResultVM Clone()
        {
            FileResultVM clone = new FileResultVM(this.FilePath, this.FileType, _showList);
            clone.DisplayOverride = this.DisplayOverride;
            clone.DisplayWidth = this.DisplayWidth;
            clone.ShowCountColumn = this.ShowCountColumn;
            clone.ShowValues = this.ShowValues;

            foreach (ElementReportVM itemVM in this.ListItems)
            {
                // Each row is cloned and added through AddListItem, so its FileResult points at
                // the clone.
                clone.AddListItem(itemVM.Clone());
            }
            return clone;
        }
    }
}
