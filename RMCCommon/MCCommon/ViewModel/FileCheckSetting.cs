/*
 * Holds the settings for checking one file: its path, whether its links are checked too, and a
 * file name taken from the path on each read.
 */
using System.IO;

namespace DORRENO.Revit.ModelChecker.MCCommon.ViewModel
{
    public class FileCheckSetting : NotifyBase
    {
        private string _path = string.Empty;

        public string FilePath
        {
            get { return _path; }
            set
            {
                // Both setters raise no notification when the value is unchanged, so assigning the
                // same value again fires no event.
                if (_path != value)
                {
                    _path = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        private bool _links = false;
        public bool CheckLinks
        {
            get { return _links; }
            set
            {
                if (_links != value)
                {
                    _links = value;
                    OnPropertyChanged("CheckLinks");
                }
            }
        }

        public string FileName
        {
            get
            {
                return Path.GetFileName(_path);
            }
        }
    }
}
