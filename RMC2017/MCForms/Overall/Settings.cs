using System;
using System.Collections.Generic;
using System.Linq;
using DORRENO.Revit.ModelChecker.MCCommon;
using Autodesk.Revit.DB;

namespace DORRENO.Revit.ModelChecker.MCForms.Overall
{
    /// <summary>
    /// Checks on document settings. None of these methods catch exceptions, so any failure reaches
    /// the caller and does not flag the section.
    /// </summary>
    public class Settings
    {
        public static void ProjectInformation(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

            //Report the project information parameters if the object exists.
            if (Doc.ProjectInformation == null)
            {
                // A placeholder row with id -1 and count 0 makes the report show the missing
                // object rather than an empty list.
                ElementReportVM er = new ElementReportVM("*Project Information Not Found*", -1, 0, false);
                er.Value = "*No Parameters*";
                fi.AddListItem(er);
            }
            else
            {
                foreach (Parameter p in Doc.ProjectInformation.Parameters)
                {
                    bool add = true;
                    // A parameter with no storage type holds no value to show.
                    if (p.StorageType == StorageType.None)
                    {
                        add = false;
                    }
                    // Both conditions must hold. A non-shared parameter with this prefix is still
                    // listed.
                    if (p.IsShared && p.Definition.Name.StartsWith("Extensions."))  //shared parameter from an add-in
                    {
                        add = false;
                    }
                    if (add)
                    {
                        ElementReportVM er = new ElementReportVM(p.Definition.Name, p.Id.IntegerValue, 1, false);
                        er.Value = sharedRevit.GetParamValue(p, true, true, Doc);
                        fi.AddListItem(er);
                    }
                }
            }
            // This is set after both branches, so the placeholder's Value text also appears.
            fi.ShowValues = true;

            //Give the items a best attempt at sorting
            fi.SortResultsByName();

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.GetTotalCount();

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }

        public static void DesignOptions(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Collect all design options
            List<DesignOption> dops = ObjectRetrieval.GetByClass(typeof(DesignOption), Doc).OrderBy(x => x.Name).Cast<DesignOption>().ToList(); ;
            
            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

            //Add each typeid and typename to the report
            foreach (DesignOption option in dops)
            {
                ElementReportVM er = new ElementReportVM(option.Name, option.Id.IntegerValue, 1, false);
                fi.AddListItem(er);
            }
            fi.SortResultsByName();

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.GetTotalCount();

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }

        public static void ObjectStyles(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Collect all categories
            List<Category> cats = new List<Category>();

            CategoryNameMap cms = Doc.Settings.Categories;

            //Judge the categories for inclusion
            foreach (Category c in cms)
            {
                // Built-in categories have negative ids, so this keeps only categories created in
                // the document.
                if (c.Id.IntegerValue > 0) {
                    cats.Add(c);
                }
                // This built-in category is the one exception kept, and only when it has
                // subcategories to list.
                if (c.Name == "Imports in Families" && c.SubCategories.Size > 0)
                {
                    cats.Add(c);
                }
            }

            //Sort the categories
            cats = cats.OrderBy(x => x.Name).ToList();

            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

            //Add each category and its subcategories to the report
            foreach (Category c in cats)
            {
                ElementReportVM sv = new ElementReportVM(c.Name, c.Id.IntegerValue, 1, false);
                fi.AddListItem(sv);
                foreach (Category sc in c.SubCategories)
                {
                    // Two leading spaces indent each subcategory under its parent row.
                    ElementReportVM svsc = new ElementReportVM("  " + sc.Name, sc.Id.IntegerValue, 1, false);
                    fi.AddListItem(svsc);
                }
            }

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.GetTotalCount();

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }

        public static void LineStyles(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Collect all line styles
            List<GraphicsStyle> styles = ObjectRetrieval.GetByClass(typeof(GraphicsStyle), Doc).Cast<GraphicsStyle>().Where(x => GetTopCateogory(x) == BuiltInCategory.OST_Lines).Where(x => !ExcludeLineStyle(x.Name)).OrderBy(x => x.Name).Distinct().ToList(); ;

            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, true);

            //Add each style name once to the report
            List<string> scanned = new List<string>();
            // Separate elements can share a name, so only the first style with each name becomes a
            // row.
            foreach (GraphicsStyle g in styles)
            {
                if (!scanned.Contains(g.Name)) {
                    ElementReportVM er = new ElementReportVM(g.Name, g.Id.IntegerValue, 1, false);
                    fi.AddListItem(er);
                    scanned.Add(g.Name);
                }
            }
            fi.SortResultsByName();

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.GetTotalCount();

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }

        /// <summary>
        /// Walks the Parent links up to the root category and converts its id to a BuiltInCategory.
        /// Enum.Parse accepts any integer string, so a root id outside the enum gives an unnamed
        /// value that simply won't equal OST_Lines.
        /// </summary>
        private static BuiltInCategory GetTopCateogory(GraphicsStyle gs)
        {
            Category c = gs.GraphicsStyleCategory;
            while (true)
            {
                if (c.Parent == null)
                {
                    return (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), c.Id.IntegerValue.ToString());
                }
                else
                {
                    c = c.Parent;
                }
            }
        }

        /// <summary>
        /// Excludes the two railing path styles and any name ending in "&gt;" without a leading
        /// "&lt;". So "&lt;Overhead&gt;" is kept and "Beam&gt;" is excluded.
        /// </summary>
        private static bool ExcludeLineStyle(string styleName)
        {
            //The style name needs to be excluded
            if (new List<string> { "Railing Rail Path Extension Lines", "Railing Rail Path Lines" }.Contains(styleName))
            {
                return true;
            }

            if (styleName.EndsWith(">"))
            {
                if (styleName.StartsWith("<"))
                {
                    return false;
                }
                return true;

            }
            return false;
        }

        public static void AreaComputation(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, false);

            //Evaluate the area/volume computation state and provide the result
            AreaVolumeSettings rs = AreaVolumeSettings.GetAreaVolumeSettings(Doc);
            // No list is produced here. The same text is used as the check's total in place of a
            // count.
            if (rs.ComputeVolumes)
            {
                fi.DisplayOverride = "Areas and Volumes";
            }
            else
            {
                fi.DisplayOverride = "Areas Only";
            }

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.TotalDisplay = fi.DisplayOverride;

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }

        /// <summary>
        /// Rows stay in collector order, unlike the other settings lists, which are sorted by name.
        /// </summary>
        public static void AreaSchemes(CheckVM ck, Document Doc, SectionVM mySection)
        {
            //Create a blank reporting result for the check.
            ReportingResultVM ret = new ReportingResultVM(ck.Name, ck.Description);

            //Collect all area schemes
            List<Element> schemes = ObjectRetrieval.GetByClass(typeof(AreaScheme), Doc);

            //Create a result and add items as necessary
            FileResultVM fi = new FileResultVM(Doc.PathName, FileResultVM.FileTypeEnum.Primary, false);

            //Add each area scheme to the report
            foreach (Element scheme in schemes)
            {
                ElementReportVM er = new ElementReportVM(scheme.Name, scheme.Id.IntegerValue, 1, false);
                fi.AddListItem(er);
            }

            //Add the file result to the reporting result
            ret.AddResult(fi);

            //Show counts
            ret.GetTotalCount();

            //Add the completed reporting result to the section
            mySection.AddResult(ret);
        }
    }
}
