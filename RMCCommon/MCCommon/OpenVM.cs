/*
 * View model of the open dialog. It lists the configurations found in the template folder, keeps
 * the choice between one of them and a browsed path, and turns that choice into ConfigToLoad. The
 * setters keep the choices exclusive: picking an entry from one list clears the other list and
 * turns off OpenNew, while setting NewPath turns OpenNew on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Choices of Wnd_Open: a configuration of the template folder (the sample DefaultConfig or another
    /// configuration kept there) or a file the user browses to.
    /// </summary>
    public class OpenVM : NotifyBase
    {
        private bool _openNew;
        private string _newPath = string.Empty;
        private string _selectedLocal = string.Empty;
        private string _selectedSample = string.Empty;

        public OpenVM()
        {
            // Both lists start empty, so a missing default file or template folder leaves empty
            // lists, not null.
            SampleConfigs = new List<string>();
            LocalConfigs = new List<string>();
            if (File.Exists(sharedData.SetupInfo.DefaultConfig))
                SampleConfigs.Add(Path.GetFileName(sharedData.SetupInfo.DefaultConfig));
            // Holds every .xml file in the folder except the sample's file name, sorted by name.
            if (Directory.Exists(sharedData.SetupInfo.TemplateFolder))
                LocalConfigs = Directory.GetFiles(sharedData.SetupInfo.TemplateFolder, "*.xml").Select(x => Path.GetFileName(x))
                    .Where(x => !SampleConfigs.Contains(x)).OrderBy(x => x).ToList();
            // The sample is preselected when it exists, so without further input ConfigToLoad
            // points to it.
            _selectedSample = SampleConfigs.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Configurations of the template folder other than the sample.
        /// </summary>
        public List<string> LocalConfigs { get; private set; }

        /// <summary>
        /// The sample configuration of the template folder (DefaultConfig).
        /// </summary>
        public List<string> SampleConfigs { get; private set; }

        public bool OpenNew
        {
            get { return _openNew; }
            set
            {
                _openNew = value;
                OnPropertyChanged("OpenNew");
                OnPropertyChanged("UseDefaultConfig");
            }
        }

        /// <summary>
        /// Inverse view of OpenNew for a second option button; setting either one raises both.
        /// </summary>
        public bool UseDefaultConfig
        {
            get { return !_openNew; }
            set { OpenNew = !value; }
        }

        public string NewPath
        {
            get { return _newPath; }
            set
            {
                _newPath = value;
                OnPropertyChanged("NewPath");
                // Typing or browsing a path selects the browse option.
                OpenNew = true;
            }
        }

        public string SelectedLocal
        {
            get { return _selectedLocal; }
            set
            {
                _selectedLocal = value;
                OnPropertyChanged("SelectedLocal");
                // Only a non-empty pick clears the other list, so a list clearing itself to empty
                // does not undo the other list's choice.
                if (!string.IsNullOrEmpty(value))
                {
                    _selectedSample = string.Empty;
                    OnPropertyChanged("SelectedSample");
                    UseDefaultConfig = true;
                }
            }
        }

        public string SelectedSample
        {
            get { return _selectedSample; }
            set
            {
                _selectedSample = value;
                OnPropertyChanged("SelectedSample");
                if (!string.IsNullOrEmpty(value))
                {
                    _selectedLocal = string.Empty;
                    OnPropertyChanged("SelectedLocal");
                    UseDefaultConfig = true;
                }
            }
        }

        /// <summary>
        /// Path of the configuration chosen.
        /// </summary>
        public string ConfigToLoad
        {
            // Order of priority: the browsed path when OpenNew is set, then the local pick, then
            // the sample. The result is empty when none is set, for example with OpenNew false and
            // both picks empty.
            get
            {
                if (OpenNew)
                    return NewPath;
                if (!string.IsNullOrEmpty(SelectedLocal))
                    return Path.Combine(sharedData.SetupInfo.TemplateFolder, SelectedLocal);
                if (!string.IsNullOrEmpty(SelectedSample))
                    return Path.Combine(sharedData.SetupInfo.TemplateFolder, SelectedSample);
                return string.Empty;
            }
        }
    }
}
