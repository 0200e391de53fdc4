using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// UI Object for displaying Report Dialog; will include a list of one or
    /// more CheckResultVM objects to be rendered in HTML output when the window 
    /// closes.
    /// </summary>
    public class ReportDialogVM : ViewModel.NotifyBase
    {
        /// <summary>
        /// VM for report dialog.
        /// </summary>
        public ReportDialogVM()
        { }

        // resources.
        List<CheckResultVM> _results = new List<CheckResultVM>();
        string _title = string.Empty;
        ImageSource _icon;
        ImageSource _image;

        /// <summary>
        /// Collection of Check Results to display in dialog.
        /// </summary>
        public List<CheckResultVM> Results { get { return _results; } }
        /// <summary>
        /// The check that has the focus, can be null if no selection.
        /// </summary>
        public CheckResultVM ActiveResult
        {
            get
            {
                // The first selected result in list order wins if several are selected. Returns
                // null when none is selected or the list is empty.
                foreach (CheckResultVM rslt in Results)
                    if (rslt.IsSelected) return rslt;
                return null;
            }
        }
        /// <summary>
        /// Configuration name at the time of the run
        /// </summary>
        public string WindowTitle
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("WindowTitle");
                }
            }
        }
        /// <summary>
        /// The icon associated with the configuration at the time of the run.
        /// </summary>
        public ImageSource MainIcon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    OnPropertyChanged("MainIcon");
                }
            }
        }
        /// <summary>
        /// The image associated with the configuration at the time of the run.
        /// </summary>
        public ImageSource MainImage
        {
            get { return _image; }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnPropertyChanged("MainImage");
                }
            }
        }
        /// <summary>
        /// The user editable name of the configuration.
        /// </summary>
        public string ConfigName { get; set; }

        /// <summary>
        /// Adds a result to the dialog.
        /// </summary>
        /// <param name="vm"></param>
        public void AddResult(CheckResultVM vm)
        {
            _results.Add(vm);
            // The back-reference is set before selecting, so anything reacting to IsSelected can
            // already reach this dialog.
            vm.ReportVM = this;
            vm.IsSelected = true;
            // Results hands out the same List instance, which raises no change events itself, so
            // both properties are announced by hand. ActiveResult can change because the new entry
            // is now selected.
            OnPropertyChanged("Results");
            OnPropertyChanged("ActiveResult");
        }
        /// <summary>
        /// Sets dialog object based on the specfified configuration. A null value
        /// will not change anything.
        /// </summary>
        /// <param name="cf"></param>
        public void SetUIValues(ConfigurationVM cf)
        {
            if (cf != null)
            {
                // A configuration named "Walls" gives the title "Walls | Report". ConfigName is a
                // plain auto-property and raises no change notification.
                WindowTitle = cf.ConfigName + " | Report";
                MainImage = cf.MainImage;
                MainIcon = cf.MainIcon;
                ConfigName = cf.ConfigName;
            }
        }
        /// <summary>
        /// Checks to see if a file exists on for the current check - based on a
        /// passed in base folder
        /// </summary>
        /// <param name="baseFolder"></param>
        /// <returns></returns>
        public List<string> GetExistingPaths(string baseFolder)
        {
            // Keeps only the results whose file exists, in Results order. The path is baseFolder
            // plus DisplayName plus ".html", so a folder "Reports" and a name "Doors" give
            // "Reports\Doors.html". The path is built twice: once to test for the file and once to
            // return it.
            return Results
                .Where(x => System.IO.File.Exists(System.IO.Path.Combine(baseFolder, x.DisplayName + ".html")))
                .Select(x => System.IO.Path.Combine(baseFolder, x.DisplayName + ".html")).ToList();
        }

    }
}
