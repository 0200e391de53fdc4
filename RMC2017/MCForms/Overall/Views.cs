using System;
using System.Collections.Generic;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Autodesk.Revit.DB;

namespace DORRENO.Revit.ModelChecker.MCForms.Overall
{
    public class Views
    {
        public static void ViewsNotOnSheets(CheckVM ck, Document Doc, SectionVM mySection)
        {
            try
            {
                //Create a blank reporting result for the check.
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //Get the views not on sheets and templates
                IEnumerable<View> views = ObjectRetrieval.GetAllViews(Doc, true).Where(x => !x.IsTemplate).Where(x => !(x is ViewSchedule));
                // A view placed on a sheet reports that sheet's number here. A null string means
                // it is on no sheet.
                List<View> viewsNotOnSheets = views.Where(x => x.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).AsString() == null).ToList();

                //Create a result and add items as necessary
                FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, false);
                foreach (View vv in viewsNotOnSheets)
                {
                    fi.AddListItem(new ElementReportVM(sharedRevit.GetViewName(vv), vv.Id.IntegerValue, 1, false));
                }

                //Add the file result to the reporting result
                ret.AddResult(fi);

                //Test the list for items or not
                ret.GetTotalCount();

                //Add the completed reporting result to the section
                mySection.AddResult(ret);
            }
            catch (Exception ex)
            {
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check views not on sheets: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }

        public static void ViewsHiddenElements(CheckVM ck, Document Doc, SectionVM mySection)
        {
            try
            {
                //Create a blank reporting result for the check.
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //Collect all non-template views except schedules, and all placed instances.
                List<View> views = ObjectRetrieval.GetAllViews(Doc, true).Where(x => !x.IsTemplate).Where(x => !(x is ViewSchedule)).ToList();
                List<Element> Els = ObjectRetrieval.GetAllPlacedInstances(Doc, ObjectRetrieval.CurveOption.Any, true, true, true, false);

                //Create a result and add items as necessary
                FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);
                foreach (View v in views)
                {
                    // Every placed instance is tested against every view, so cost grows as views ×
                    // elements. For example, 200 views and 50,000 elements make 10,000,000
                    // IsHidden calls.
                    int count = Els.Where(x => x.IsHidden(v)).Count();
                    // Views hiding nothing are left out, so an empty list means no view hides any
                    // placed instance.
                    if (count > 0)
                    {
                        fi.AddListItem(new ElementReportVM(sharedRevit.GetViewName(v), v.Id.IntegerValue, count, false));
                    }
                }
                // Rows carry a per-view count rather than 1, so the count column is shown and the
                // list is ordered by it.
                fi.ShowCountColumn = true;
                fi.SortResultsByCount();

                //Add the file result to the reporting result
                ret.AddResult(fi);

                //Test the list for items or not
                ret.GetTotalCount();

                //Add the completed reporting result to the section
                mySection.AddResult(ret);
            }
            catch (Exception ex)
            {
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check views hidden elements: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }
    }
}
