using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// UI Object for displaying a single check section in the Configuration View.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} : {Title}")]
    public class SectionVM : NotifyBase
    {
        /// <summary>
        /// Both collections are hooked, so any add raises SubItems and re-parents the new item.
        /// This applies even when the item is added straight through Checks or SubSections.
        /// </summary>
        public SectionVM(HeadingVM vm)
        {
            _Heading = vm;
            _subSections.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CollectionsChanged);
            _checks.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CollectionsChanged);
        }

        // resources.
        HeadingVM _Heading;
        SectionVM _parent;
        ObservableCollection<SectionVM> _subSections = new ObservableCollection<SectionVM>();
        ObservableCollection<CheckVM> _checks = new ObservableCollection<CheckVM>();
        string _name, _title, _description;
        bool _isChecked, _selected, _isExpandedPrimary, _isExpSecondary;
        List<ElementFailureVM> _failures = new List<ElementFailureVM>();
        List<ReportingResultVM> _repResult = new List<ReportingResultVM>();
        bool _error;
        string _errorMessage = "";

        /// <summary>
        /// This is the layout width used until the view reports a real one.
        /// </summary>
        double _width = 800;

        /// <summary>
        /// The parent of this section, may be null.
        /// </summary>
        public SectionVM Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }
        /// <summary>
        /// The configuration object that created this section (or its parent).
        /// </summary>
        public HeadingVM Heading
        {
            get { return _Heading; }
            set
            {
                _Heading = value;
                OnPropertyChanged("Heading");
            }
        }
        /// <summary>
        /// Name of the section.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // A section only marks the configuration dirty when it is attached to a heading
                // that has one.
                if ((Heading != null) && (Heading.Config != null)) Heading.Config.Dirty = true;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Title of the section, may be empty.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                if ((Heading != null) && (Heading.Config != null)) Heading.Config.Dirty = true;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Description of the section, may be empty.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                if ((Heading != null) && (Heading.Config != null)) Heading.Config.Dirty = true;
                OnPropertyChanged("Description");
            }
        }
        /// <summary>
        /// Returns a string representing both the name and title values in a
        /// display format. If one value is empty, only the specified value will be
        /// returned. If both are empty, an empty string is returned.
        /// </summary>
        public string NameTitleText
        {
            get
            {
                if (string.IsNullOrEmpty(Name)) return Title;
                if (string.IsNullOrEmpty(Title)) return Name;
                return Name + " - " + Title;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if this section will run.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // ShowCheck reads _isChecked, so it is notified too. Ancestors are then walked so
                // that container sections re-derive their check box.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    if ((Heading != null) && (Heading.Config != null))
                        Heading.Config.Dirty = true;
                    OnPropertyChanged("IsChecked");
                    OnPropertyChanged("ShowCheck");
                    if (Parent != null) Parent.UpdateCheck();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if this section has focus.
        /// </summary>
        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    // Heading and Heading.Config must both be set before this value changes.
                    // Unlike the other setters, this one has no null test.
                    OnPropertyChanged("IsSelected"); 
                    // prevent incorrect data bindings from "catching" a false during
                    // initilaization or restoring.
                    Heading.Config.SelectionChanged();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if the table row is in an expanded state.
        /// </summary>
        public bool IsExpandedPrimary
        {
            get { return _isExpandedPrimary; }
            set
            {
                _isExpandedPrimary = value;
                OnPropertyChanged("IsExpandedPrimary");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating if the file result row is in an expanded state.
        /// </summary>
        public bool IsExpandedSecondary
        {
            get { return _isExpSecondary; }
            set
            {
                _isExpSecondary = value;
                OnPropertyChanged("IsExpandedSecondary");
            }
        }
        /// <summary>
        /// Gets or sets a value indication if a check box needs to be shown on
        /// screen. If no checks defined, looks at all sub sections for their
        /// present state and set this accordingly.
        /// </summary>
        public bool ShowCheck
        {
            get
            {
                // A section without checks of its own shows as checked when any sub-section shows
                // as checked, recursively. For such a section, the value written by the setter is
                // stored but not displayed.
                if (!HasChecks) return GetChildrenChecked();
                return IsChecked;
            }
            set
            {
                // This setter writes the same field as IsChecked and has the same side effects.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    if ((Heading != null) && (Heading.Config != null))
                        Heading.Config.Dirty = true;
                    OnPropertyChanged("IsChecked");
                    OnPropertyChanged("ShowCheck");
                    if (Parent != null) Parent.UpdateCheck();
                }
            }
        }
        /// <summary>
        /// Gets the Has Checks value for this section.
        /// </summary>
        public bool HasChecks { get { return _checks.Count > 0; } }
        /// <summary>
        /// Gets a value indicating if this Section has any active checks
        /// </summary>
        public bool HasActiveChecks
        {
            get
            {
                if (_checks.Count == 0) return false;
                else return (_checks.Where(x => x.RunCheck).Count() > 0);
            }
        }
        /// <summary>
        /// Gets a list of all checks that are active in this section.
        /// </summary>
        public List<CheckVM> ActiveChecks { get { return _checks.Where(x => x.RunCheck).ToList(); } }
        /// <summary>
        /// Gets a summary of checks in this section.
        /// </summary>
        public string CheckSummary
        {
            get
            {
                // For example, 5 checks with 2 set to run give "5 Total / 2 Active".
                return Checks.Count + " Total / " + ActiveChecks.Count + " Active";
            }
        }
        /// <summary>
        /// Observable collections of sub sections (may be empty).
        /// </summary>
        public ObservableCollection<SectionVM> SubSections { get { return _subSections; } }
        /// <summary>
        /// Observable collection of checks (may be empty).
        /// </summary>
        public ObservableCollection<CheckVM> Checks { get { return _checks; } }
        /// <summary>
        /// Failures detected.
        /// </summary>
        public List<ElementFailureVM> Failures { get { return _failures; } }
        /// <summary>
        /// Result of a run.
        /// </summary>
        public List<ReportingResultVM> ReportingResult { get { return _repResult; } }
        /// <summary>
        /// Text to display for the failure count.
        /// </summary>
        public string FailText { get { return "Failure Count: " + Failures.Count + " Total"; } }
        /// <summary>
        /// Gets or sets a value indicating if this section has an error
        /// </summary>
        public bool HasError { get { return _error; } set { _error = value; OnPropertyChanged("HasError"); } }
        /// <summary>
        /// Gets a value indicating if this section has failures
        /// </summary>
        public bool HasFailures { get { return Failures.Count > 0; } }
        /// <summary>
        /// Gets a value indicating if there are results (at the moment, gives no
        /// indication of success or failure)
        /// </summary>
        public bool HasResults { get { return ReportingResult.Count > 0; } }
        /// <summary>
        /// Gets the value for this section.
        /// </summary>
        public sharedData.CheckResults Result
        {
            get
            {
                // Error wins over everything. Any reporting result gives Report even when failures
                // exist. Otherwise the section fails if it has at least one failure and passes if
                // it has none.
                if (HasError) return sharedData.CheckResults.Error;
                if (ReportingResult.Count == 0)
                {
                    if (Failures.Count > 0)
                        return sharedData.CheckResults.Fail;
                    else
                        return sharedData.CheckResults.Pass;
                }
                else
                    return sharedData.CheckResults.Report;
            }
        }
        /// <summary>
        /// Gets or sets the error message for this section
        /// </summary>
        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; OnPropertyChanged("ErrorMessage"); } }
        /// <summary>
        /// Gets or sets the width of the layout; used to adjust report results.
        /// </summary>
        public double FullWidth
        {
            get { return _width; }
            set
            {
                _width = value;
                // Each file column loses 2 per column, and 12 is taken off the whole width. For
                // example, 800 wide with 3 columns gives (800 - 12 - 6) / 3 ≈ 260.67. An empty
                // Result list skips the division.
                OnPropertyChanged("FullWidth");
                // recalculate the report results; need to make sure they are incrementally less than full width of control to allow for the scroll bar of the list box.
                foreach (ReportingResultVM repRslt in ReportingResult)
                    foreach (FileResultVM fileRslt in repRslt.Result)
                        fileRslt.DisplayWidth = (value - 12 -(repRslt.Result.Count * 2)) / repRslt.Result.Count;
                // This needs a heading. The width goes to the heading's other top-level sections
                // only, not to nested sub-sections. UpdateFullWidth is used so the siblings do not
                // call back into one another.
                foreach (SectionVM sub in _Heading.Sections)
                    if (sub != this) sub.UpdateFullWidth(value);
            }
        }

        #region Methods
        /// <summary>
        /// Gets a list of sub items that "belong" to this object [Sections and Filter instances].
        /// </summary>
        public List<object> SubItems
        {
            get
            {
                // Sub-sections come first, then checks.
                IEnumerable<object> subs = SubSections.Cast<object>();
                IEnumerable<object> chks = Checks.Cast<object>();
                return subs.Concat(chks).ToList();
            }
        }
        /// <summary>
        /// Gets the object that has the focus (may be a CheckVM). May return null.
        /// </summary>
        /// <returns></returns>
        public object GetSelectedItem()
        {
            // The search order is this section, then its own checks, then each sub-section in
            // turn. Only the first selection found is returned.
            if (IsSelected) return this;
            CheckVM slctd = Checks.Where(x => x.IsSelected).FirstOrDefault();
            if (slctd != null) return slctd;
            return SubSections.Select(x => x.GetSelectedItem()).Where(x => x != null).FirstOrDefault();
        }
        /// <summary>
        /// Adds a new child section; handles all assignments.
        /// </summary>
        /// <param name="sc"></param>
        public void AddSection(SectionVM sc)
        {
            // The CollectionChanged handler sets Parent to this again during Add. Heading is
            // passed down so the whole subtree reports to one configuration.
            sc.Parent = this;
            sc.Heading = Heading;
            _subSections.Add(sc);
            OnPropertyChanged("SubSections");
            OnPropertyChanged("SubItems");
        }
        /// <summary>
        /// Adds a check to this section
        /// </summary>
        /// <param name="ck"></param>
        public void AddCheck(CheckVM ck)
        {
            // The CollectionChanged handler sets ParentSection during Add, before the line below.
            // Clearing ParentCheck makes the check top-level within this section.
            _checks.Add(ck);
            ck.ParentSection = this;
            ck.ParentCheck = null;
            OnPropertyChanged("Checks");
            OnPropertyChanged("SubItems");
        }
        /// <summary>
        /// Checks to see if this section is a child of the specified section.
        /// </summary>
        /// <param name="sc"></param>
        /// <returns></returns>
        public bool IsChildOf(SectionVM sc)
        {
            // Only ancestors are walked, so a section is never a child of itself. A null argument
            // gives false.
            if (Parent == null) return false;
            SectionVM current = Parent;
            while (true)
            {
                if (current == sc) return true;
                if (current.Parent == null) return false;
                current = current.Parent;
            }
        }
        /// <summary>
        /// Adds a failure - DEPRECIATED.
        /// </summary>
        /// <param name="fail"></param>
        public void AddFailure(ElementFailureVM fail)
        {
            // The given instance is stored as it is, with no test for duplicates.
            _failures.Add(fail);
            OnPropertyChanged("Failures");
        }
        /// <summary>
        /// Adds an element failure (or updates reason fail).
        /// </summary>
        /// <param name="element"></param>
        /// <param name="FailText"></param>
        public void AddFailure(ElementData element, string FailText, bool AllowShow)
        {
            try
            {
                // Failures are kept as one entry per element ID, and a repeated reason is not
                // added twice. AllowShow is taken only from the first call for an element. Any
                // exception is recorded as a section error instead of being thrown.
                ElementFailureVM existFail = GetFailureByElemID(element.ID);
                if (existFail == null)
                {
                    existFail = new ElementFailureVM();
                    existFail.FailedElement = element;
                    existFail.AllowShow = AllowShow;
                    existFail.addFailure(FailText);
                    _failures.Add(existFail);
                    OnPropertyChanged("Failures");
                }
                else if (!existFail.Failures.Contains(FailText))
                    existFail.addFailure(FailText);
            }
            catch (Exception ex)
            {
                HasError = true;
                ErrorMessage = "Failed to add element failure to list:\n\n" + ex.ToString();
            }
        }
        /// <summary>
        /// Adds an element failure (or updates reason fail).
        /// </summary>
        /// <param name="FailText"></param>
        public void AddFailure(string FailText)
        {
            // The "N/A" entry gathers failures not tied to any element, so it is never shown. An
            // element whose ID is "N/A" would merge into it.
            ElementFailureVM existFail = GetFailureByElemID("N/A");
            if (existFail == null)
            {
                existFail = new ElementFailureVM();
                existFail.FailedElement.ID = "N/A";
                existFail.FailedElement.GenericElementName = "N/A";
                existFail.AllowShow = false;
                existFail.addFailure(FailText);
                _failures.Add(existFail);
                OnPropertyChanged("Failures");
            }
            else if (!existFail.Failures.Contains(FailText))
                existFail.addFailure(FailText);
        }
        /// <summary>
        /// Adds a report result.
        /// </summary>
        /// <param name="result"></param>
        public void AddResult(ReportingResultVM result)
        {
            _repResult.Add(result);
            OnPropertyChanged("ReportingResult");
        }
        /// <summary>
        /// Convenience method to return a failure object based on allocated
        /// index. May return null if not failures, or an invalid index is passed.
        /// </summary>
        /// <param name="elemID"></param>
        /// <returns></returns>
        public ElementFailureVM GetFailureByElemID(string elemID)
        {
            // The search is linear and returns the first match.
            foreach (ElementFailureVM f in _failures)
                if (f.FailedElement.ID == elemID)
                    return f;
            return null;
        }
        /// <summary>
        /// Update the section Enabled CheckBox.
        /// </summary>
        public void UpdateCheck()
        {
            // This climbs to the root so that every ancestor re-derives ShowCheck.
            OnPropertyChanged("ShowCheck");
            if (Parent != null) Parent.UpdateCheck();
        }
        /// <summary>
        /// Update the control width of controls with variable width.
        /// </summary>
        /// <param name="value"></param>
        public void UpdateFullWidth(double value)
        {
            // Unlike FullWidth, this does not pass the width on to sibling sections.
            _width = value;
            OnPropertyChanged("FullWidth");
            // recalculate the report results; need to make sure they are incrementally less than full width of control to allow for the scroll bar of the list box.
            foreach (ReportingResultVM repRslt in ReportingResult)
                foreach (FileResultVM fileRslt in repRslt.Result)
                    fileRslt.DisplayWidth = (value - 12 - (repRslt.Result.Count * 2)) / repRslt.Result.Count;
        }
        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <param name="h"></param>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public SectionVM Clone(HeadingVM h, ConfigurationVM cfg)
        {
            SectionVM clone = new SectionVM(h);
            // These setters mark h.Config dirty when h has one.
            clone.Name = Name;
            clone.Title = Title;
            clone.Description = Description;
            // ShowCheck may write the derived state of the children. IsChecked then overwrites it,
            // so the stored flag ends up matching the source. Parent is not yet set, so no
            // UpdateCheck climbs.
            clone.ShowCheck = ShowCheck;
            clone.IsChecked = IsChecked;
            clone.IsExpandedPrimary = IsExpandedPrimary;
            clone.IsExpandedSecondary = IsExpandedSecondary;
            // Checks are cloned against cfg, and sub-sections receive h, so the copied tree points
            // at the new heading.
            foreach (CheckVM item in Checks)
                clone.AddCheck(item.Clone(cfg));
            foreach (SectionVM item in SubSections)
                clone.AddSection(item.Clone(h, cfg));
            // The failure objects themselves are shared with the source, not copied.
            foreach (ElementFailureVM fail in Failures)
                clone.AddFailure(fail);
            foreach (ReportingResultVM item in ReportingResult)
                clone.AddResult(item.Clone());
            clone.HasError = HasError;
            clone.ErrorMessage = ErrorMessage;
            // This is set last so that the copied report results receive widths. It also pushes
            // the width to the other sections of h, so h must not be null.
            clone.FullWidth = FullWidth;
            return clone;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// When there are no checks on the feature, look for sub check states.
        /// </summary>
        /// <returns></returns>
        bool GetChildrenChecked()
        {
            foreach (SectionVM item in SubSections)
                if (item.ShowCheck) return true;
            return false;
        }
        /// <summary>
        /// Handles when the collections of checks or sections changes so they can
        /// also fire a SubItems change event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CollectionsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // change sub items no matter which collection changed
            OnPropertyChanged("SubItems");
            // NewItems is null for Remove and Reset. Removed items keep their old parent
            // references.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // Only the parent is reassigned here; a section's Heading is left unchanged.
                    if (item is CheckVM) (item as CheckVM).ParentSection = this;
                    else if (item is SectionVM) (item as SectionVM).Parent = this;
                }
            }
        }
        #endregion
    }
}
