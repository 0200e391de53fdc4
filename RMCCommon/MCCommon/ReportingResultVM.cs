using System;
using System.Collections.Generic;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// UI Object for displaying one or more report files with an optional header
    /// label and resource count.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Name: {Name}")]
    public class ReportingResultVM : ViewModel.NotifyBase
    {
        // resources.
        string _name = string.Empty;
        string _description = string.Empty;
        List<FileResultVM> _result = new List<FileResultVM>();
        string _total = string.Empty;

        public ReportingResultVM(string name, string description)
        {
            _name = name;
            _description = description;
        }

        /// <summary>
        /// Name of the collection of report files.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Description for this collection of report files.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// Result collection (store paths to report files).
        /// </summary>
        public List<FileResultVM> Result { get { return _result; } }
        /// <summary>
        /// Gets the display for the count at the bottom of the result; will return
        /// empty string if there are no values.
        /// </summary>
        public string TotalDisplay
        {
            get { return _total; }
            // Unlike the other setters, this one raises PropertyChanged even when the value is
            // unchanged.
            set { _total = value; OnPropertyChanged("TotalDisplay"); }
        }

        /// <summary>
        /// Shortcut method to add a result to the collection (and also the
        /// totals if this instance is not simply an aggregate).
        /// </summary>
        /// <param name="rslt"></param>
        public void AddResult(FileResultVM rslt)
        {
            _result.Add(rslt);
            OnPropertyChanged("Result");
        }
        /// <summary>
        /// Calculates the count for this set of results. 
        /// </summary>
        public void GetTotalCount()
        {
            // Builds the display right to left, putting a comma before every third digit: 1234567
            // gives "1,234,567" and 0 gives "0". The separator is always a comma, whatever the
            // culture.
            var cnt = 0;
            foreach (FileResultVM item in _result)
                cnt += item.TotalCount;
            var cntStr = cnt.ToString();
            string display = string.Empty;
            int x = 0, tri = 0;
            for (x = cntStr.Length - 1; x >= 0; x--)
            {
                display = display.Insert(0, cntStr[x].ToString());
                tri++;
                if (tri == 3)
                {
                    display = display.Insert(0, ",");
                    tri = 0;
                }
            }
            // A count with a multiple of three digits gets a leading comma (123 becomes ",123"),
            // which this trim removes.
            display = display.Trim(new char[] { ',' });
            TotalDisplay = display;
        }
        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns></returns>
        public ReportingResultVM Clone()
        {
            // Only Name, Description and cloned items are copied. TotalDisplay starts empty on the
            // clone until GetTotalCount is called on it.
            ReportingResultVM clone = new ReportingResultVM(Name, Description);
            foreach (FileResultVM item in Result)
                clone.AddResult(item.Clone());
            return clone;
        }
    }
}
