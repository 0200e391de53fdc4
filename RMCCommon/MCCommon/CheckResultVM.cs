/*
 * Builds the result view of one model check from a configuration: the first constructor copies the
 * configuration's active headings and active sections into its own heading list, and the second
 * only records a file, a report date text and a configuration that is loaded from disk when the
 * file exists. The summary properties (pass percentage, counts, overall result, section totals)
 * are recomputed on every read from the Result of each section in Headings, so they follow
 * whatever the sections hold at that moment. The remaining methods act across the whole tree at
 * once: they set expansion state, push a width down to the sections and sort the failure lists.
 */
namespace DORRENO.Revit.ModelChecker.MCCommon
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

    /// <summary>
    /// The debugger shows the Revit file name without its extension next to the combined result.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DisplayName} : {OverallResult}")]
    public class CheckResultVM : NotifyBase
    {
        /// <summary>
        /// Stays null when the second constructor is given a configuration file that does not
        /// exist; ConfigFile then returns _configPathOverride instead.
        /// </summary>
        private ConfigurationVM _config;
        /// <summary>
        /// When not empty, this text wins over the configuration's own FileDisplay in ConfigFile.
        /// </summary>
        private string _configPathOverride = string.Empty;
        private string _configNameOverride = string.Empty;

        private bool _selected;
        private List<HeadingVM> _headings = new List<HeadingVM>();
        private double _width = 600;
        private string _revitFile;
        private DateTime _date;
        private ReportDialogVM _myDialogVM;
        /// <summary>
        /// An empty string means DateDisplay is built from _date; any other value is shown as
        /// given.
        /// </summary>
        private string _dateOverride = "";

        public CheckResultVM(ConfigurationVM config, string revitFile)
        {
            this._config = config;
            // This must come after _config is assigned, because FilterSections reads the active
            // headings from it.
            this.FilterSections();
            this._date = DateTime.Now;
            this._revitFile = revitFile;

            // The two calls together leave the headings expanded, and every section and subsection
            // with its secondary flag expanded and its primary flag collapsed; the second call
            // must come after the first, because the first leaves primary untouched and only the
            // second collapses it.
            this.SetGlobalExpansion(true, true, false, true); //expand all parent items
            this.SetGlobalExpansion(false, false, true, false); //collapse all child items
        }

        /// <summary>
        /// Headings is not filled here and _date keeps its default value, so the report date shown
        /// comes from rptDate.
        /// </summary>
        public CheckResultVM(string revFile, string configFile, string rptDate)
        {
            this._revitFile = revFile;
            this._dateOverride = rptDate;

            if (System.IO.File.Exists(configFile))
            {
                this._config = new ConfigurationVM(configFile);

                // Headings is still empty at this point, so these calls only act on headings added
                // to it later.
                this.SetGlobalExpansion(true, true, false, true); //expand all parent items
                this.SetGlobalExpansion(false, false, true, false); //collapse all child items
            }
            else
            {
                // A missing file that sits in the template folder is shown as unsaved, not as its
                // path.
                if (sharedData.IsPathInTemplateFolder(configFile))
                {
                    this._configPathOverride = "**Unsaved Configuration**";
                }
                else
                {
                    this._configPathOverride = configFile;
                }
            }
        }

        public List<HeadingVM> Headings
        {
            get
            {
                return this._headings;
            }

            set
            {
                this._headings = value;
                this.OnPropertyChanged("Headings");
            }
        }

        public string RevitFile
        {
            get
            {
                if (!string.IsNullOrEmpty(this._revitFile))
                {
                    return this._revitFile;
                }
                else
                {
                    return "**Unsaved File**";
                }
            }

            set
            {
                this._revitFile = value;
                this.OnPropertyChanged("RevitFile");
                this.OnPropertyChanged("RevitFileName");
            }
        }

        public string RevitFileName
        {
            get
            {
                if (!string.IsNullOrEmpty(this._revitFile))
                {
                    return Path.GetFileName(this._revitFile);
                }
                else
                {
                    return "**Unsaved File**";
                }
            }
        }

        /// <summary>
        /// Used on resulting report page to show particular config file.
        /// Set for when configuration does not exist on local machine.
        /// </summary>
        public string ConfigFile
        {
            get
            {
                if (!string.IsNullOrEmpty(this._configPathOverride))
                {
                    return this._configPathOverride;
                }
                else
                {
                    return this._config.FileDisplay;
                }
            }
        }

        public ConfigurationVM Configuration
        {
            get
            {
                return this._config;
            }
        }

        public DateTime ReportDate
        {
            get
            {
                return this._date;
            }
        }

        public String DateDisplay
        {
            get
            {
                if (this._dateOverride == "")
                {
                    return this.ReportDate.ToLongDateString() + " - " + this.ReportDate.ToLongTimeString();
                }
                else
                {
                    return this._dateOverride;
                }
            }
        }

        /// <summary>
        /// Only Pass and Fail sections count, so Report and Error sections change neither side of
        /// the ratio; for example, 3 Pass, 1 Fail and 2 Report give 3 / 4 = 75.
        /// </summary>
        public double PassPercent
        {
            get
            {
                List<SectionVM> validSections =
                    (from x
                     in this.Headings.SelectMany(x => x.Sections)
                     where x.Result == sharedData.CheckResults.Pass |
                     x.Result == sharedData.CheckResults.Fail
                     select x).ToList();

                int TotalCount = validSections.Count;
                int PassCount = (from x in validSections where x.Result == sharedData.CheckResults.Pass select x).Count();

                // With no Pass or Fail sections at all (including an empty Headings), the result
                // is 100 and not a division by zero.
                if (TotalCount == 0)
                {
                    return 100;
                }
                else
                {
                    return ((double)PassCount / (double)TotalCount) * 100;
                }
            }
        }

        public string PassPercentText
        {
            get
            {
                // Math.Round without a mode rounds halves to the even number, so 62.5 shows as
                // "62%", and 2 of 3 (66.67) shows as "67%".
                return Math.Round(this.PassPercent, 0).ToString() + "%";
            }
        }

        /// <summary>
        /// Uses the same Pass/Fail filter as PassPercent, so 3 Pass, 1 Fail and 2 Report give "3/4
        /// PASS".
        /// </summary>
        public string PassBreakdown
        {
            get
            {
                List<SectionVM> validSections =
                    (from x
                     in this.Headings.SelectMany(x => x.Sections)
                     where x.Result == sharedData.CheckResults.Pass |
                     x.Result == sharedData.CheckResults.Fail
                     select x).ToList();

                int TotalCount = validSections.Count;
                int PassCount = (from x in validSections where x.Result == sharedData.CheckResults.Pass select x).Count();

                return PassCount.ToString() + "/" + TotalCount.ToString() + " PASS";
            }
        }

        public string ReportCount
        {
            get
            {
                return (from x in this.Headings.SelectMany(x => x.Sections) where x.Result == sharedData.CheckResults.Report select x).Count().ToString() + " REPORT";
            }
        }

        public bool HasReports
        {
            get
            {
                return (from x in this.Headings.SelectMany(x => x.Sections) where x.Result == sharedData.CheckResults.Report select x).FirstOrDefault() != null;
            }
        }

        public string ErrorCount
        {
            get
            {
                return (from x in this.Headings.SelectMany(x => x.Sections) where x.Result == sharedData.CheckResults.Error select x).Count().ToString() + " ERROR";
            }
        }

        public bool HasErrors
        {
            get
            {
                return (from x in this.Headings.SelectMany(x => x.Sections) where x.Result == sharedData.CheckResults.Error select x).FirstOrDefault() != null;
            }
        }

        /// <summary>
        /// Error outranks Fail, Fail outranks Pass and Pass outranks Report, so a single Error
        /// section makes the whole result Error, whatever the other sections hold.
        /// </summary>
        public sharedData.CheckResults OverallResult
        {
            get
            {
                bool bFoundError = false;
                bool bFoundFail = false;
                bool bFoundReport = false;
                bool bFoundPass = false;

                foreach (HeadingVM headingVM in this.Headings)
                {
                    foreach (SectionVM sectionVM in headingVM.Sections)
                    {
                        switch (sectionVM.Result)
                        {
                            case sharedData.CheckResults.Pass:
                                bFoundPass = true;
                                break;

                            case sharedData.CheckResults.Fail:
                                bFoundFail = true;
                                break;

                            case sharedData.CheckResults.Error:
                                bFoundError = true;
                                break;

                            case sharedData.CheckResults.Report:
                                bFoundReport = true;
                                break;

                            default:
                                // Any result value not listed above counts as an error.
                                bFoundError = true; //sections set SHOULD be complete by the time this runs
                                break;
                        }
                    }
                }

                if (bFoundError) //error takes precedence
                {
                    return sharedData.CheckResults.Error;
                }
                else if (bFoundFail) //fail next highest
                {
                    return sharedData.CheckResults.Fail;
                }
                else if (bFoundPass)
                {
                    return sharedData.CheckResults.Pass;
                }
                else if (bFoundReport) //report lowest
                {
                    return sharedData.CheckResults.Report;
                }
                else //should never get here since headings wouldn't exist with 0 headings
                {
                    return sharedData.CheckResults.Error;
                }
            }
        }

        public int TotalSections
        {
            get
            {
                int count = 0;
                foreach (HeadingVM headingVM in this.Headings)
                {
                    count += headingVM.Sections.Count;
                }

                return count;
            }
        }

        /// <summary>
        /// Counts each heading's ActiveSections, which may be fewer than the Sections counted by
        /// TotalSections.
        /// </summary>
        public int TotalActiveSections
        {
            get
            {
                int count = 0;
                foreach (HeadingVM headingVM in this.Headings)
                {
                    count += headingVM.ActiveSections.Count;
                }

                return count;
            }
        }

        public double Width
        {
            get
            {
                return this._width;
            }

            // Only the top-level sections of each heading get the new FullWidth; subsections are
            // not visited here.
            set
            {
                this._width = value;

                foreach (HeadingVM headingVM in this.Headings)
                {
                    foreach (SectionVM sectionVM in headingVM.Sections)
                    {
                        sectionVM.FullWidth = value;
                    }
                }

                this.OnPropertyChanged("Width");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._selected;
            }

            set
            {
                this._selected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public string DisplayName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.RevitFile);
            }
        }

        public ReportDialogVM ReportVM
        {
            get
            {
                return this._myDialogVM;
            }
            set
            {
                this._myDialogVM=value;
                this.OnPropertyChanged("ReportVM");
            }
        }

        /// <summary>
        /// Sorts the Failures list of each heading's top-level sections in place with compFailure;
        /// subsections are not visited.
        /// </summary>
        public void sortAll()
        {
            compFailure cf = new compFailure();
            foreach (HeadingVM head in this.Headings)
            {
                foreach(SectionVM section in head.Sections)
                {
                    section.Failures.Sort(cf);
                }
            }
        }

        #region Methods

        /// <summary>
        /// Expand is the value written; setHeadings writes the headings' primary flag, while
        /// setPrimary and setSecondary write the matching flags on every section and, through
        /// recursion, on all their subsections.
        /// </summary>
        public void SetGlobalExpansion(bool Expand, bool setHeadings, bool setPrimary, bool setSecondary)
        {
            foreach (HeadingVM head in this.Headings)
            {
                if (setHeadings)
                {
                    head.IsExpandedPrimary = Expand;
                }

                foreach (SectionVM section in head.Sections)
                {
                    this.SetExpansionSectionAndChildren(section, Expand, setPrimary, setSecondary);
                }
            }
        }

        #endregion Methods

        #region Private Methods

        private void FilterSections()
        {
            // Only active headings and their active sections reach the result, so inactive ones
            // never show up in the report.
            List<HeadingVM> activeHeadings = this._config.ActiveHeadings;

            foreach (HeadingVM headingVM in activeHeadings)
            {
                // The result heading starts empty; it is filled only with clones, so the
                // configuration's own sections are never added to the result tree.
                HeadingVM resultHeading = new HeadingVM(headingVM.HeadingText, this._config, ""); //new heading without the sections
                this.Headings.Add(resultHeading); //add new heading to results output

                foreach (SectionVM sectOriginal in headingVM.ActiveSections)
                {
                    resultHeading.AddSection(sectOriginal.Clone(resultHeading, this._config)); //adds the individual blueprint sections under new heading
                }
            }
        }

        /// <summary>
        /// Walks the SubSections tree depth first and applies the same flags at every level.
        /// </summary>
        private void SetExpansionSectionAndChildren(SectionVM sc, bool expand, bool setPrimary, bool setSecondary)
        {
            if (setPrimary)
            {
                sc.IsExpandedPrimary = expand;
            }

            if (setSecondary)
            {
                sc.IsExpandedSecondary = expand;
            }

            foreach (SectionVM section in sc.SubSections)
            {
                this.SetExpansionSectionAndChildren(section, expand, setPrimary, setSecondary);
            }
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Orders failures by the string CategoryName + FamilyName + TypeName + GenericElementName, so
    /// elements group by category first and then by family within it.
    /// </summary>
    class compFailure : IComparer<ElementFailureVM>
    {
        #region IComparer Members
        public int Compare(ElementFailureVM x, ElementFailureVM y)
        {
            // Ordinal comparison is case-sensitive and goes by character codes, so uppercase
            // letters sort before lowercase ones. Because the fields are joined with no separator,
            // "AB" + "C" and "A" + "BC" compare as equal.
            return StringComparer.Ordinal.Compare(
                    x.FailedElement.CategoryName + x.FailedElement.FamilyName + x.FailedElement.TypeName + x.FailedElement.GenericElementName,
                    y.FailedElement.CategoryName + y.FailedElement.FamilyName + y.FailedElement.TypeName + y.FailedElement.GenericElementName);
        }
        #endregion
    }
}
