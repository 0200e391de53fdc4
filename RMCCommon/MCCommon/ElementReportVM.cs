/*
 * Holds one row of a file's results: element name, id, item count and a free text value, plus a
 * reference back to the FileResultVM that lists it. Whether the row may be shown depends on its
 * own flag and also on that owner's file type. The owner must be set before AllowShow can be true.
 */
using System.Diagnostics;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    [DebuggerDisplay("Name: {ElementName}")]
    public class ElementReportVM : ViewModel.NotifyBase
    {
        /// <summary>
        /// Showable has no property setter and raises no notification, so it keeps its constructor
        /// value for the life of the object.
        /// </summary>
        public ElementReportVM(string elemName, int elemID, int totalCount, bool Showable)
        {
            _name = elemName;
            _id = elemID;
            _count = totalCount;
            _show = Showable;
            
        }
        public string ElementName
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("ElementName");
            }
        }
        public int ElemID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("ElemID");
            }
        }
        public int ItemsCount
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
                OnPropertyChanged("ItemsCount");
            }
        }

        public bool AllowShow
        {
            get
            {
                if (_fr == null)
                    return false;
                // True only for rows of a Primary file whose own flag is set, and always false for
                // rows of Link or Total results.
                return (_fr.FileType == FileResultVM.FileTypeEnum.Primary) && _show;
            }
        }
        public FileResultVM FileResult
        {
            get
            {
                return _fr;
            }
            set
            {
                _fr = value;
                OnPropertyChanged("FileResult");
                // AllowShow depends on the owner, so bound views are told to read it again
                // whenever the owner changes.
                OnPropertyChanged("AllowShow");
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        private bool _show = false;
        FileResultVM _fr;
        string _name = string.Empty;
        int _id = -1;
        int _count = -1;

        string _value = string.Empty;

        public ElementReportVM Clone()
        {
            // The owner is not copied, so a clone reports AllowShow false until
            // FileResultVM.AddListItem sets its FileResult.
            ElementReportVM clone = new ElementReportVM(ElementName, ElemID, ItemsCount, _show);
            clone.Value = this.Value;
            return clone;
        }
    }


}
