/*
 * A view model for one configurable check in a model-checker configuration. It holds the check's
 * name, type, failure condition, failure message, filters and nested option checks, and raises
 * property-change notifications for a bound UI. Most edits mark the owning configuration dirty.
 * Filters sit in an observable collection: filterChange links each added filter back to this check
 * and refreshes the grouping preview, and GetFilterGroupings splits the ordered filters into OR
 * groups of AND/Exclude sub-groups. Setup goes through Initialize, which either starts a wizard
 * whose result is copied in by CloneExisting, or marks the check initialized at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using DORRENO.Revit.ModelChecker.MCConfigurator.Wizard;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Collections.Specialized;
using System.Diagnostics;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
	/// <summary>
	/// Shows the name and the effective run state, parents included, in the debugger.
	/// </summary>
	[DebuggerDisplay("{Name} : {RunCheck}")]
    public class CheckVM : NotifyBase
    {
        /// <summary>
        /// May be null; every use below is guarded, and the constructor subscribes to its
        /// PropertyChanged when present.
        /// </summary>
        private ConfigurationVM _config;
        private bool _isChecked = true;
        private List<CheckOptionVM> _checkOptions;
        private CheckOptionVM _selectedOpt;
        /// <summary>
        /// Child option checks, filled only through AddOption so that each child's parent link is
        /// set.
        /// </summary>
        private List<CheckVM> _options = new List<CheckVM>();
        private bool _isRequired;
        private bool _selected;
        /// <summary>
        /// Set only after the user confirms the caution dialog, so that dialog appears at most once
        /// per instance.
        /// </summary>
        private bool _warningGiven;
        /// <summary>
        /// True means a general (model) check and false means an element check; IsModelCheck and
        /// IsElementCheck are two views of this one flag.
        /// </summary>
        private bool _model;
        private bool _showList;
        private string _name;
        private string _description;
        private FailureConditions _cond = FailureConditions.ReportElements;
        private string _failMessage;
        private double _comboWidth;
        /// <summary>
        /// Together with _useWizard this picks one of three panels: wizard, choice or advanced.
        /// </summary>
        private bool _initialized;
        private bool _useWizard;
        private WizardVM _wizard;

        /// <summary>
        /// Each value becomes a CheckOptionVM in the constructor, so a value added here also
        /// appears in the type list.
        /// </summary>
        public enum CheckTypes
        {
            Custom,
            FileSize,
            UnusedElements,
            AreaSpaceSchemes,
            VolumeComputations,
            LineStyles,
            ObjectStyles, 
            ProjectInformation, 
            WarningCount, 
            DesignOptions, 
            RasterImages, 
            ViewsNotOnSheets, 
            ViewsWithHiddenElements, 
            Worksets, 
            WorksetPlacement
        }

        public enum FailureConditions
        {
            NoElements,
            ReportElements
        }

        public CheckVM(ConfigurationVM vm)
        {
            // Builds one option per check type, sorted by title, and starts on the Custom entry.
            _checkOptions = Enum.GetValues(typeof(CheckTypes)).Cast<CheckTypes>().Select(x => new CheckOptionVM(x)).OrderBy(x => x.CheckTitle).ToList();
            _selectedOpt = _checkOptions.FirstOrDefault(x => x.CheckType == CheckTypes.Custom);
            if (_selectedOpt == null)
                _selectedOpt = _checkOptions.First();

            _config = vm;
            // The configuration is optional; when it is present, its AllowRequired changes are
            // relayed by configPropChange.
            if (_config != null)
                _config.PropertyChanged += configPropChange;

            Filters = new ObservableCollection<FilterVM>();
            // Subscribed before any filter is added, so every filter, the first one included, gets
            // linked by filterChange.
            Filters.CollectionChanged += filterChange;
        }

        public bool IsInitialized
        {
            get
            {
                return _initialized;
            }
            set
            {
                if (_initialized != value)
                {
                    _initialized = value;
                    OnPropertyChanged("IsInitialized");
                    OnPropertyChanged("ShowWizard");
                    OnPropertyChanged("ShowChoice");
                    OnPropertyChanged("ShowAdvanced");
                }
            }
        }
        /// <summary>
        /// Before initialization the wizard panel shows if Initialize chose the wizard and the
        /// choice panel otherwise; after initialization only the advanced panel shows.
        /// </summary>
        public bool ShowWizard
        {
            get
            {
                return !_initialized && _useWizard;
            }
        }
        public bool ShowChoice
        {
            get
            {
                return !_initialized && !_useWizard;
            }
        }
        public bool ShowAdvanced
        {
            get { return _initialized; }
        }
        
        public WizardVM MyWizard
        {
            get
            {
                return _wizard;
            }
            set
            {
                if (_wizard != value)
                {
                    _wizard = value;
                    OnPropertyChanged("MyWizard");
                }
            }
        }

        public bool IsRequired
        {
            // The stored flag counts only when the configuration allows required checks or there
            // is no configuration. The setter has no equality test, so every assignment marks the
            // configuration dirty.
            get { return ((_config == null || _config.AllowRequired) && _isRequired); }
            set { _isRequired = value; if (_config != null) _config.Dirty = true; OnPropertyChanged("IsRequired"); }
        }

        public bool ShowRequirementValue
        {
            get { return (_config != null && _config.AllowRequired); }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    // The caution dialog can appear only in dialog mode, only when switching on,
                    // only for a name listed in CautionNames and only once per instance. Cancel
                    // returns before the assignment, so the check stays off and no notifications
                    // are raised.
                    if (_config != null && _config.DialogMode)
                    {
                        if (value && !_warningGiven && _config.CautionNames.Contains(_name))
                        {
                            string warningMessage = "Please Note:  The following checks may take a very long time to run on large models (even hours ";
                            warningMessage += "on extremely large models) due to the process necessary to properly analyze these models:\n\n";
                            foreach (string str in _config.CautionNames)
                            {
                                warningMessage += str + "\n";
                            }
                            warningMessage += "\nPlease make sure you have saved your file and have allowed sufficient time ";
                            warningMessage += "before enabling these checks.";
                            if (MessageBox.Show(warningMessage, "Caution", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                                return;
                            _warningGiven = true;
                        }
                    }
                    _isChecked = value;
                    if (_config != null)
                        _config.Dirty = true;
                    OnPropertyChanged("IsChecked");
                    // RunCheck is derived from IsChecked, so it is re-announced too.
                    OnPropertyChanged("RunCheck");
                }
            }
        }

        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged("IsSelected");
                    // The configuration is told about a selection change only when the value
                    // actually changes.
                    if (_config != null)
                        _config.SelectionChanged();
                }
            }
        }

        public bool IsModelCheck
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    _model = value;
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("IsModelCheck");
                    OnPropertyChanged("IsElementCheck");
                    OnPropertyChanged("HeaderText");
                    OnPropertyChanged("ConversionText");
                    OnPropertyChanged("AllowFilters");
                }
            }
        }

        public bool IsElementCheck
        {
            get { return !_model; }
            // The flag changes only when the requested state differs from the current one; for
            // example, with _model true, setting IsElementCheck to true matches `_model == value`
            // and sets _model to false.
            set
            {
                if (_model == value)
                {
                    _model = !value;
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("IsModelCheck");
                    OnPropertyChanged("IsElementCheck");
                    OnPropertyChanged("HeaderText");
                    OnPropertyChanged("ConversionText");
                    OnPropertyChanged("AllowFilters");
                }
            }
        }

        public string HeaderText
        {
            get
            {
                if (IsModelCheck)
                    return "General Check";
                else
                    return "Element Check";
            }
        }

        public string ConversionText
        {
            get
            {
                if (IsModelCheck)
                    return "(Convert to Element Check)";
                else
                    return "(Convert to General Check)";
            }
        }

        public bool ShowList
        {
            get { return _showList; }
            set
            {
                if (_showList != value)
                {
                    _showList = value;
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("ShowList");
                }
            }
        }

        public bool AllowRequired
        {
            get { return (_config != null && _config.AllowRequired); }
        }

        /// <summary>
        /// Element checks always allow filters; general checks allow them only when their type is
        /// Custom.
        /// </summary>
        public bool AllowFilters
        {
            get
            {
                return (IsElementCheck || 
                    (SelectedCheck != null && SelectedCheck.CheckType == CheckTypes.Custom));
            }
        }

        public ConfigurationVM Config
        {
            get { return _config; }
        }

        /// <summary>
        /// The effective state walks up the parent chain. An unchecked check is false. An option
        /// follows its parent check's RunCheck, and a top-level check follows its section's
        /// IsChecked. For example, an option under a checked parent whose section is unchecked is
        /// false, because the parent's own RunCheck is false.
        /// </summary>
        public bool RunCheck
        {
            get
            {
                if (_isChecked)
                {
                    if (ParentCheck != null)
                    {
                        if (ParentCheck.RunCheck)
                            return true;
                        else
                            return false;
                    }
                    else if (ParentSection != null)
                    {
                        if (ParentSection.IsChecked)
                            return true;
                        else
                            return false;
                    }
                    else
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when none of the filters has a user-defined field, and also when there are no
        /// filters.
        /// </summary>
        public bool HasField
        {
            get { return (Filters.Where(x => x.FieldIsUserDefined).FirstOrDefault() == null); }
        }

        public bool HasOptions
        {
            get
            {
                return (_options.Count > 0);
            }
        }

        public ObservableCollection<FilterVM> Filters { get; set; }

        public List<FilterVM> UserDefinedFilters
        {
            get
            {
                return Filters.Where(x => x.FieldIsUserDefined).ToList();
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (_config != null) _config.Dirty = true;
                OnPropertyChanged("Name");
                OnPropertyChanged("FieldTitle");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                if (_config != null) _config.Dirty = true;
                OnPropertyChanged("Description");
            }
        }

        public FailureConditions FailureCondition
        {
            get { return _cond; }
            set
            {
                if (_cond != value)
                {
                    _cond = value;
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("FailureCondition");
                    OnPropertyChanged("FailureConditionString");
                }
            }
        }

        public string FailureConditionString
        {
            get { return GetFailConditionDisplay(_cond); }
            // Reverse lookup by display text. Text that matches no condition falls to
            // default(FailureConditions), which is NoElements as the first enum value.
            set
            {
                if (GetFailConditionDisplay(_cond) != value)
                {
                    _cond = Enum.GetValues(typeof(FailureConditions)).Cast<FailureConditions>().Where(x => GetFailConditionDisplay(x) == value).FirstOrDefault();
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("FailureCondition");
                    OnPropertyChanged("FailureConditionString");
                }
            }
        }

        public string FailureMessage
        {
            get { return _failMessage; }
            set
            {
                if (_failMessage != value)
                {
                    _failMessage = value;
                    if (_config != null) _config.Dirty = true;
                    OnPropertyChanged("FailureMessage");
                }
            }
        }

        public List<CheckVM> Options
        {
            get { return _options; }
        }

        public SectionVM ParentSection { get; set; }
        public CheckVM ParentCheck { get; set; }

        public CheckOptionVM SelectedCheck
        {
            get { return _selectedOpt; }
            // Changing the type overwrites Description with that type's description. Code that
            // copies a description must therefore set it after SelectedCheck, as Clone and
            // CloneExisting do.
            set
            {
                if (_selectedOpt != value)
                {
                    _selectedOpt = value;
                    OnPropertyChanged("SelectedCheck");
                    OnPropertyChanged("CheckType");
                    OnPropertyChanged("AllowFilters");
                    Description = _selectedOpt.CheckDescription;
                }
            }
        }

        public List<CheckOptionVM> CheckTypeOptions
        {
            get { return _checkOptions; }
        }

        public List<string> FailureConditionOptions
        {
            get
            {
                return Enum.GetValues(typeof(FailureConditions)).Cast<FailureConditions>().Select(x => GetFailConditionDisplay(x)).ToList();
            }
        }

        /// <summary>
        /// Joins the groupings' displays with a bold OR markup separator placed only between
        /// groupings.
        /// </summary>
        public string GroupingPreview
        {
            get
            {
                string retString = string.Empty;
                foreach (FilterGrouping grouping in GetFilterGroupings())
                {
                    if (!string.IsNullOrEmpty(retString))
                        retString += "  <Bold>OR</Bold>  ";
                    retString += grouping.GetDisplay();
                }
                return retString;
            }
        }

        public double ComboBoxWidth
        {
            get { return _comboWidth; }
            set
            {
                // NaN widths are ignored. An accepted width is pushed to every type option, so the
                // combo box entries share one width.
                if (_comboWidth != value && !double.IsNaN(value))
                {
                    _comboWidth = value;
                    OnPropertyChanged("ComboBoxWidth");
                    _checkOptions.ForEach(x => x.ComboBoxWidth = value);
                }
            }
        }

        /// <summary>
        /// Clearing ParentSection makes the child's RunCheck follow this check instead of a
        /// section.
        /// </summary>
        public void AddOption(CheckVM ck)
        {
            _options.Add(ck);
            ck.ParentCheck = this;
            ck.ParentSection = null;
            OnPropertyChanged("Options");
            OnPropertyChanged("HasOptions");
        }

        /// <summary>
        /// Three-state result: the checked state of the first option with that name, or null when
        /// no option has that name.
        /// </summary>
        public bool? IsOptionChecked(string optName)
        {
            foreach (CheckVM opt in Options)
            {
                if (opt.Name == optName)
                {
                    if (opt.IsChecked)
                        return true;
                    else
                        return false;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new instance bound to cfg; its setters mark cfg dirty. Parent links are shared
        /// by reference, while filters and options are cloned in depth, and each cloned option gets
        /// the new clone as its parent through AddOption.
        /// </summary>
        public CheckVM Clone(ConfigurationVM cfg)
        {
            CheckVM retCheck = new CheckVM(cfg);

            retCheck.IsRequired = IsRequired;
            retCheck.IsChecked = IsChecked;
            retCheck.Name = Name;
            retCheck.SelectedCheck = retCheck.CheckTypeOptions.Where(x => x.CheckType == SelectedCheck.CheckType).FirstOrDefault();
            // Set after SelectedCheck, which would otherwise replace the copied description with
            // the type's default one.
            retCheck.Description = Description;
            retCheck.FailureCondition = FailureCondition;
            retCheck.FailureMessage = FailureMessage;

            retCheck.IsElementCheck = IsElementCheck;

            retCheck.ParentCheck = ParentCheck;
            retCheck.ParentSection = ParentSection;
            retCheck.ShowList = ShowList;
            // Copying IsInitialized lets a clone of a set-up check open straight on the advanced
            // panel.
            retCheck.IsInitialized = IsInitialized;

            // Each Add raises filterChange on the clone, which points the copied filter's Check at
            // the clone.
            foreach (FilterVM flt in Filters)
            {
                retCheck.Filters.Add(flt.Clone());
            }
            foreach (CheckVM opt in Options)
            {
                retCheck.AddOption(opt.Clone(cfg));
            }

            return retCheck;
        }

        /// <summary>
        /// Copies the base check into this instance in place, keeping this instance's
        /// configuration, parent links and initialized state. Copying IsChecked goes through its
        /// setter, so in dialog mode it can raise the caution dialog.
        /// </summary>
        public void CloneExisting(CheckVM baseCheck)
        {
            IsRequired = baseCheck.IsRequired;
            IsChecked = baseCheck.IsChecked;
            Name = baseCheck.Name;
            SelectedCheck = CheckTypeOptions.Where(x => x.CheckType == baseCheck.SelectedCheck.CheckType).FirstOrDefault();
            FailureCondition = baseCheck.FailureCondition;
            FailureMessage = baseCheck.FailureMessage;
            Description = baseCheck.Description;
            IsElementCheck = baseCheck.IsElementCheck;
            ShowList = baseCheck.ShowList;
            foreach (FilterVM flt in Filters) flt.PropertyChanged -= filterPropChange; //Clear reports no old items
            Filters.Clear();
            foreach (FilterVM flt in baseCheck.Filters)
            {
                Filters.Add(flt.Clone());
            }
            // Clearing the list directly raises no notification; AddOption raises Options and
            // HasOptions for each copied child.
            Options.Clear();
            foreach (CheckVM opt in baseCheck.Options)
            {
                // Children are cloned against this instance's configuration, not the base check's.
                AddOption(opt.Clone(this.Config));
            }
        }

        /// <summary>
        /// Filters are read in order. And extends the current sub-group, Exclude closes it and
        /// opens an Exclude sub-group, and Or closes both the sub-group and the OR group. Example:
        /// [A And, B And, C Or, D Exclude] gives two groupings, first {[A,B]} and then {[C],[D]},
        /// where [D] is an Exclude sub-group.
        /// </summary>
        public List<FilterGrouping> GetFilterGroupings()
        {
            List<FilterGrouping> orGroupings = new List<FilterGrouping>();
            FilterGrouping orGroup = new FilterGrouping(FilterVM.Operators.Or);
            FilterGrouping andGroup = new FilterGrouping(FilterVM.Operators.And);
            foreach (FilterVM flt in Filters)
            {
                switch (flt.Operator)
                {
                    case FilterVM.Operators.And:
                        andGroup.Filters.Add(flt);
                        break;
                    case FilterVM.Operators.Exclude:
                        if (andGroup.Filters.Count > 0)
                        {
                            orGroup.SubGroups.Add(andGroup);
                            andGroup = new FilterGrouping(FilterVM.Operators.Exclude);
                        }
                        andGroup.Filters.Add(flt);
                        break;
                    case FilterVM.Operators.Or:
                        if (andGroup.Filters.Count > 0)
                        {
                            orGroup.SubGroups.Add(andGroup);
                            andGroup = new FilterGrouping(FilterVM.Operators.And);
                        }
                        orGroupings.Add(orGroup);
                        orGroup = new FilterGrouping(FilterVM.Operators.Or);
                        andGroup.Filters.Add(flt);
                        break;
                }
            }
            // Closes the last open sub-group and appends the trailing OR group.
            if (andGroup.Filters.Count > 0)
                orGroup.SubGroups.Add(andGroup);
            if (!orGroupings.Contains(orGroup))
                orGroupings.Add(orGroup);
            return orGroupings;
        }

        /// <summary>
        /// flt must be in Filters and must not already be at the end it moves toward, because Move
        /// throws for an index outside the collection. Move also raises CollectionChanged with the
        /// item as both new and old, so filterChange adds and then removes one handler and leaves
        /// the subscription count unchanged.
        /// </summary>
        public void MoveFilter(FilterVM flt, bool moveUp)
        {
            int originalIndex = Filters.IndexOf(flt);
            if (moveUp)
                Filters.Move(originalIndex, originalIndex - 1);
            else
                Filters.Move(originalIndex, originalIndex + 1);

            // Every filter is notified because a move can change which filter is first and how
            // each one shows its order.
            foreach (FilterVM f in Filters)
            {
                f.NotifyOrderChanged();
            }
        }
        /// <summary>
        /// The wizard path sets _useWizard but leaves _initialized false, so it raises the panel
        /// notifications itself. The other path goes through the IsInitialized setter, which raises
        /// them.
        /// </summary>
        public void Initialize(bool useWizard)
        {
            if (useWizard)
            {
                _useWizard = true;
                MyWizard = new WizardVM();
                MyWizard.WizardComplete += MyWizard_WizardComplete;
                MyWizard.Cancel += MyWizard_Cancel;
                OnPropertyChanged("IsInitialized");
                OnPropertyChanged("ShowWizard");
                OnPropertyChanged("ShowChoice");
                OnPropertyChanged("ShowAdvanced");
            }
            else
                IsInitialized = true;
        }

        /// <summary>
        /// Drops the wizard; since the check is still uninitialized and _useWizard is now false,
        /// the choice panel shows.
        /// </summary>
        private void MyWizard_Cancel(WizardVM sender)
        {
            MyWizard = null;
            _useWizard = false;
            OnPropertyChanged("IsInitialized");
            OnPropertyChanged("ShowWizard");
            OnPropertyChanged("ShowChoice");
            OnPropertyChanged("ShowAdvanced");
        }

        /// <summary>
        /// Copies the check built by the wizard into this one, then switches to the advanced panel.
        /// </summary>
        private void MyWizard_WizardComplete(WizardVM sender, CheckVM ConstructedCheck)
        {
            CloneExisting(ConstructedCheck);
            IsInitialized = true;
        }

        /// <summary>
        /// Only AllowRequired is relayed from the configuration.
        /// </summary>
        private void configPropChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AllowRequired")
                OnPropertyChanged("AllowRequired");
        }

        /// <summary>
        /// Runs on every add, remove, move or clear. All filters are re-notified because positions
        /// and the first item can change. A Reset from Clear carries no OldItems, which is why
        /// CloneExisting unhooks filters before clearing.
        /// </summary>
        private void filterChange(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_config != null) _config.Dirty = true;
            foreach (FilterVM flt in Filters)
            {
                flt.OnPropertyChanged("ShowOperator");
                flt.NotifyOrderChanged();
            }

            if (e.NewItems != null)
            {
                foreach (object o in e.NewItems)
                {
                    FilterVM flt = o as FilterVM;
                    if (flt != null)
                    {
                        flt.Check = this;
                        flt.PropertyChanged += filterPropChange;
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (object o in e.OldItems)
                {
                    FilterVM flt = o as FilterVM;
                    if (flt != null)
                        flt.PropertyChanged -= filterPropChange;
                }
            }
            OnPropertyChanged("GroupingPreview");
        }

        /// <summary>
        /// Any filter property change can alter the grouping text, so the preview is refreshed.
        /// </summary>
        private void filterPropChange(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("GroupingPreview");
        }

        /// <summary>
        /// Values without a case map to an empty string.
        /// </summary>
        private string GetFailConditionDisplay(FailureConditions cond)
        {
            switch (cond)
            {
                case FailureConditions.ReportElements:
                    return "Report Matching Elements";
                case FailureConditions.NoElements:
                    return "Report Failure when No Elements are Found";
                default:
                    return string.Empty;
            }
        }
    }
}
