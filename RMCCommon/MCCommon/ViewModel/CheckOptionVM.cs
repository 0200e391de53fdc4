/*
 * Describes one selectable check type for a picker list. It derives a display title from the enum
 * member name, gives a fixed description text for each supported type, and holds a combo box width
 * that raises a change notification.
 */
namespace DORRENO.Revit.ModelChecker.MCCommon.ViewModel
{
    using System.Linq;

    public class CheckOptionVM : NotifyBase
    {
        private double _comboWidth;

        public CheckOptionVM(CheckVM.CheckTypes typ)
        {
            this.CheckType = typ;
        }

        public double ComboBoxWidth
        {
            get
            {
                return this._comboWidth;
            }

            set
            {
                // A notification is raised only when the width actually changes, so setting the
                // same value again does not trigger a refresh.
                if (this._comboWidth != value)
                {
                    this._comboWidth = value;
                    this.OnPropertyChanged("ComboBoxWidth");
                }
            }
        }

        public CheckVM.CheckTypes CheckType { get; set; }

        public string CheckTitle
        {
            get
            {
                // The title comes from the enum member's name through sharedData.ExpandByCapitals,
                // so renaming a member changes the text that is displayed.
                return sharedData.ExpandByCapitals(this.CheckType.ToString());
            }
        }

        public string CheckDescription
        {
            get
            {
                // Each listed case returns at once; a check type with no case here falls through
                // to the generic message below.
                switch (this.CheckType)
                {
                    case CheckVM.CheckTypes.AreaSpaceSchemes:
                        return "Reports the number of Area Schemes in a Revit model.";
                    case CheckVM.CheckTypes.Custom:
                        return "Create a custom set of filters to check.";
                    case CheckVM.CheckTypes.DesignOptions:
                        return "Lists all Design Options in a Revit model.";
                    case CheckVM.CheckTypes.FileSize:
                        return "Reports the file size of a Revit model in MB (megabytes).";
                    case CheckVM.CheckTypes.LineStyles:
                        return "Lists all Line Styles in a Revit model.";
                    case CheckVM.CheckTypes.ObjectStyles:
                        return "Lists all non built-in categories and sub-categories in a Revit model.";
                    case CheckVM.CheckTypes.ProjectInformation:
                        return "Lists all parameters and values attached to Project Information for a project except those associated with Revit Extensions (starting with 'Extensions').";
                    case CheckVM.CheckTypes.RasterImages:
                        return "Lists all raster images in a Revit model.";
                    case CheckVM.CheckTypes.UnusedElements:
                        return "Reports the number of elements that can be purged from a Revit model.";
                    case CheckVM.CheckTypes.ViewsNotOnSheets:
                        return "Reports the number of views (not including views that can be placed on more than one sheet, like Schedules and Legends) that are not placed on a sheet.";
                    case CheckVM.CheckTypes.ViewsWithHiddenElements:
                        return "Lists all views in a Revit model that have permanently hidden elements and the total number of hidden elements.";
                    case CheckVM.CheckTypes.VolumeComputations:
                        return "Reports if a Revit model is set to report areas and volumes or areas only.";
                    case CheckVM.CheckTypes.WarningCount:
                        return "Reports and lists all warnings in a Revit model.";
                    case CheckVM.CheckTypes.WorksetPlacement:
                        return "Lists items in a Revit model that are on the 'Shared Levels and Grids' workset that are not levels or grids.  Note that the 'Shared Levels and Grids' workset must have both 'level' and 'grid' (case insensitive) in the name in order to be recognized.";
                    case CheckVM.CheckTypes.Worksets:
                        return "Lists all user worksets for a Revit model or reports '*Not Workshared*' if worksharing is not enabled.";
                }

                // Reached only for enum values that have no case in the switch above.
                return "Unsupported check type, please contact program creators for support.";
            }
        }
    }
}
