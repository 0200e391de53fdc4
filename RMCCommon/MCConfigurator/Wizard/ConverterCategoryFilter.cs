using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// A converter to display ListItemVM objects that will are linked to category
    /// filters.
    /// </summary>
    public class ConverterCategoryFilter : IValueConverter
    {
        /// <summary>
        /// Converts the value into a display string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a CategoryFilters value, including null, is shown as
            // "<Error!>".
            if (value is PageListSelect.CategoryFilters)
                return GetDisplayValue((PageListSelect.CategoryFilters)value);
            else
                return "<Error!>";
        }
        /// <summary>
        /// Converts the display value into the category value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty binding value maps back to All.
            if (value == null) return PageListSelect.CategoryFilters.All;
            // Matches the text against each filter's display string using an exact, case-sensitive
            // comparison. It must stay in step with GetDisplayValue.
            PageListSelect.CategoryFilters? rtn = Enum.GetValues(typeof(PageListSelect.CategoryFilters)).Cast<PageListSelect.CategoryFilters>()
                .Where(x => GetDisplayValue(x) == value.ToString()).FirstOrDefault();
            return (rtn != null) ? rtn.Value : PageListSelect.CategoryFilters.All;
        }
        /// <summary>
        /// Gets the display value for an category filter value.
        /// </summary>
        /// <param name="flt"></param>
        /// <returns></returns>
        public static string GetDisplayValue(PageListSelect.CategoryFilters flt)
        {
            // All is shown as "<All>" rather than its enum name. ConvertBack relies on this exact
            // text to map it back.
            if (flt == PageListSelect.CategoryFilters.All) return "<All>";
            return flt.ToString();
        }
    }
}
