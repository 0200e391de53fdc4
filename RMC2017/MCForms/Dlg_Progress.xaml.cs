/*
 * Runs the configured model checks against every file in the batch and shows their progress in
 * this WPF window. When the window's content has rendered, Window_ContentRendered gets each Revit
 * document, either one already open or one it opens itself, optionally adds that document's links,
 * and walks the active sections of a fresh CheckResultVM, calling CheckSection for each one.
 * CheckSection either builds an element list through GetElements or hands the check to a routine
 * in Overall. GetElements turns FilterVM groupings into native ElementFilters with GetRevitFilter
 * and GetInclusionFilter, then narrows the collected list with a fixed chain of Process*Filters
 * passes. Progress is shared through the checkBase and checkStep fields, which the section loop
 * seeds and e_ReportProgress advances. Files that fail to open are collected and listed in
 * Dlg_Errors before the window closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

using DORRENO.Revit.ModelChecker.MCCommands;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

using System.Reflection;

using System.Collections.Generic;

namespace DORRENO.Revit.ModelChecker.MCForms
{
    /// <summary>
    /// This dialog will actually perform all of the checks, and display a progress bar accordingly.  The heart of the reporting is done here
    /// </summary>
    public partial class Dlg_Progress : Window
    {
        /// <summary>
        /// All four delegates have the shape of DependencyObject.SetValue(dp, value), so a
        /// control's SetValue can be queued through Dispatcher.Invoke. The fields are bound in
        /// Window_ContentRendered and must be set before UpdateProgress is first called.
        /// </summary>
        delegate void UpdateCurrentFileDelegate(DependencyProperty dp, object value);
        UpdateCurrentFileDelegate updateCF;
        delegate void UpdateCurrentStepDelegate(DependencyProperty dp, object value);
        UpdateCurrentStepDelegate updateCS;
        delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);
        UpdateProgressBarDelegate updatePB;
        delegate void UpdateProgressBarOverallDelegate(DependencyProperty dp, object value);
        UpdateProgressBarOverallDelegate updatePBOverall;

        /// <summary>
        /// These fields are shared between the section loop and e_ReportProgress. checkBase is the
        /// main bar value where the current section starts, and it grows by checkStep for each
        /// finished check. Example: with 3 active sections the section share is 30; a section with
        /// 4 checks then gets checkStep 7.5, and starting from 5 the bar reads 12.5, 20, 27.5 and
        /// 35.
        /// </summary>
        double checkStep;
        double checkBase;

        /// <summary>
        /// Configuration object
        /// </summary>
        ConfigurationVM cfg;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="runOptions">Batch Run settings for checks</param>
        /// <param name="config">Configuration object for the running set of checks</param>
        public Dlg_Progress(BatchVM runOptions, ConfigurationVM config)
        {
            InitializeComponent();

            // The constructor only stores its inputs. No checks run until the window's content is
            // rendered, so a caller can still set the public properties after construction and
            // before showing the window.
            RunOptions = runOptions;
            cfg = config;
        }

        /// <summary>
        /// Checking results
        /// </summary>
        public ReportDialogVM CheckResults { get; set; }

        /// <summary>
        /// Configuration file path from the dialog.
        /// </summary>
        public string ConfigPath { get; set; }

        /// <summary>
        /// SETTING: any files to run checks against and settings for what checks to run
        /// </summary>
        public BatchVM RunOptions { get; set; }

        /// <summary>
        /// Run all checks against the selected files once the window is rendered
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // A null configuration ends the run before any delegate is bound or any file is
            // touched, so UpdateProgress is never reached in that case.
            if (cfg == null)
            {
                MessageBox.Show("Configuration was not valid, contact program creators for support.",
                    "Failed",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                Close();
                return;
            }

            // Binds each delegate to the SetValue method of its control. UpdateProgress invokes
            // these fields, so this binding has to come before the first progress update below.
            updatePB = new UpdateProgressBarDelegate(PB_Main.SetValue);
            updateCS = new UpdateCurrentStepDelegate(TBl_CurrentStep.SetValue);
            updatePBOverall = new UpdateProgressBarOverallDelegate(PB_Overall.SetValue);
            updateCF = new UpdateCurrentFileDelegate(Tbl_CurrentFile.SetValue);

            // Collects the failures to open a file. They are shown together in Dlg_Errors only
            // after the whole batch has been processed, so one bad path does not stop the other
            // files from being checked.
            List<MCError> errors = new List<MCError>();

            // pct drives the main per-document bar. fileNumber counts the files that opened
            // successfully and is a double, so the overall percentage below divides without
            // integer truncation.
            UpdateProgress(0, "Initializing", 0, "Initializing");
            double pct = 0;
            double fileNumber = 0;

            UpdateProgress(pct, "Reading Configuration", pct, "Reading Configuration");

            Title = cfg.ConfigName + " | Progress";
            Icon = cfg.MainIcon;

            // A single result container serves the whole batch. Its Results list is also read for
            // each file to skip documents that already have a result.
            CheckResults = new ReportDialogVM();
            CheckResults.SetUIValues(cfg);

            foreach (var fs in RunOptions.FileList)
            {
                // Toggle if the Revit file needs to be closed after it is processed
                bool CloseFile = false;
                Exception exOpen = null;

                // Returns either a document that is already open, with CloseFile false, or one
                // opened here, with CloseFile true. On failure it returns null and fills exOpen.
                Document RevitDoc = FindRevitDoc(fs, out CloseFile, out exOpen);

                // Verify file was opened
                if (RevitDoc == null)
                {
                    // The exception captured by FindRevitDoc travels with the message. The file
                    // still counts toward RunOptions.FileList.Count but not toward fileNumber.
                    errors.Add(new MCError("The document '" + fs.FilePath + "' failed to open, no checks were run.", exOpen));
                }
                else
                {
                    try
                    {
                        // The host document is placed first. Later code recognises the host by
                        // reference equality (currdoc == RevitDoc) when it labels links.
                        List<Document> docs = new List<Document>() { RevitDoc };

                        if (fs.CheckLinks)
                        {
                            // Linked documents are checked only when this file's setting asks for
                            // it. Each link gets its own CheckResultVM further down.
                            docs.AddRange(ObjectRetrieval.GetLinkedDocs(RevitDoc));
                        }

                        // Any document whose PathName already appears in CheckResults is dropped.
                        // A link shared by two batch files is therefore checked once. Because the
                        // host is in docs too, a host that was already checked as another file's
                        // link is also skipped.
                        List<string> completedDocs = CheckResults.Results.Select(x => x.RevitFile).ToList();
                        List<Document> linkedCompletedDocs = docs.Where(x => completedDocs.Contains(x.PathName)).ToList();
                        if (linkedCompletedDocs != null && linkedCompletedDocs.Count > 0)
                        {
                            linkedCompletedDocs.ForEach(x => docs.Remove(x));
                        }

                        // Incremented once per opened file, not once per document. The host and
                        // its links therefore all share the same "(n/total)" number.
                        fileNumber++;

                        foreach (Document currdoc in docs)
                        {
                            // Each document gets its own result object, built from the
                            // configuration. Its Headings and their sections are what the loop
                            // below walks and fills with failures.
                            var nextResult = new CheckResultVM(cfg, currdoc.PathName);
                            // The main bar restarts at 5 for every document. The sections then
                            // share 90 points, so a document ends at about 95 before the jump to
                            // 100 at "Checks Complete".
                            pct = 5;
                            // Builds the file label. Example: the second of four files gives
                            // "(2/4) Tower.rvt", and a link of that file gives "(2/4) <Link>
                            // Site.rvt".
                            string header = "(" + fileNumber + "/" + RunOptions.FileList.Count + ") ";
                            header += currdoc == RevitDoc ? Path.GetFileName(currdoc.PathName) : "<Link> " + Path.GetFileName(currdoc.PathName);
                            // The overall bar shows the share of files finished before this one.
                            // Example: fileNumber 3 of 4 gives (2/4)*100 = 50.
                            UpdateProgress(pct, "Beginning Section Checks", ((fileNumber - 1) / RunOptions.FileList.Count) * 100, header);

                            // Each active section gets an equal share of 90 points; 6 sections
                            // give 15 each. With no active sections the division yields infinity
                            // rather than throwing, and the loop below then never uses it.
                            double stepPct = 90.0 / nextResult.TotalActiveSections;

                            foreach (var h in nextResult.Headings)
                            {
                                foreach (var s in h.ActiveSections)
                                {
                                    // Passing -1 and an empty string leaves the overall bar and
                                    // the file label untouched. The header set above therefore
                                    // stays visible during the section checks.
                                    UpdateProgress(pct, "Checking Section: " + s.NameTitleText, -1, "");
                                    // Initialize temporary values for the checking callback
                                    checkBase = pct;
                                    checkStep = stepPct / s.ActiveChecks.Count;

                                    // CheckSection reads checkBase and checkStep through
                                    // e_ReportProgress, so the two assignments above must come
                                    // before this call.
                                    CheckSection(s, currdoc);

                                    // pct moves by the full section share, whatever checkBase
                                    // reached. Rounding in checkStep therefore cannot drift across
                                    // sections.
                                    pct += stepPct;
                                }
                            }

                            UpdateProgress(pct, "Finalizing Result", -1, "");
                            // Sorting happens only after all sections have been filled, so it
                            // covers every failure added by CheckSection.
                            nextResult.sortAll();
                            foreach (var h in nextResult.Headings)
                            {
                                foreach (var s in h.Sections)
                                {
                                    // The width is set for every section, not only for the active
                                    // ones that were checked.
                                    s.FullWidth = 600;
                                }
                            }

                            // The per-document bar jumps to 100 after all sections. The overall
                            // bar keeps its value until the next document or the end of the batch.
                            UpdateProgress(100, "Checks Complete", -1, "");

                            // The result is added only after the whole document is done. A
                            // document whose checks throw gets no entry, and the deduplication
                            // above will not skip it later.
                            CheckResults.AddResult(nextResult);
                        }
                    }
                    finally
                    {
                        //Close the Revit file if it was opened for the checks
                        if (CloseFile)
                        {
                            // Runs even if a check throws, so a document opened only for this run
                            // is closed again. The false argument discards changes. Documents that
                            // were already open before the run are left open.
                            RevitDoc.Close(false);
                        }
                    }

                }

            }

            // Final state for the whole batch. It is reached even when every file failed to open.
            UpdateProgress(100, "Checks Complete", 100, "Files Complete");


            // The errors dialog is modal, so this window stays open behind it until the user
            // dismisses the list.
            if (errors.Count > 0)
            {
                var dlg = new Dlg_Errors(errors);

                if (cfg != null && cfg.MainIcon != null)
                {
                    dlg.Icon = cfg.MainIcon;
                }
                dlg.Title = cfg.ConfigName + " | Errors";
                dlg.ShowDialog();
            }
            // Closing here ends the dialog; CheckResults stays on the object for the caller to
            // read.
            Close();
        }

        /// <summary>
        /// Pushes values to the controls through the dispatcher. The optional arguments act as
        /// sentinels: filePct -1 leaves the overall bar as it is, and curFile "" leaves the file
        /// label as it is. Per-check updates use these defaults.
        /// </summary>
        private void UpdateProgress(double stepPct, string curStep, double filePct = -1, string curFile = "")
        {
            // Dispatcher.Invoke waits until the delegate has run at Background priority, which
            // ranks below rendering and input. Work of higher priority that is already queued,
            // such as a pending repaint, is processed first, while the checks keep this thread
            // busy.
            Dispatcher.Invoke(updatePB, DispatcherPriority.Background, new object[] { System.Windows.Controls.ProgressBar.ValueProperty, stepPct });
            Dispatcher.Invoke(updateCS, DispatcherPriority.Background, new object[] { System.Windows.Controls.TextBlock.TextProperty, curStep });

            // -1 is an exact sentinel compared as a double. A real percentage is never negative
            // here, so any other value updates the overall bar.
            if (filePct != -1)
            {
                Dispatcher.Invoke(updatePBOverall, DispatcherPriority.Background, new object[] { System.Windows.Controls.ProgressBar.ValueProperty, filePct });
            }

            // An empty string means no change, so this method cannot clear the file label.
            if (curFile != "")
            {
                Dispatcher.Invoke(updateCF, DispatcherPriority.Background, new object[] { System.Windows.Controls.TextBlock.TextProperty, curFile });
            }
        }
        /// <summary>
        /// This function will be passed to each of the actual checking functions.  
        /// This should happen once before every check to indicate that parsing is
        /// being completed for that check.  It will increment the progress bar by
        /// one step when the check is complete.
        /// </summary>
        /// <param name="checkName">Name of the check</param>
        /// <param name="SectionName">Name of the section</param>
        /// <param name="isComplete">If the check is complete</param>
        private void e_ReportProgress(string checkName, string SectionName, bool isComplete)
        {
            // CheckSection calls this twice per check: first with isComplete false, which only
            // relabels the step at the current checkBase, then with true, which advances it.
            // Example: checkBase 20 and checkStep 7.5 show 20 while the check runs and 27.5 once
            // it ends.
            if (isComplete)
            {
                checkBase += checkStep;
            }
            // Example label: "Checking Section: Views - Unplaced Views". The file arguments are
            // left at their sentinels, so the overall bar and file label stay as they were.
            UpdateProgress(checkBase, "Checking Section: " + SectionName + " - " + checkName);
        }

        /// <summary>
        /// Run a section of checks
        /// </summary>
        /// <param name="s">Section to run against</param>
        private void CheckSection(SectionVM s, Document RevitDoc)
        {
            // Checks run in the order of ActiveChecks. Each check is bracketed by a start and a
            // completion call to e_ReportProgress, so the bar moves once per check.
            foreach (var ck in s.ActiveChecks)
            {
                // This marks the start of the check without advancing the bar.
                e_ReportProgress(ck.Name, s.NameTitleText, false);

                // This picks one of two routes. Element checks, and model checks of type Custom,
                // collect elements through GetElements. Every other model check is dispatched by
                // CheckType to a routine in Overall that writes to the section itself.
                if ((ck.IsModelCheck && ck.SelectedCheck.CheckType == CheckVM.CheckTypes.Custom) || ck.IsElementCheck)
                {
                    var cr = new ReportingResultVM(ck.Name, ck.Description);
                    // Filter problems met while collecting set HasError and ErrorMessage on
                    // ck.ParentSection rather than throwing. The returned list may then be partial
                    // or empty.
                    var elems = GetElements(ck, RevitDoc);

                    if (ck.IsModelCheck)
                    {
                        // A model check reports what it found instead of failing: every collected
                        // element becomes a list item under one Primary file result for this
                        // document.
                        var frv = new FileResultVM(RevitDoc.PathName, FileResultVM.FileTypeEnum.Primary, ck.ShowList);
                        foreach (var e in elems)
                        {
                            // The Location != null flag is computed per element, so elements
                            // without a location still appear in the list.
                            var ert = new ElementReportVM(sharedRevit.GetElementDisplayName(e, RevitDoc), e.Id.IntegerValue, 1, e.Location != null);
                            frv.AddListItem(ert);
                        }
                        cr.AddResult(frv);
                        cr.GetTotalCount();
                        s.AddResult(cr);
                    }
                    else
                    {
                        // Element checks turn the collected list into failures according to
                        // FailureCondition. A condition not listed here adds nothing to the
                        // section.
                        switch (ck.FailureCondition)
                        {
                            case CheckVM.FailureConditions.NoElements:
                                // NoElements fails only when the filters matched nothing. It adds
                                // one message without an element list; a non-empty list adds
                                // nothing.
                                if (elems.Count == 0)
                                {
                                    s.AddFailure(ck.FailureMessage);
                                }
                                break;
                            case CheckVM.FailureConditions.ReportElements:
                                // Every collected element becomes its own failure entry. Example:
                                // 12 matching walls produce 12 failures that share one message.
                                foreach (var e in elems)
                                {
                                    // Only view templates switch the link off below; every other
                                    // element keeps it.
                                    bool showLink = true;

                                    var violation = new ElementData();
                                    violation.ID = e.Id.IntegerValue.ToString();
                                    // Some elements have no category, so the name falls back to an
                                    // empty string instead of throwing.
                                    violation.CategoryName = e.Category == null ? string.Empty : e.Category.Name;

                                    // The order of these tests matters. FamilySymbol derives from
                                    // ElementType, so testing ElementType first would send family
                                    // types to the branch that sets only TypeName, and their
                                    // family name would be lost.
                                    if (e is Family)
                                    {
                                        violation.FamilyName = e.Name;
                                    }
                                    else if (e is FamilySymbol)
                                    {
                                        violation.FamilyName = (e as FamilySymbol).Family.Name;
                                        violation.TypeName = e.Name;
                                    }
                                    else if (e is FamilyInstance)
                                    {
                                        violation.FamilyName = (e as FamilyInstance).Symbol.Family.Name;
                                        violation.TypeName = (e as FamilyInstance).Symbol.Name;
                                    }
                                    else if (e is ElementType)
                                    {
                                        violation.TypeName = e.Name;
                                    }
                                    else if (e is View)
                                    {
                                        // For views the type column shows the view kind, and Name
                                        // holds the view's own name. Templates are marked in
                                        // FamilyName and get no link.
                                        View view = e as View;
                                        if (view.IsTemplate)
                                        {
                                            violation.FamilyName = "Template";
                                            showLink = false;
                                        }
                                        violation.TypeName = view.ViewType.ToString().ExpandByCapitals();
                                        violation.Name = view.ViewName;
                                    }
                                    else
                                    {
                                        // Any other element looks up its type through GetTypeId.
                                        // The empty catch means a failed lookup only leaves
                                        // TypeName unset, and reporting continues with the next
                                        // fields.
                                        try
                                        {
                                            var elem = e.Document.GetElement(e.GetTypeId());
                                            if (elem != null)
                                            {
                                                violation.TypeName = elem.Name;
                                            }
                                        }
                                        catch { } // not all elements have families
                                    }

                                    //add generic element name for rest of elements
                                    violation.GenericElementName = sharedRevit.GetElementDisplayName(e, RevitDoc);

                                    // Each failure carries its own ElementData and the shared
                                    // message. showLink is false only for templates.
                                    s.AddFailure(violation, ck.FailureMessage, showLink);
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // A CheckType missing from this switch runs nothing. The completion call after
                    // the switch still advances the bar.
                    switch (ck.SelectedCheck.CheckType)
                    {
                        case CheckVM.CheckTypes.AreaSpaceSchemes:
                            Overall.Settings.AreaSchemes(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.DesignOptions:
                            Overall.Settings.DesignOptions(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.FileSize:
                            Overall.General.FileSize(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.LineStyles:
                            Overall.Settings.LineStyles(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.ObjectStyles:
                            Overall.Settings.ObjectStyles(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.ProjectInformation:
                            Overall.Settings.ProjectInformation(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.RasterImages:
                            Overall.Links.RasterImages(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.UnusedElements:
                            Overall.General.Purge(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.ViewsNotOnSheets:
                            Overall.Views.ViewsNotOnSheets(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.ViewsWithHiddenElements:
                            Overall.Views.ViewsHiddenElements(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.VolumeComputations:
                            Overall.Settings.AreaComputation(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.WarningCount:
                            Overall.General.Warnings(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.Worksets:
                            Overall.Workshare.Worksets(ck, RevitDoc, s);
                            break;
                        case CheckVM.CheckTypes.WorksetPlacement:
                            Overall.Workshare.WorksetPlacement(ck, RevitDoc, s);
                            break;
                    }
                }

                // This runs after either route, so checkBase always ends a section at its start
                // plus the number of checks times checkStep.
                e_ReportProgress(ck.Name, s.NameTitleText, true);
            }
        }

        /// <summary>
        /// Retrieve Revit filter form MC Filter and set up an error status if incorrect
        /// </summary>
        /// <param name="RevDoc">Revit Document</param>
        /// <param name="flt">Filter</param>
        /// <returns>Revit Filter or null</returns>
        private ElementFilter GetRevitFilter(Document RevDoc, FilterVM flt)
        {
            // Translates one FilterVM into a native ElementFilter, or null. Null means one of
            // three things: the filter is applied later by a Process* pass over the collected
            // list, the category or condition has no native form, or a lookup failed. A failed
            // lookup usually also sets HasError and ErrorMessage on the parent section.
            // GetElements skips null results, so the other filters of the subgroup still apply.
            switch (flt.Category)
            {
                /*Category*/
                case FilterVM.Categories.Category:
                    // Only the Name property is handled for categories. Any other property falls
                    // through to return null.
                    if (flt.Property == nameof(Autodesk.Revit.DB.Element.Name))
                    {
                        switch (flt.Condition)
                        {
                            case FilterVM.Conditions.Equal:
                                // Looks the category up by its exact display name. A missing name
                                // records a section error and breaks out to the final return null.
                                var c = RevDoc.Settings.Categories.get_Item(flt.Value);
                                if (c == null)
                                {
                                    flt.Check.ParentSection.HasError = true;
                                    flt.Check.ParentSection.ErrorMessage = "Could not find category with the name '" + flt.Value + "'";
                                    break;
                                }
                                return new ElementCategoryFilter(c.Id);
                            case FilterVM.Conditions.NotEqual:
                                // NotEqual becomes an inclusion of every other category. Example:
                                // "Walls" yields one multicategory filter over all categories
                                // except Walls.
                                var otherCategoryIds = RevDoc.Settings.Categories.Cast<Category>().Where(x => x.Name != flt.Value).Select(x => x.Id).ToList();
                                if (otherCategoryIds != null && otherCategoryIds.Count > 0)
                                {
                                    return new ElementMulticategoryFilter(otherCategoryIds);
                                }
                                break;
                            case FilterVM.Conditions.Contains:
                                // String.Contains is ordinal and case-sensitive, so "wall" does
                                // not match "Walls". No matching category returns null without a
                                // section error.
                                var containingCategoryIds = RevDoc.Settings.Categories.Cast<Category>().Where(x => x.Name.Contains(flt.Value)).Select(x => x.Id).ToList();
                                if (containingCategoryIds != null && containingCategoryIds.Count > 0)
                                {
                                    return new ElementMulticategoryFilter(containingCategoryIds);
                                }
                                break;
                            case FilterVM.Conditions.DoesNotContain:
                                var notContainingCategoryIds = RevDoc.Settings.Categories.Cast<Category>().Where(x => !x.Name.Contains(flt.Value)).Select(x => x.Id).ToList();
                                if (notContainingCategoryIds != null && notContainingCategoryIds.Count > 0)
                                {
                                    return new ElementMulticategoryFilter(notContainingCategoryIds);
                                }
                                break;
                        }
                    }
                    break;

                /*DesignOption*/
                case FilterVM.Categories.DesignOption:
                    // Collected once and shared by every condition below. The name matching strips
                    // "(primary)" before comparing.
                    var designOptions = new FilteredElementCollector(RevDoc).OfClass(typeof(DesignOption)).Cast<DesignOption>().ToList();
                    switch (flt.Condition)
                    {
                        case FilterVM.Conditions.Equal:
                        case FilterVM.Conditions.NotEqual:
                            // Example: the option named "Option 1 (primary)" compares as "Option
                            // 1". Only the first match is used. NotEqual reuses the same option
                            // with the inverted form of the filter.
                            var designOption = designOptions.Where(x => x.Name.Replace("(primary)", string.Empty).Trim() == flt.Value.Trim()).FirstOrDefault();
                            if (designOption == null)
                            {
                                flt.Check.ParentSection.HasError = true;
                                flt.Check.ParentSection.ErrorMessage = "Could not find design option '" + flt.Value + "'";
                                break;
                            }
                            if (flt.Condition == FilterVM.Conditions.Equal)
                            {
                                return new ElementDesignOptionFilter(designOption.Id);
                            }
                            return new ElementDesignOptionFilter(designOption.Id, true);
                        case FilterVM.Conditions.Contains:
                            List<ElementFilter> containsFilters = new List<ElementFilter>();
                            // Contains and the cases after it OR together one filter per matching
                            // option. When nothing matches they break to return null, without the
                            // error that Equal reports.
                            foreach (var option in designOptions.Where(x => x.Name.Replace("(primary)", string.Empty).Trim().Contains(flt.Value)))
                            {
                                containsFilters.Add(new ElementDesignOptionFilter(option.Id));
                            }
                            if (containsFilters.Count > 0)
                            {
                                return new LogicalOrFilter(containsFilters);
                            }
                            break;
                        case FilterVM.Conditions.DoesNotContain:
                            List<ElementFilter> notContainsFilters = new List<ElementFilter>();
                            foreach (var option in designOptions.Where(x => !x.Name.Replace("(primary)", string.Empty).Trim().Contains(flt.Value)))
                            {
                                notContainsFilters.Add(new ElementDesignOptionFilter(option.Id));
                            }
                            if (notContainsFilters.Count > 0)
                            {
                                return new LogicalOrFilter(notContainsFilters);
                            }
                            break;

                        // Defined means the element belongs to any design option. A model with no
                        // options returns null, so no option filter is applied.
                        case FilterVM.Conditions.Defined:
                            List<ElementFilter> definedFilters = new List<ElementFilter>();
                            foreach (var option in designOptions)
                            {
                                definedFilters.Add(new ElementDesignOptionFilter(option.Id));
                            }
                            if (definedFilters.Count > 0)
                            {
                                return new LogicalOrFilter(definedFilters);
                            }
                            break;
                        case FilterVM.Conditions.Undefined:
                            // Undefined keeps elements whose DESIGN_OPTION_ID parameter equals
                            // InvalidElementId.
                            var parameterId = new ElementId(BuiltInParameter.DESIGN_OPTION_ID);
                            var valueProvider = new ParameterValueProvider(parameterId);
                            var evaluator = new FilterNumericEquals();
                            var filterRule = new FilterElementIdRule(valueProvider, evaluator, ElementId.InvalidElementId);
                            return new ElementParameterFilter(filterRule);
                        case FilterVM.Conditions.Matches:
                            // The pattern is used exactly as given. Regex throws on an invalid
                            // pattern, and nothing in this method catches it.
                            var re = new Regex(flt.Value);
                            List<ElementFilter> matchesFilters = new List<ElementFilter>();
                            foreach (var option in designOptions.Where(x => re.IsMatch(x.Name.Replace("(primary)", string.Empty).Trim())))
                            {
                                matchesFilters.Add(new ElementDesignOptionFilter(option.Id));
                            }
                            if (matchesFilters.Count > 0)
                            {
                                return new LogicalOrFilter(matchesFilters);
                            }
                            break;
                    }

                    break;

                case FilterVM.Categories.Family:
                    // The in-place test is done later by ProcessInPlaceFilters on the collected
                    // list, so no native filter is built here.
                    if (flt.Property == "Is In-Place")
                    {
                        return null;
                    }
                    // Every family in the document is a candidate. A condition other than the five
                    // handled below leaves matchingFamilies null, and the method returns null.
                    List<Element> LElems = new FilteredElementCollector(RevDoc).OfClass(typeof(Autodesk.Revit.DB.Family)).ToList();
                    List<Family> matchingFamilies = null;
                    // Equal is a plain if, not part of the else-if chain, but its result survives
                    // because Equal fails every test that follows.
                    if (flt.Condition == FilterVM.Conditions.Equal)
                    {
                        matchingFamilies = LElems.Where(x => x.Name == flt.Value).Cast<Family>().ToList();
                    }
                    if (flt.Condition == FilterVM.Conditions.NotEqual)
                    {
                        matchingFamilies = LElems.Where(x => x.Name != flt.Value).Cast<Family>().ToList();
                    }
                    else if (flt.Condition == FilterVM.Conditions.Contains)
                    {
                        matchingFamilies = LElems.Where(x => x.Name.Contains(flt.Value)).Cast<Family>().ToList();
                    }
                    else if (flt.Condition == FilterVM.Conditions.DoesNotContain)
                    {
                        matchingFamilies = LElems.Where(x => !x.Name.Contains(flt.Value)).Cast<Family>().ToList();
                    }
                    else if (flt.Condition == FilterVM.Conditions.Matches)
                    {
                        var re = new Regex(flt.Value);
                        matchingFamilies = LElems.Where(x => re.IsMatch(x.Name)).Cast<Family>().ToList();
                    }

                    if (matchingFamilies != null && matchingFamilies.Count > 0)
                    {
                        List<ElementFilter> filter = new List<ElementFilter>();
                        // Each matching family adds one FamilySymbolFilter for its types, plus one
                        // FamilyInstanceFilter per type for that type's instances. Example: a
                        // family with 3 types adds 4 filters, so the family's types and its placed
                        // instances both pass.
                        matchingFamilies.ForEach((x) =>
                        {
                            filter.Add(new FamilySymbolFilter(x.Id));
                            foreach (ElementId idr in x.GetFamilySymbolIds())
                            {
                                filter.Add(new FamilyInstanceFilter(RevDoc, idr));
                            }
                        });
                        // Every matching family contributes at least its FamilySymbolFilter. One
                        // filter is returned as it is, and several are ORed together.
                        switch (filter.Count)
                        {
                            case 0:
                                return null;
                            case 1:
                                return filter[0];
                            default:
                                return new LogicalOrFilter(filter);
                        }
                    }
                    break;

                case FilterVM.Categories.TypeOrInstance:
                    // bool.Parse accepts "true" or "false" in any case and throws FormatException
                    // on anything else. True passes element types; false inverts the filter and
                    // passes everything that is not a type.
                    bool isElementType = bool.Parse(flt.Value);
                    if (isElementType)
                    {
                        return new ElementIsElementTypeFilter();
                    }
                    else
                    {
                        return new ElementIsElementTypeFilter(true);
                    }

                case FilterVM.Categories.Level:
                    // Levels are collected once. Name conditions and numeric conditions both
                    // narrow this list before it is turned into filters.
                    List<Level> LLevels = new FilteredElementCollector(RevDoc).OfClass(typeof(Level)).Cast<Level>().ToList();
                    List<Level> filteredLevels = null;
                    // Any property other than Name is treated as an elevation comparison in the
                    // else branch below.
                    if (flt.Property == nameof(Autodesk.Revit.DB.Element.Name))
                    {
                        switch (flt.Condition)
                        {
                            case FilterVM.Conditions.Equal:
                                filteredLevels = LLevels.Where(x => x.Name == flt.Value).ToList();
                                break;
                            case FilterVM.Conditions.NotEqual:
                                filteredLevels = LLevels.Where(x => x.Name != flt.Value).ToList();
                                break;
                            case FilterVM.Conditions.Contains:
                                filteredLevels = LLevels.Where(x => x.Name.Contains(flt.Value)).ToList();
                                break;
                            case FilterVM.Conditions.DoesNotContain:
                                filteredLevels = LLevels.Where(x => !x.Name.Contains(flt.Value)).ToList();
                                break;
                            case FilterVM.Conditions.Matches:
                                var re = new Regex(flt.Value);
                                filteredLevels = LLevels.Where(x => re.IsMatch(x.Name)).ToList();
                                break;
                            case FilterVM.Conditions.Defined:
                                filteredLevels = LLevels;
                                break;
                            case FilterVM.Conditions.Undefined:
                                // The built-in parameter given by its raw number is compared with
                                // InvalidElementId. Elements whose value for it equals
                                // InvalidElementId pass, and none of the level-matching filters
                                // further down are built.
                                var parameterId = new ElementId((BuiltInParameter)(-1001952));
                                var valueProvider = new ParameterValueProvider(parameterId);
                                var evaluator = new FilterNumericEquals();
                                var filterRule = new FilterElementIdRule(valueProvider, evaluator, ElementId.InvalidElementId);
                                return new ElementParameterFilter(filterRule);
                        }
                    }
                    else
                    {
                        switch (flt.Condition)
                        {
                            case FilterVM.Conditions.Equal:
                                // Both sides are rounded to 3 decimals before comparing. Example:
                                // an elevation of 10.0004 equals a value of "10". double.Parse
                                // runs inside the predicate with the current culture, so a
                                // non-numeric value throws only when at least one level exists.
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) == Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                            case FilterVM.Conditions.NotEqual:
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) != Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                            case FilterVM.Conditions.GreaterThan:
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) > Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                            case FilterVM.Conditions.LessThan:
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) < Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                            case FilterVM.Conditions.GreaterOrEqual:
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) >= Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                            case FilterVM.Conditions.LessOrEqual:
                                filteredLevels = LLevels.Where(x => Math.Round(x.Elevation, 3) <= Math.Round(double.Parse(flt.Value), 3)).ToList();
                                break;
                        }
                    }

                    // Unlike most other categories, a level miss is recorded with AddFailure on
                    // the section instead of HasError. The break then leads to return null, so no
                    // level filter is applied.
                    if (filteredLevels == null || filteredLevels.Count == 0)
                    {
                        // Builds readable filter text. Category names starting with "API" get a
                        // space after "API", and other names go through ExpandByCapitals. For the
                        // Elevation property the value is formatted as metric or imperial
                        // according to sharedData.UseMetric.
                        string error = "Could not find any levels matching the filter '" + String.Join(" ", new List<string>
                        {
                            flt.Category.ToString().StartsWith("API") ? flt.Category.ToString().Replace("API","API ") : flt.Category.ToString().ExpandByCapitals(),
                            flt.Property,
                            flt.Condition.GetConditionDisplay(),
                            (flt.Property == "Elevation") ? UnitConverter.GetFormattedValue(double.Parse(flt.Value), sharedData.UseMetric ? UnitConverter.UnitTypes.Metric : UnitConverter.UnitTypes.Imperial) : flt.Value
                        }) + "'";
                        flt.Check.ParentSection.AddFailure(error);
                        break;
                    }

                    // Each matching level adds seven filters: its ElementLevelFilter, a string
                    // rule on "Level : " plus the level name, and five id rules on the built-in
                    // parameters given by raw number. All of them are ORed below, so an element
                    // passes if any one of them refers to a matched level. Two levels give 14
                    // filters.
                    List<ElementFilter> lvl_filter = new List<ElementFilter>();
                    filteredLevels.ForEach((x) =>
                    {
                        lvl_filter.Add(new ElementLevelFilter(x.Id));
                        lvl_filter.Add(getLevelParamStringFilter("Level : " + x.Name, (BuiltInParameter)(-1001380)));
                        lvl_filter.Add(getLevelParamIdFilter(x.Id, (BuiltInParameter)(-1001383)));
                        lvl_filter.Add(getLevelParamIdFilter(x.Id, (BuiltInParameter)(-1001365)));
                        lvl_filter.Add(getLevelParamIdFilter(x.Id, (BuiltInParameter)(-1114000)));
                        lvl_filter.Add(getLevelParamIdFilter(x.Id, (BuiltInParameter)(-1001715)));
                        lvl_filter.Add(getLevelParamIdFilter(x.Id, (BuiltInParameter)(-1001651)));
                    });

                    if (lvl_filter.Count > 0)
                    {
                        switch (lvl_filter.Count)
                        {
                            case 0:
                                return null;
                            case 1:
                                return lvl_filter[0];
                            default:
                                return new LogicalOrFilter(lvl_filter);
                        }
                    }

                    break;

                // These categories have no native filter. GetElements applies them afterwards in
                // ProcessSpatialElementFilters, ProcessParameterFilters, ProcessAPIFilter,
                // ProcessRedundancyFilters and ProcessTypeFilters.
                case FilterVM.Categories.Room:
                case FilterVM.Categories.Space:
                case FilterVM.Categories.Parameter:
                case FilterVM.Categories.API_ParameterSetting:
                case FilterVM.Categories.Redundant:
                case FilterVM.Categories.FamilyType:
                    return null;

                /*PhaseCreated*/
                case FilterVM.Categories.PhaseCreated:
                // PhaseCreated and PhaseDemolished share the name matching below. They differ only
                // in the phase status, and in the parameter tested for Undefined.
                case FilterVM.Categories.PhaseDemolished:
                    //if filtering on phase status, we need to find the phase then create the filter
                    List<Phase> phases = new FilteredElementCollector(RevDoc).OfClass(typeof(Phase)).Cast<Phase>().ToList();
                    List<Phase> matchingPhases = null;
                    switch (flt.Condition)
                    {
                        case FilterVM.Conditions.Equal:
                            matchingPhases = phases.Where(x => x.Name == flt.Value).ToList();
                            break;
                        case FilterVM.Conditions.NotEqual:
                            matchingPhases = phases.Where(x => x.Name != flt.Value).ToList();
                            break;
                        case FilterVM.Conditions.Contains:
                            matchingPhases = phases.Where(x => x.Name.Contains(flt.Value)).ToList();
                            break;
                        case FilterVM.Conditions.DoesNotContain:
                            matchingPhases = phases.Where(x => !x.Name.Contains(flt.Value)).ToList();
                            break;
                        case FilterVM.Conditions.Defined:
                            matchingPhases = phases;
                            break;
                        case FilterVM.Conditions.Undefined:
                            // Undefined keeps elements whose PHASE_CREATED or PHASE_DEMOLISHED
                            // parameter, whichever matches the category, equals InvalidElementId.
                            var parameterId = new ElementId(flt.Category == FilterVM.Categories.PhaseDemolished ? BuiltInParameter.PHASE_DEMOLISHED : BuiltInParameter.PHASE_CREATED);
                            var valueProvider = new ParameterValueProvider(parameterId);
                            var evaluator = new FilterNumericEquals();
                            var filterRule = new FilterElementIdRule(valueProvider, evaluator, ElementId.InvalidElementId);
                            return new ElementParameterFilter(filterRule);
                        case FilterVM.Conditions.Matches:
                            var re = new Regex(flt.Value);
                            matchingPhases = phases.Where(x => re.IsMatch(x.Name)).ToList();
                            break;
                    }

                    // Only Equal and NotEqual report a missing phase as a section error. The other
                    // conditions quietly return null, and the check then runs without a phase
                    // filter.
                    if (matchingPhases == null || matchingPhases.Count == 0)
                    {
                        if (flt.Condition == FilterVM.Conditions.Equal || flt.Condition == FilterVM.Conditions.NotEqual)
                        {
                            flt.Check.ParentSection.HasError = true;
                            flt.Check.ParentSection.ErrorMessage = "Could not find any phases matching the filter '" + flt.DisplayText + "'";
                        }
                        break;
                    }

                    List<ElementFilter> phase_filter = new List<ElementFilter>();
                    // For each matched phase: PhaseCreated keeps elements that are New in that
                    // phase, and PhaseDemolished keeps elements that are Demolished in it. Several
                    // phases are ORed.
                    foreach (Phase x in matchingPhases)
                    {
                        switch (flt.Category)
                        {
                            case FilterVM.Categories.PhaseCreated:
                                phase_filter.Add(new ElementPhaseStatusFilter(x.Id, ElementOnPhaseStatus.New));
                                break;
                            case FilterVM.Categories.PhaseDemolished:
                                phase_filter.Add(new ElementPhaseStatusFilter(x.Id, ElementOnPhaseStatus.Demolished));
                                break;
                        }
                    }

                    if (phase_filter.Count > 0)
                    {
                        switch (phase_filter.Count)
                        {
                            case 0:
                                return null;
                            case 1:
                                return phase_filter[0];
                            default:
                                return new LogicalOrFilter(phase_filter);
                        }
                    }
                    break;

                case FilterVM.Categories.PhaseStatus:
                    // Here the phase name sits in Property and the status name in Value. Example:
                    // Property "Existing Phase" with Value "Existing" keeps elements whose status
                    // in that phase is Existing.
                    var thePhase = new FilteredElementCollector(RevDoc).OfClass(typeof(Phase)).Cast<Phase>().FirstOrDefault(x => x.Name == flt.Property);
                    ElementFilter phaseStatusFilter = null;
                    if (thePhase == null)
                    {
                        flt.Check.ParentSection.HasError = true;
                        flt.Check.ParentSection.ErrorMessage = "Could not find phase named '" + flt.Property + "'";
                        break;
                    }
                    try
                    {
                        // Enum.Parse is case-sensitive in this overload, so "existing" fails and
                        // lands in the catch.
                        var phaseStatus = (ElementOnPhaseStatus)Enum.Parse(typeof(ElementOnPhaseStatus), flt.Value);
                        phaseStatusFilter = new ElementPhaseStatusFilter(thePhase.Id, phaseStatus);
                    }
                    catch
                    {
                        flt.Check.ParentSection.HasError = true;
                        flt.Check.ParentSection.ErrorMessage = "Value '" + flt.Value + "' could not be converted to a phase status.";
                        break;
                    }

                    return phaseStatusFilter;

                case FilterVM.Categories.View:
                    // "Is Defined" asks whether the element belongs to a view at all. Equal "true"
                    // or NotEqual "false" uses the inverted owner-view filter, which keeps
                    // view-specific elements. Every other combination keeps elements with no owner
                    // view.
                    if (flt.Property == "Is Defined")
                    {
                        if ((flt.Condition == FilterVM.Conditions.Equal && flt.Value.ToLower() == "true") || (flt.Condition == FilterVM.Conditions.NotEqual && flt.Value.ToLower() == "false"))
                        {
                            return new ElementOwnerViewFilter(ElementId.InvalidElementId, true);
                        }
                        else
                        {
                            return new ElementOwnerViewFilter(ElementId.InvalidElementId, false);
                        }
                    }

                    // Name conditions select views. The resulting filters keep the view-specific
                    // elements owned by those views, not the views themselves.
                    List<View> viewList = new FilteredElementCollector(RevDoc).OfClass(typeof(View)).Cast<View>().ToList();
                    List<View> filteredViewList = null;
                    switch (flt.Condition)
                    {
                        case FilterVM.Conditions.Equal:
                            filteredViewList = viewList.Where(x => x.Name == flt.Value).ToList();
                            break;
                        case FilterVM.Conditions.NotEqual:
                            filteredViewList = viewList.Where(x => x.Name != flt.Value).ToList();
                            break;
                        case FilterVM.Conditions.Contains:
                            filteredViewList = viewList.Where(x => x.Name.Contains(flt.Value)).ToList();
                            break;
                        case FilterVM.Conditions.DoesNotContain:
                            filteredViewList = viewList.Where(x => !x.Name.Contains(flt.Value)).ToList();
                            break;
                        // Defined and Undefined ignore Value. They split elements into
                        // view-specific ones and model ones directly.
                        case FilterVM.Conditions.Defined:
                            return new ElementOwnerViewFilter(ElementId.InvalidElementId, true);
                        case FilterVM.Conditions.Undefined:
                            return new ElementOwnerViewFilter(ElementId.InvalidElementId);
                        case FilterVM.Conditions.Matches:
                            var re = new Regex(flt.Value);
                            filteredViewList = viewList.Where(x => re.IsMatch(x.Name)).ToList();
                            break;
                    }

                    if (filteredViewList == null || filteredViewList.Count == 0)
                    {
                        if (flt.Condition == FilterVM.Conditions.NotEqual || flt.Condition == FilterVM.Conditions.Equal)
                        {
                            flt.Check.ParentSection.HasError = true;
                            flt.Check.ParentSection.ErrorMessage = "Could not find any views matching the filter '" + flt.DisplayText + "'";
                        }
                        break;
                    }

                    List<ElementFilter> view_filter = new List<ElementFilter>();
                    filteredViewList.ForEach((x) =>
                    {
                        view_filter.Add(new ElementOwnerViewFilter(x.Id));
                    });

                    if (view_filter.Count > 0)
                    {
                        switch (view_filter.Count)
                        {
                            case 0:
                                return null;
                            case 1:
                                return view_filter[0];
                            default:
                                return new LogicalOrFilter(view_filter);
                        }
                    }
                    break;

                case FilterVM.Categories.Workset:
                    // The collector has no kind filter, so the name conditions run over every
                    // workset it returns. Defined and Undefined are not handled and leave the list
                    // null.
                    var worksets = new FilteredWorksetCollector(RevDoc).ToList();
                    List<Workset> matchingWorksets = null;
                    switch (flt.Condition)
                    {
                        case FilterVM.Conditions.Equal:
                            matchingWorksets = worksets.Where(x => x.Name == flt.Value).ToList();
                            break;

                        case FilterVM.Conditions.NotEqual:
                            matchingWorksets = worksets.Where(x => x.Name != flt.Value).ToList();
                            break;

                        case FilterVM.Conditions.Contains:
                            matchingWorksets = worksets.Where(x => x.Name.Contains(flt.Value)).ToList();
                            break;

                        case FilterVM.Conditions.DoesNotContain:
                            matchingWorksets = worksets.Where(x => !x.Name.Contains(flt.Value)).ToList();
                            break;

                        case FilterVM.Conditions.Matches:
                            var re = new Regex(flt.Value);
                            matchingWorksets = worksets.Where(x => re.IsMatch(x.Name)).ToList();
                            break;
                    }

                    // As with views and phases, only Equal and NotEqual report a miss as a section
                    // error. The other conditions quietly skip the workset filter.
                    if (matchingWorksets == null || matchingWorksets.Count == 0)
                    {
                        if (flt.Condition == FilterVM.Conditions.NotEqual || flt.Condition == FilterVM.Conditions.Equal)
                        {
                            flt.Check.ParentSection.HasError = true;
                            flt.Check.ParentSection.ErrorMessage = "Could not find any worksets matching the filter '" + flt.DisplayText + "'";
                        }
                        break;
                    }

                    List<ElementFilter> workset_filter = new List<ElementFilter>();
                    matchingWorksets.ForEach((x) =>
                    {
                        workset_filter.Add(new ElementWorksetFilter(x.Id));
                    });

                    if (workset_filter.Count > 0)
                    {
                        switch (workset_filter.Count)
                        {
                            case 0:
                                return null;

                            case 1:
                                return workset_filter[0];

                            default:
                                return new LogicalOrFilter(workset_filter);
                        }
                    }
                    break;

                case FilterVM.Categories.StructuralType:
                    try
                    {
                        // The value must be an exact StructuralType enum name. Only Equal and
                        // NotEqual produce a filter; other conditions break to return null without
                        // an error.
                        var structType = (Autodesk.Revit.DB.Structure.StructuralType)Enum.Parse(typeof(Autodesk.Revit.DB.Structure.StructuralType), flt.Value);
                        switch (flt.Condition)
                        {
                            case FilterVM.Conditions.Equal:
                                return new ElementStructuralTypeFilter(structType);
                            case FilterVM.Conditions.NotEqual:
                                return new ElementStructuralTypeFilter(structType, true);
                        }
                    }
                    catch
                    {
                        flt.Check.ParentSection.HasError = true;
                        flt.Check.ParentSection.ErrorMessage = "Could not convert '" + flt.Value + "' to structural type";
                    }
                    break;

                case FilterVM.Categories.APIType:
                    try
                    {
                        // Looks the type up in the assembly that defines Element, so Value must be
                        // a full type name such as "Autodesk.Revit.DB.Wall". The catch also
                        // records an error when ElementClassFilter rejects the class it found.
                        var apiClass = typeof(Autodesk.Revit.DB.Element).Assembly.GetType(flt.Value);
                        if (apiClass == null)
                        {
                            flt.Check.ParentSection.HasError = true;
                            flt.Check.ParentSection.ErrorMessage = "Could not find class in Revit API assembly with declaration '" + flt.Value + "'";
                        }
                        else
                        {
                            return new ElementClassFilter(apiClass);
                        }
                    }
                    catch
                    {
                        flt.Check.ParentSection.HasError = true;
                        flt.Check.ParentSection.ErrorMessage = "Could not convert '" + flt.Value + "' to class";
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Retrieve Inclusion Filter from Filter field
        /// </summary>
        /// <param name="RevDoc">Revit Document</param>
        /// <param name="flts">Filters</param>
        /// <returns>Category Filter</returns>
        private ElementFilter GetInclusionFilter(Document RevDoc, List<FilterVM> flts)
        {
            // Handles only the "Category Included" filters. Each Property is a category name
            // resolved through GetBIC. An empty list means the subgroup has no category
            // restriction.
            if (flts == null || flts.Count == 0)
            {
                return null;
            }

            List<BuiltInCategory> incCat = new List<BuiltInCategory>();
            foreach (var flt in flts)
            {
                // One unknown category aborts the whole inclusion filter, so none of the other
                // categories in the list are applied.
                var bic = sharedRevit.GetBIC(flt.Property, RevDoc);
                if (bic == BuiltInCategory.INVALID)
                {
                    flt.Check.ParentSection.HasError = true;
                    flt.Check.ParentSection.ErrorMessage = "Could not find category with the value '" + flt.Property + "'";
                    return null;
                }

                //Check if the category should be included
                if (!flt.FieldIsUserDefined || flt.Value == "True")
                {
                    incCat.Add(bic);
                }
            }
            // Every user-defined box left unchecked is an error. Without any category, the
            // subgroup would otherwise search the whole document.
            if (incCat.Count == 0)
            {
                flts[0].Check.ParentSection.HasError = true;
                flts[0].Check.ParentSection.ErrorMessage = "At least one category must be checked, no categories are currently checked.";
                return null;
            }
            if (incCat.Count == 1)
            {
                // With one category, the filter is inverted only when that entry is fixed (not
                // user-defined) and its Value is "False". Such an entry therefore excludes its
                // category, while a user-defined entry with "False" was already left out above.
                return new ElementCategoryFilter(incCat[0], (!flts[0].FieldIsUserDefined && flts[0].Value == "False"));
            }
            else
            {
                // Fixed entries are always added, so for an all-fixed list the first Value
                // decides. "False" turns it into an exclusion of every listed category, and
                // anything else includes them. A list with any user-defined entry is never
                // inverted.
                return new ElementMulticategoryFilter(incCat, (flts.Where(x => x.FieldIsUserDefined).FirstOrDefault() == null && flts[0].Value == "False"));
            }
        }

        /// <summary>
        /// Return list of elements to report on
        /// </summary>
        /// <param name="ck">Check items</param>
        /// <returns>List of elements</returns>
        private List<Element> GetElements(CheckVM ck, Document RevitDoc)
        {
            // Groupings are combined by union, and the subgroups inside one grouping are chained
            // from the first. Example: grouping A with subgroups S1 And S2 Exclude S3 gives (S1 ∩
            // S2) − S3. That result is then unioned with grouping B, and duplicates are removed by
            // element id.
            List<Element> elems = new List<Element>();
            List<Element> inc;
            bool isFirst = true;

            // Each grouping starts a fresh running result, so one grouping's operators never
            // affect another.
            foreach (var groups in ck.GetFilterGroupings())
            {
                inc = new List<Element>();
                isFirst = true;

                foreach (var currFilter in groups.SubGroups)
                {
                    List<ElementFilter> revitFilters = new List<ElementFilter>();
                    // The category inclusion entries are merged into one filter. All other entries
                    // are translated one by one below.
                    var inclusionFilters = currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Category && x.Condition == FilterVM.Conditions.Included).ToList();
                    var inclusionCategory = GetInclusionFilter(RevitDoc, inclusionFilters);
                    if (inclusionCategory != null)
                    {
                        revitFilters.Add(inclusionCategory);
                    }

                    // Except compares FilterVM references, so only the inclusion entries selected
                    // above are removed. Filters that GetRevitFilter maps to null are simply not
                    // added.
                    foreach (var flt in currFilter.Filters.Except(inclusionFilters))
                    {
                        var revFilter = GetRevitFilter(RevitDoc, flt);
                        if (revFilter != null)
                        {
                            revitFilters.Add(revFilter);
                        }
                    }

                    List<Element> groupElems = null;
                    // With no native filter, the first subgroup starts from an empty list, so its
                    // post-filters have nothing to narrow. A later subgroup starts from the
                    // running result instead, and its post-filters narrow what is already
                    // included.
                    switch (revitFilters.Count)
                    {
                        case 0:
                            groupElems = isFirst ? new List<Element>() : inc;
                            break;
                        case 1:
                            // The collector spans the whole document, with element types and
                            // instances alike, unless a filter above restricts it. Several filters
                            // must all pass, through LogicalAndFilter.
                            groupElems = new FilteredElementCollector(RevitDoc).WherePasses(revitFilters[0]).ToList();
                            break;
                        default:
                            groupElems = new FilteredElementCollector(RevitDoc).WherePasses(new LogicalAndFilter(revitFilters)).ToList();
                            break;
                    }

                    // The post-filter passes run in this fixed order. Redundancy and duplicate
                    // detection group the list as it stands after the earlier passes. A pass that
                    // fails records a section error, and processing continues with the list as
                    // that pass left it.
                    if (!ProcessTypeFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.FamilyType), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply type filters";
                    }

                    //In Place Filters
                    if (!ProcessInPlaceFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Family && x.Property == "Is In-Place"), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply In-Place filters";
                    }

                    //Parameter Filters
                    if (!ProcessParameterFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Parameter && x.Condition != FilterVM.Conditions.Duplicated), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply parameter filters";
                    }

                    //API Filters
                    if (!ProcessAPIFilter(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.API_ParameterSetting && x.Condition != FilterVM.Conditions.Duplicated), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply API parameter filters";
                    }

                    //Spatial Element Filters
                    if (!ProcessSpatialElementFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Room || x.Category == FilterVM.Categories.Space), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply room and/or space filters";
                    }

                    //Redundancy Filters
                    if (!ProcessRedundancyFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Redundant), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply redundancy filters";
                    }

                    //Duplicated Parameter Filters
                    if (!ProcessDuplicatedParameterFilters(ref groupElems, currFilter.Filters.Where(x => x.Condition == FilterVM.Conditions.Duplicated), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply parameter duplication filters";
                    }

                    //Host Filters
                    if (!ProcessHostFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.Host)))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply Host filters";
                    }

                    //Host Parameter Filters
                    if (!ProcessHostParameterFilters(ref groupElems, currFilter.Filters.Where(x => x.Category == FilterVM.Categories.HostParameter), RevitDoc))
                    {
                        ck.ParentSection.HasError = true;
                        ck.ParentSection.ErrorMessage = "Failed to apply host parameter filters";
                    }

                    // The first subgroup seeds the running result, and its Operator is not read.
                    // Later subgroups combine by element id; an operator other than And or Exclude
                    // leaves the running result unchanged.
                    if (isFirst)
                    {
                        inc = groupElems;
                    }
                    else
                    {
                        // Example: the running result {1,2,3} with a subgroup result {2,3,4} gives
                        // {2,3} under And and {1} under Exclude.
                        switch (currFilter.Operator)
                        {
                            case FilterVM.Operators.And:
                                inc = inc.Intersect(groupElems, new ElementComparerID()).ToList();
                                break;
                            case FilterVM.Operators.Exclude:
                                inc = inc.Except(groupElems, new ElementComparerID()).ToList();
                                break;
                        }
                    }

                    isFirst = false;
                }

                // The comparer removes elements that appear in more than one grouping, matched by
                // id.
                elems = elems.Union(inc, new ElementComparerID()).ToList();
            }

            return elems;
        }


        /// <summary>
        /// Process Parameter Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="ParameterFilters">Parameter Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessParameterFilters(ref List<Element> Elems, IEnumerable<FilterVM> ParameterFilters, Document RevitDoc)
        {
            // Filters apply one after another, so together they act as AND. If one throws, the
            // method returns false, and Elems keeps the narrowing done by the earlier filters.
            foreach (var f in ParameterFilters)
            {
                try
                {
                    // ToList runs inside the try, so exceptions thrown by the predicate are caught
                    // here and not later by the caller.
                    Elems = Elems.Where(x => sharedRevit.CheckConditionMatch(x, f, RevitDoc)).ToList();
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Process Host Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="HostFilters">Host Filters</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessHostFilters(ref List<Element> Elems, IEnumerable<FilterVM> hostFilters)
        {
            foreach (var f in hostFilters)
            {
                // Parsed outside the try: a Value other than "true" or "false" (any case) throws
                // FormatException to the caller instead of returning false.
                bool defined = bool.Parse(f.Value);
                try
                {
                    // Only FamilyInstances can pass either way. Example: walls and family
                    // instances with Value "false" leave just the unhosted family instances.
                    Elems = Elems.Where(x => x is FamilyInstance && (defined ? (x as FamilyInstance).Host != null : (x as FamilyInstance).Host == null)).ToList();
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Process Host Parameter Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="HostParameterFilters">Host Parameter Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessHostParameterFilters(ref List<Element> Elems, IEnumerable<FilterVM> hostParameterFilters, Document RevitDoc)
        {
            // The filters chain as AND exactly like ProcessParameterFilters. The only difference
            // is the extra true argument passed to CheckConditionMatch.
            foreach (var f in hostParameterFilters)
            {
                try
                {
                    Elems = Elems.Where(x => sharedRevit.CheckConditionMatch(x, f, RevitDoc, true)).ToList();
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Process FamilyType Filters
        /// </summary>
        /// <param name="elems">List of Revit Elements</param>
        /// <param name="typeFilters">FamilyType Filters</param>
        /// <param name="revitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessTypeFilters(ref List<Element> elems, IEnumerable<FilterVM> typeFilters, Document revitDoc)
        {
            // The candidate types are gathered once, before any filter runs. Later filters
            // therefore match names against types seen in the original list, even if an earlier
            // filter removed them.
            var Types = elems.Where(x => x is ElementType);
            // Collects the types of the listed elements. Invalid type ids are dropped, duplicates
            // are removed by integer id, and ids that no longer resolve to an element are skipped.
            var instanceTypes = elems.Select(x => x.GetTypeId()).Where(x => x != ElementId.InvalidElementId).GroupBy(x => x.IntegerValue).Select(x => x.First()).Select(revitDoc.GetElement).Where(x => x != null);

            // Types that are in the list themselves and types reached through instances are merged
            // and deduplicated by Id.
            var elementTypes = Types.Concat(instanceTypes).GroupBy(x => x.Id).Select(x => x.First()).ToList();

            foreach (var f in typeFilters)
            {
                try
                {
                    switch (f.Condition)
                    {
                        case FilterVM.Conditions.Equal:
                            // An element is kept when it is a matching type or uses one. Example:
                            // Equal "900 x 2100" keeps that door type and every door instance of
                            // it.
                            var keepTypesEqual = elementTypes.Where(x => x.Name == f.Value).Select(x => x.Id).ToList();
                            elems = elems.Where(x => keepTypesEqual.Contains(x.Id) || keepTypesEqual.Contains(x.GetTypeId())).ToList();
                            break;
                        case FilterVM.Conditions.NotEqual:
                            // NotEqual and DoesNotContain remove the matching types and their
                            // instances. Elements without any type id therefore stay in the list.
                            var removeTypesNotEqual = elementTypes.Where(x => x.Name == f.Value).Select(x => x.Id).ToList();
                            elems = elems.Where(x => !removeTypesNotEqual.Contains(x.Id) && !removeTypesNotEqual.Contains(x.GetTypeId())).ToList();
                            break;
                        case FilterVM.Conditions.Contains:
                            var keepTypesContains = elementTypes.Where(x => x.Name.Contains(f.Value)).Select(x => x.Id).ToList();
                            elems = elems.Where(x => keepTypesContains.Contains(x.Id) || keepTypesContains.Contains(x.GetTypeId())).ToList();
                            break;
                        case FilterVM.Conditions.DoesNotContain:
                            var removeTypesNotContain = elementTypes.Where(x => x.Name.Contains(f.Value)).Select(x => x.Id).ToList();
                            elems = elems.Where(x => !removeTypesNotContain.Contains(x.Id) && !removeTypesNotContain.Contains(x.GetTypeId())).ToList();
                            break;
                        case FilterVM.Conditions.Matches:
                            var re = new Regex(f.Value);
                            var keepTypesWild = elementTypes.Where(x => re.IsMatch(x.Name)).Select(x => x.Id).ToList();
                            elems = elems.Where(x => keepTypesWild.Contains(x.Id) || keepTypesWild.Contains(x.GetTypeId())).ToList();
                            break;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///  Process Redundancy Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="RedundancyFilters">Redundancy Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessRedundancyFilters(ref List<Element> Elems, IEnumerable<FilterVM> RedundancyFilters, Document RevitDoc)
        {
            // Property picks the kind of redundancy, "Location" or "Type". Value "True" keeps only
            // the redundant elements, and "False" removes them; any other Value leaves the list
            // unchanged.
            List<Element> newElems;
            foreach (var f in RedundancyFilters)
            {
                try
                {
                    newElems = new List<Element>();

                    // Any other Property leaves newElems empty. With Value "True" the list then
                    // becomes empty.
                    switch (f.Property)
                    {
                        case "Location":
                            // Only elements that share a location hash with at least one other
                            // element are examined. Singletons can never count as redundant.
                            foreach (var locationGroup in Elems.GroupBy(x => ElementComparerLocation.GetLocationHash(x)).Where(x => x.Count() > 1))
                            {
                                switch (locationGroup.Key)
                                {
                                    // Elements hashed as "Skip" are never compared and never
                                    // marked redundant.
                                    case "Skip":
                                        continue;

                                    // Curve-based elements are compared pairwise within the same
                                    // category through ElementComparerLocation.Equals, rather than
                                    // by hash alone.
                                    case "Curve Based":
                                        //perform comparison between curves to consider offsets
                                        List<int> checkedListCurve = new List<int>();
                                        var elc = new ElementComparerLocation();

                                        // e1 is added to the checked list before its inner loop,
                                        // so it is never paired with itself. A pair found once is
                                        // not found again in reverse.
                                        foreach (var e1 in locationGroup.Where(x => x.Category != null))
                                        {
                                            checkedListCurve.Add(e1.Id.IntegerValue);
                                            // Each matching pair adds both elements, so an element
                                            // that matches several others appears in newElems more
                                            // than once.
                                            foreach (var e2 in locationGroup.Where(x => !checkedListCurve.Contains(x.Id.IntegerValue) && x.Category != null && x.Category.Id.IntegerValue == e1.Category.Id.IntegerValue && elc.Equals(x, e1)))
                                            {
                                                newElems.Add(e1);
                                                newElems.Add(e2);
                                            }
                                        }
                                        break;

                                    default:
                                        // For point-based groups, every element apart from rooms
                                        // and spaces is added as soon as it shares the hash.
                                        // Elements whose category id equals the raw number in the
                                        // filter below are left out.
                                        List<int> checkedList = new List<int>();

                                        //perform checks against location points
                                        foreach (var e1 in locationGroup.Where(x => x.Category.Id.IntegerValue != -2000127))
                                        {
                                            if (e1 is Room || e1 is Space)
                                            {
                                                // Rooms and spaces need CheckRoom to agree before
                                                // they count. e1 is added to checkedList only after
                                                // this loop, so e2 also ranges over e1 itself, and
                                                // CheckRoom decides that case.
                                                foreach (var e2 in locationGroup.Where(x => (x is Room || x is Space) && !checkedList.Contains(x.Id.IntegerValue)))
                                                {
                                                    if (ElementComparerLocation.CheckRoom(e1, e2))
                                                    {
                                                        newElems.Add(e1);
                                                        newElems.Add(e2);
                                                    }
                                                }
                                                if (!checkedList.Contains(e1.Id.IntegerValue))
                                                {
                                                    checkedList.Add(e1.Id.IntegerValue);
                                                }
                                            }
                                            else
                                            {
                                                // Any element that is not a room or space and shares
                                                // this point hash is treated as redundant on its
                                                // own, without a pairwise test.
                                                newElems.Add(e1);
                                            }
                                        }
                                        break;
                                }
                            }
                            break;

                        case "Type":
                            // Elements sharing a type with at least one other element count as
                            // redundant. Example: three walls of type 101 and one of type 102 mark
                            // just the three. Elements without a type are excluded.
                            foreach (var gr in Elems.GroupBy(x => x.GetTypeId().IntegerValue).Where(x => x.Key != ElementId.InvalidElementId.IntegerValue && x.Count() > 1))
                            {
                                foreach (var e in gr)
                                {
                                    newElems.Add(e);
                                }
                            }
                            break;
                    }

                    // Except here uses the default equality for Element, not ElementComparerID.
                    switch (f.Value)
                    {
                        case "True":
                            Elems = newElems;
                            break;

                        case "False":
                            Elems = Elems.Except(newElems).ToList();
                            break;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Process In-Place Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="InPlaceFilters">In-Place Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessInPlaceFilters(ref List<Element> Elems, IEnumerable<FilterVM> InPlaceFilters, Document RevitDoc)
        {
            List<Element> newElems;
            foreach (var f in InPlaceFilters)
            {
                try
                {
                    // Families, family types and family instances whose family is in-place are
                    // collected. Any other element never appears here, so "True" drops it and
                    // "False" keeps it.
                    newElems = Elems.Where(x =>
                             (x is Family && ((x as Family).IsInPlace))
                          || (x is FamilySymbol && ((x as FamilySymbol).Family.IsInPlace))
                          || (x is FamilyInstance && ((x as FamilyInstance).Symbol.Family.IsInPlace))).ToList();
                    // A Value other than "True" or "False" leaves the list unchanged.
                    switch (f.Value)
                    {
                        case "True":
                            Elems = newElems;
                            break;

                        case "False":
                            Elems = Elems.Except(newElems).ToList();
                            break;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Process Spatial Element Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="SpatialFilters">Spatial Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessSpatialElementFilters(ref List<Element> elems, IEnumerable<FilterVM> SpatialFilters, Document RevitDoc)
        {
            // Each filter rebuilds the list from the survivors of the previous one, so several
            // spatial filters act as AND.
            List<Element> newElems;
            foreach (FilterVM f in SpatialFilters)
            {
                try
                {
                    newElems = new List<Element>();
                    foreach (var e in elems)
                    {
                        // Only FamilyInstances can have a room or space. Every other element gets
                        // null here and is handled as "not in a room/space".
                        var spatElem = default(Autodesk.Revit.DB.SpatialElement);
                        switch (f.Category)
                        {
                            case FilterVM.Categories.Room:
                                spatElem = e is FamilyInstance ? (e as FamilyInstance).Room : null;
                                break;

                            case FilterVM.Categories.Space:
                                spatElem = e is FamilyInstance ? (e as FamilyInstance).Space : null;
                                break;
                        }

                        switch (f.Property)
                        {
                            case "Name":
                            case "Number":
                                string spatialValue = null;
                                if (spatElem != null)
                                {
                                    // The number is stripped from Name before comparing. Example:
                                    // Name "Office 101" with Number "101" compares as "Office".
                                    spatialValue = (f.Property == "Name") ? spatElem.Name.Replace(spatElem.Number, string.Empty).Trim() : spatElem.Number;
                                }

                                // Except for Defined and Undefined, an element without a room or
                                // space fails every condition, including NotEqual and
                                // DoesNotContain.
                                switch (f.Condition)
                                {
                                    case FilterVM.Conditions.Equal:
                                        if (spatElem != null && spatialValue == f.Value)
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.NotEqual:
                                        if (spatElem != null && spatialValue != f.Value)
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.Contains:
                                        if (spatElem != null && spatialValue.Contains(f.Value))
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.DoesNotContain:
                                        if (spatElem != null && !spatialValue.Contains(f.Value))
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    // Defined and Undefined treat a missing room and an empty
                                    // value alike. "True" and "False" swap their meaning, and any
                                    // other Value keeps nothing.
                                    case FilterVM.Conditions.Defined:
                                        if ((f.Value == "True" && spatElem != null && !string.IsNullOrEmpty(spatialValue)) || (f.Value == "False" && (spatElem == null || string.IsNullOrEmpty(spatialValue))))
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.Undefined:
                                        if ((f.Value == "True" && (spatElem == null || string.IsNullOrEmpty(spatialValue))) || (f.Value == "False" && spatElem != null && !string.IsNullOrEmpty(spatialValue)))
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.Matches:
                                        var re = new Regex(f.Value);
                                        if (spatElem != null && re.IsMatch(spatialValue))
                                        {
                                            newElems.Add(e);
                                        }
                                        break;
                                }
                                break;

                            // "Is Defined" looks only at whether there is a room or space, not at
                            // its name or number.
                            case "Is Defined":
                                switch (f.Condition)
                                {
                                    case FilterVM.Conditions.Equal:
                                        if (f.Value == "True" && spatElem != null)
                                        {
                                            newElems.Add(e);
                                        }
                                        else if (f.Value == "False" && spatElem == null)
                                        {
                                            newElems.Add(e);
                                        }
                                        break;

                                    case FilterVM.Conditions.NotEqual:
                                        if (f.Value == "True" && spatElem == null)
                                        {
                                            newElems.Add(e);
                                        }
                                        else if (f.Value == "False" && spatElem != null)
                                        {
                                            newElems.Add(e);
                                        }
                                        break;
                                }
                                break;
                        }
                    }

                    // The replaced list is what the next spatial filter starts from. A filter that
                    // throws returns false, and elems keeps the result of the filters before it.
                    elems = newElems;
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Process API Filter
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="APIFilters">API Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessAPIFilter(ref List<Element> elems, IEnumerable<FilterVM> APIFilters, Document RevitDoc)
        {
            // Reads a public property of the element's runtime type by name through reflection.
            // Each filter rebuilds the list, so the filters act as AND.
            List<Element> newElems;
            foreach (FilterVM f in APIFilters)
            {
                try
                {
                    newElems = new List<Element>();
                    foreach (var e in elems)
                    {
                        var pi = default(PropertyInfo);
                        try
                        {
                            // GetProperty throws AmbiguousMatchException when the name is
                            // overloaded on the type. That case reaches the general catch, which
                            // ends the whole method with false.
                            pi = e.GetType().GetProperty(f.Property);
                        }
                        catch (NullReferenceException)//do nothing, this is an OK exception
                        {
                        }
                        catch (Exception)
                        {
                            // Returning here leaves elems as the earlier API filters left it. The
                            // current filter is not applied to any element.
                            return false;
                        }

                        // Convert.ToString turns a null property value into an empty string. A
                        // property that exists but holds null therefore reads as "".
                        var value = string.Empty;
                        if (pi != null)
                        {
                            value = Convert.ToString(pi.GetValue(e, null));
                        }

                        switch (f.Condition)
                        {
                            case FilterVM.Conditions.Equal:
                                if (pi != null && value == f.Value)
                                {
                                    newElems.Add(e);
                                }
                                break;

                            // NotEqual also keeps elements whose type lacks the property, while
                            // Equal requires it to exist.
                            case FilterVM.Conditions.NotEqual:
                                if (pi == null || value != f.Value)
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.GreaterThan:
                            case FilterVM.Conditions.GreaterOrEqual:
                            case FilterVM.Conditions.LessThan:
                            case FilterVM.Conditions.LessOrEqual:
                                // Both sides must parse as doubles with the current culture;
                                // otherwise the element is dropped. Example: value "12.5" against
                                // "10" passes GreaterThan and GreaterOrEqual.
                                var valDbl = -1d;
                                var fltDbl = -1d;
                                if (pi != null && double.TryParse(value, out valDbl) && double.TryParse(f.Value, out fltDbl))
                                {
                                    if (f.Condition == FilterVM.Conditions.GreaterThan && valDbl > fltDbl)
                                    {
                                        newElems.Add(e);
                                    }
                                    else if (f.Condition == FilterVM.Conditions.LessThan && valDbl < fltDbl)
                                    {
                                        newElems.Add(e);
                                    }
                                    else if (f.Condition == FilterVM.Conditions.GreaterOrEqual && valDbl >= fltDbl)
                                    {
                                        newElems.Add(e);
                                    }
                                    else if (f.Condition == FilterVM.Conditions.LessOrEqual && valDbl <= fltDbl)
                                    {
                                        newElems.Add(e);
                                    }
                                }
                                break;

                            case FilterVM.Conditions.Contains:
                                if (pi != null && value.Contains(f.Value))
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.DoesNotContain:
                                if (pi != null && !value.Contains(f.Value))
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.Defined:
                                if ((pi != null && f.Value.ToLower() == "true") || (pi == null && f.Value.ToLower() == "false"))
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.Undefined:
                                if ((pi == null && f.Value.ToLower() == "true") || (pi != null && f.Value.ToLower() == "false"))
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.HasValue:
                                // && binds tighter than ||, so the "false" branch does not test
                                // pi. Elements without the property read as "" and pass when Value
                                // is "false".
                                if (pi != null && f.Value.ToLower() == "true" && !string.IsNullOrEmpty(value) || f.Value.ToLower() == "false" && string.IsNullOrEmpty(value))
                                {
                                    newElems.Add(e);
                                }
                                break;

                            case FilterVM.Conditions.Matches:
                                if (pi != null)
                                {
                                    // A new Regex is built per element, and an invalid pattern
                                    // throws into the outer catch, which returns false.
                                    var re = new Regex(f.Value);
                                    if (re.IsMatch(value))
                                    {
                                        newElems.Add(e);
                                    }
                                }
                                break;
                        }
                    }

                    elems = newElems;
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Process Duplicated Parameter Filters
        /// </summary>
        /// <param name="Elems">List of Revit Elements</param>
        /// <param name="DuplicationFilters">Duplication Filters</param>
        /// <param name="RevitDoc">Revit Document</param>
        /// <returns>Filtered List of Revit Elements</returns>
        private bool ProcessDuplicatedParameterFilters(ref List<Element> elems, IEnumerable<FilterVM> DuplicationFilters, Document RevitDoc)
        {
            // Each filter groups the current list by a value and keeps or removes every group
            // holding more than one element. Null or empty values never count as duplicates.
            List<Element> dupes;
            foreach (var flt in DuplicationFilters)
            {
                try
                {
                    dupes = new List<Element>();

                    switch (flt.Category)
                    {
                        case FilterVM.Categories.Parameter:
                            // Example: four elements whose values are "A", "A", "B" and "" give
                            // dupes equal to the two "A" elements.
                            foreach (var duplicateGroup in elems.GroupBy(x => sharedRevit.GetParamValue(x, flt.Property, true, false, RevitDoc)).Where(x => !string.IsNullOrEmpty(x.Key) && x.Count() > 1))
                            {
                                dupes.AddRange(duplicateGroup);
                            }
                            break;

                        case FilterVM.Categories.API_ParameterSetting:
                            foreach (var duplicateGroup in elems.GroupBy(x => sharedRevit.GetApiParameterValue(x, flt.Property)).Where(x => !string.IsNullOrEmpty(x.Key) && x.Count() > 1))
                            {
                                dupes.AddRange(duplicateGroup);
                            }
                            break;
                    }

                    // Only "True" keeps the duplicates. Any other Value, not just "False", removes
                    // them.
                    if (flt.Value == "True")
                    {
                        elems = dupes;
                    }
                    else
                    {
                        elems = elems.Except(dupes).ToList();
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }




        /// <summary>
        /// Find a RevitDoc based on input parameters
        /// </summary>
        /// <param name="fs">File settings of the document to check</param>
        /// <returns>An valid revit document for checking or null if it was not able to open the revit file/create a new one</returns>
        private Document FindRevitDoc(FileCheckSetting fs, out bool CloseFile, out Exception exOpen)
        {
            // Both out values are set first, so they are defined on every return path.
            exOpen = null;
            CloseFile = false;
            foreach (Document d in sharedRevit.RevitApp.Application.Documents)
            {
                // An open document is matched by an exact, case-sensitive comparison of its full
                // path. A match is reused and will not be closed after the checks.
                if (d.PathName == fs.FilePath)
                {
                    CloseFile = false;
                    return d;
                }
            }

            try
            {
                // CloseFile is set before opening, so it stays true when the open throws. The
                // caller closes only when a document came back, so that case is harmless.
                CloseFile = true;
                return sharedRevit.RevitApp.Application.OpenDocumentFile(fs.FilePath);
            }
            catch (Exception ex)
            {
                exOpen = ex;
            }
            // Reached only after the open failed; exOpen then holds the exception for the error
            // report.
            return null;
        }

        /// <summary>
        /// Create Element Parameter String Filter to search Strings of Level
        /// </summary>
        /// <param name="levelName">Level Name</param>
        /// <param name="param">Built-in Parameter</param>
        /// <returns>Parameter Filter</returns>
        private ElementParameterFilter getLevelParamStringFilter(string levelName, BuiltInParameter param)
        {
            // Builds a rule that keeps elements whose given built-in parameter holds exactly this
            // string. The last argument of FilterStringRule is caseSensitive, so false makes the
            // comparison ignore case.
            var provider = new ParameterValueProvider(new ElementId(param));
            var evaluator = new FilterStringEquals();
            // Example: the level name "Level 1" is passed by the caller as "Level : Level 1", and
            // matching ignores case.
            var rule = new FilterStringRule(provider, evaluator, levelName, false);
            return new ElementParameterFilter(rule);
        }

        /// <summary>
        /// Create Element Parameter Id Filter to search ElementIds of Level
        /// </summary>
        /// <param name="id">Element Id</param>
        /// <param name="param">Built-in Parameter</param>
        /// <returns>Parameter Filter</returns>
        private ElementParameterFilter getLevelParamIdFilter(ElementId id, BuiltInParameter param)
        {
            // Builds a rule that keeps elements whose given built-in parameter holds exactly this
            // level's ElementId. GetRevitFilter uses it for five different parameters per level.
            var provider = new ParameterValueProvider(new ElementId(param));
            var evaluator = new FilterNumericEquals();
            var rule = new FilterElementIdRule(provider, evaluator, id);
            return new ElementParameterFilter(rule);
        }
    }
}
