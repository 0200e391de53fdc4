/*
 * Holds the file list and dialog settings for a batch check. The constructor seeds FileList with
 * the current file, if one is given, followed by any preselected paths. The title, icon and image
 * are plain properties set after construction.
 */
using System.Collections.Generic;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    [System.Diagnostics.DebuggerDisplay("{Option}")]
    public class BatchVM : NotifyBase
    {
        string _current = string.Empty;

        /// <summary>
        /// Paths are added as given, with no duplicate check, so a path that is both current and
        /// preselected appears twice. The current path is kept in _current, not in CurrentFilePath.
        /// </summary>
        public BatchVM(string currentFile = null, List<string> preSelectFiles = null)
        {
            FileList = new ObservableCollection<FileCheckSetting>();
            _current = currentFile;
            if (!string.IsNullOrEmpty(_current))
            {
                FileList.Add(new FileCheckSetting() { FilePath = _current });
            }
            if (preSelectFiles != null)
            {
                foreach (string filePath in preSelectFiles)
                {
                    FileList.Add(new FileCheckSetting() { FilePath = filePath });
                }
            }
        }
        
        public ObservableCollection<FileCheckSetting> FileList { get; set; }
        public string CurrentFilePath { get; set; }
        public string DialogTitle { get; set; }
        public ImageSource MainIcon { get; set; }
        public ImageSource MainImage { get; set; }
    }
}
