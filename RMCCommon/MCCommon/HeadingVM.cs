/*
 * View model of one heading in a configuration. It owns an observable list of sections and filters
 * that list into the sections that will run and those the summary shows. Text edits mark the
 * owning configuration dirty, and selection changes are passed up to it; both calls are skipped
 * when the heading has no configuration.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// UI Object for a heading of the configuration: a titled group of sections.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{HeadingText}")]
    public class HeadingVM : NotifyBase
    {
        /// <summary>
        /// May be null, and every use of it is guarded.
        /// </summary>
        ConfigurationVM _config;
        ObservableCollection<SectionVM> _sections = new ObservableCollection<SectionVM>();
        string _text, _description;
        bool _selected, _isExpandedPrimary;

        /// <summary>
        /// Chains to the full constructor with an empty description.
        /// </summary>
        public HeadingVM(string text, ConfigurationVM config)
            : this(text, config, string.Empty)
        {
        }

        public HeadingVM(string text, ConfigurationVM config, string description)
        {
            _text = text;
            _config = config;
            _description = description;
        }

        /// <summary>
        /// The configuration this heading belongs to (null for a heading read back from a report).
        /// </summary>
        public ConfigurationVM Config { get { return _config; } }

        public string HeadingText
        {
            get { return _text; }
            set
            {
                _text = value;
                if (Config != null) Config.Dirty = true;
                OnPropertyChanged("HeadingText");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                if (Config != null) Config.Dirty = true;
                OnPropertyChanged("Description");
            }
        }

        public ObservableCollection<SectionVM> Sections { get { return _sections; } }

        /// <summary>
        /// Sections that will run: checked, with active checks.
        /// </summary>
        public List<SectionVM> ActiveSections
        {
            // Computed afresh on each read, so it reflects the section states at that moment. The
            // UI only sees a change when ActiveSections is raised.
            get { return _sections.Where(x => x.IsChecked && x.HasActiveChecks).ToList(); }
        }

        /// <summary>
        /// Sections shown in the settings summary: those holding checks.
        /// </summary>
        public List<SectionVM> SummarySections
        {
            get { return _sections.Where(x => x.HasChecks).ToList(); }
        }

        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                // The guard keeps repeated sets of the same value from calling SelectionChanged on
                // the configuration again.
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged("IsSelected");
                    if (_config != null)
                        _config.SelectionChanged();
                }
            }
        }

        public bool IsExpandedPrimary
        {
            get { return _isExpandedPrimary; }
            set
            {
                _isExpandedPrimary = value;
                OnPropertyChanged("IsExpandedPrimary");
            }
        }

        public void AddSection(SectionVM sc)
        {
            // The section is adopted here: it points back to this heading, and its Parent is
            // cleared so it sits directly under the heading. Both lists that depend on Sections
            // are then announced.
            sc.Heading = this;
            sc.Parent = null;
            _sections.Add(sc);
            OnPropertyChanged("Sections");
            OnPropertyChanged("ActiveSections");
        }
    }
}
