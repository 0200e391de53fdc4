using System;
using System.Collections.Generic;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Autodesk.Revit.DB;

namespace DORRENO.Revit.ModelChecker.MCForms.Overall
{
    public class Links
    {
        /// <summary>
        /// Lists every raster image instance in the document as one row each. If anything throws,
        /// the partial result is dropped and the section shows the error instead.
        /// </summary>
        public static void RasterImages(CheckVM ck, Document Doc, SectionVM mySection)
        {
            try
            {
                //Create a blank reporting result for the check.
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //Invoke a utility method that will return a list of matching elements
                //Use a built in category to identify the Raster Images
                List<Element> rasters = ObjectRetrieval.GetAllByCategory(BuiltInCategory.OST_RasterImages, ObjectRetrieval.ObjectHeirarchy.InstanceOnly, Doc, false, true, ObjectRetrieval.ViewOption.Any);

                //Create a result and add items as necessary
                FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

                //Add an element item for each raster image to the raster result
                foreach (Element el in rasters)
                {
                    // Each image counts as one, so the total equals the number of raster images
                    // found.
                    ElementReportVM er = new ElementReportVM(sharedRevit.GetElementDisplayName(el, Doc), el.Id.IntegerValue, 1, true);
                    fi.AddListItem(er);
                }

                //Add the file result to the reporting result
                ret.AddResult(fi);

                //Show counts
                ret.GetTotalCount();

                //Add the completed reporting result to the section
                mySection.AddResult(ret);
            }
            catch (Exception ex)
            {
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check raster images: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }
    }
}
