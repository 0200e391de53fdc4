/*
 * Two workset checks that each build one ReportingResultVM for the primary document and add it to
 * a SectionVM. Worksets lists the document's worksets by name. WorksetPlacement finds a workset
 * whose name holds both "level" and "grid" and reports elements on it that are not levels or
 * grids. A non-workshared document gets an empty result marked "*Not Workshared*", and any
 * exception becomes an error message on the section instead of being thrown.
 */
using Autodesk.Revit.DB;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCForms;
using System;
using System.Linq;

namespace DORRENO.Revit.ModelChecker.MCForms.Overall
{
    public class Workshare
    {
        public static void Worksets(CheckVM ck, Document Doc, SectionVM mySection)
        {
            try
            {
                var retrivedResults = new ReportingResultVM(ck.Name, ck.Description);
                var newFile = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

                if (Doc.IsWorkshared)
                {
                    foreach (Workset w in ObjectRetrieval.GetWorksets(Doc))
                    {
                        // Each workset becomes one list item keyed by its workset id, with a count
                        // of 1.
                        ElementReportVM newElem = new ElementReportVM(w.Name, w.Id.IntegerValue, 1, false);
                        newFile.AddListItem(newElem);
                    }
                }
                else
                {
                    newFile.DisplayOverride = "*Not Workshared*";
                }

                // Sorting and totalling happen after all items are added, so the total covers
                // every listed item.
                newFile.SortResultsByName();
                retrivedResults.AddResult(newFile);
                retrivedResults.GetTotalCount();

                mySection.AddResult(retrivedResults);
            }
            catch (Exception e)
            {
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check worksets: " + e.Message + "\n\n" + e.StackTrace;
            }
        }

        public static void WorksetPlacement(CheckVM ck, Document Doc, SectionVM mySection)
        {
            try
            {
                var retrivedResults = new ReportingResultVM(ck.Name, ck.Description);
                var newFile = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

                if (Doc.IsWorkshared)
                {
                    // Matching ignores case and needs both words. "Shared Levels and Grids"
                    // matches, but "Levels" alone does not. The first match wins.
                    Workset mainWorkset = ObjectRetrieval.GetWorksets(Doc).Where(x => x.Name.ToLower().Contains("level") && x.Name.ToLower().Contains("grid")).FirstOrDefault();

                    if (mainWorkset != null)
                    {
                        // Keeps elements that have a category and a valid created phase, and drops
                        // the levels and grids that belong on this workset.
                        var main = ObjectRetrieval.GetAllByWorkset(mainWorkset, Doc).Where(x => x.Category != null && x.CreatedPhaseId.IntegerValue != ElementId.InvalidElementId.IntegerValue && !sharedRevit.CompareCategory(x.Category, BuiltInCategory.OST_Levels) && !sharedRevit.CompareCategory(x.Category, BuiltInCategory.OST_Grids)).ToList();

                        foreach (Element e in main)
                        {
                            // Elements whose category name holds "analytical", in any case, are
                            // also left out of the report.
                            if (!e.Category.Name.ToLower().Contains("analytical"))
                            {

                                ElementReportVM newElem = new ElementReportVM(sharedRevit.GetElementDisplayName(e, Doc), e.Id.IntegerValue, 1, true);
                                newFile.AddListItem(newElem);
                            }
                        }
                    }
                    else
                    {
                        // The section is flagged, but the empty file result is still added below.
                        mySection.HasError = true;
                        mySection.ErrorMessage = "The level and grid workset could not be determined, name this workset with the words 'level' and 'grid' in the name to properly check for misplaced elements.";
                    }
                }
                else
                {
                    newFile.DisplayOverride = "*Not Workshared*";
                }

                newFile.SortResultsByName();
                retrivedResults.AddResult(newFile);
                retrivedResults.GetTotalCount();

                mySection.AddResult(retrivedResults);
            }
            catch (Exception e)
            {
                // This handler uses the same message text as Worksets.
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check worksets: " + e.Message + "\n\n" + e.StackTrace;
            }
        }
    }
}
