using System;
using System.Collections.Generic;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Autodesk.Revit.DB;
using System.IO;

namespace DORRENO.Revit.ModelChecker.MCForms.Overall
{
    /// <summary>
    /// Checks on the whole file. Each method adds one result to mySection. On failure it flags the
    /// section instead of throwing.
    /// </summary>
    public class General
    {
        public static void FileSize(CheckVM ck, Document RevDoc, SectionVM mySection)
        {
            try
            {
                //Create a blank reporting result for the check.
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //Create a blank file result for the file.
                decimal totalSize = 0;
                FileResultVM fi = new FileResultVM(RevDoc.PathName, FileResultVM.FileTypeEnum.Primary, false);

                // A file missing from disk, such as an unsaved document, shows as Not Found and
                // leaves the total at 0 MB.
                if (File.Exists(RevDoc.PathName))
                {
                    FileInfo fileInfo = new FileInfo(RevDoc.PathName);
                    // Converts bytes to megabytes: 5,242,880 / 1,048,576 = 5. The decimal cast
                    // keeps the fraction, where integer division would drop it.
                    decimal d = (decimal)fileInfo.Length / (1024 * 1024);
                    totalSize += d;
                    // Math.Round on a decimal rounds a midpoint to even, so 2.345 shows as 2.34.
                    fi.DisplayOverride = Math.Round(d, 2) + " MB";
                }
                else
                {
                    fi.DisplayOverride = "*Not Found*";
                }
                //Add the file result to the reporting result
                ret.AddResult(fi);

                ret.TotalDisplay = Math.Round(totalSize, 2) + " MB";


                //Add the completed reporting result to the section
                mySection.AddResult(ret);
            }
            catch (Exception ex)
            {
                // No result is added for a failed check. Only the flag and the message with its
                // stack trace reach the section.
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check file sizes: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }

        public static void Purge(CheckVM ck, Document RevDoc, SectionVM mySection)
        {
            try
            {
                //Create a blank reporting result for the check.
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //Collect all purgable elements using a utility method made for exactly this
                //purpose. Then add them to the report. First, create a blank file result for
                //the current file.
                List<Element> purgableEls = ObjectRetrieval.GetPurgableElements(RevDoc);
                FileResultVM f = new FileResultVM(RevDoc.PathName, FileResultVM.FileTypeEnum.Primary, false);

                //Add each purgable element to the file result
                foreach (Element pe in purgableEls)
                {
                    // One row per purgeable element, each counted once and keyed by its element
                    // id.
                    ElementReportVM er = new ElementReportVM(sharedRevit.GetElementDisplayName(pe, RevDoc), pe.Id.IntegerValue, 1, false);
                    f.AddListItem(er);
                }

                //Add the file result to the reporting result
                ret.AddResult(f);

                //Test the list for items or not
                ret.GetTotalCount();

                //Add the completed reporting result to the section
                mySection.AddResult(ret);
            }
            catch (Exception ex)
            {
                mySection.HasError = true;
                mySection.ErrorMessage = "Failed to check purgable elements: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }

        public static void Warnings(CheckVM ck, Document revDoc, SectionVM mySection)
        {
            try
            {
                //Create a reporting result for the check
                ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

                //First, get the built-in performance adviser
                PerformanceAdviser pa = PerformanceAdviser.GetPerformanceAdviser();

                //Execute the manufacturer's rules on the current doc and get
                //a list of failure messages.
                IList<FailureMessage> fails = pa.ExecuteAllRules(revDoc);

                //Create a result and add items as necessary
                FileResultVM fi = new FileResultVM(revDoc.PathName, FileResultVM.FileTypeEnum.Primary, true);

                //Add all failure messages to the report as list items
                foreach (FailureMessage fm in fails)
                {
                    // A failure message is not tied to a single element here, so every row carries
                    // the invalid element id's integer value.
                    ElementReportVM erv = new ElementReportVM(fm.GetDescriptionText(), ElementId.InvalidElementId.IntegerValue, 1, false);
                    fi.AddListItem(erv);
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
                mySection.ErrorMessage = "Failed to check warnings: " + ex.Message + "\n\n" + ex.StackTrace;
            }
        }
    }
}
