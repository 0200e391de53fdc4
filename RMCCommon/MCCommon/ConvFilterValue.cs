/*
 * A WPF value converter that shows a filter's Value and reads edits back. For Length filters, the
 * stored decimal feet are shown in the units chosen by sharedData.UseMetric. Every other filter,
 * and any stored value that is not a number, passes through unchanged. ConvertBack picks the units
 * from the typed text and refuses input it cannot parse.
 */
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Shows a filter's stored value; a Length filter stores decimal feet and is shown (and entered) in the user's units.
    /// </summary>
    public class ConvFilterValue : IValueConverter
    {
        /// <summary>
        /// While this is null, both directions return the value untouched.
        /// </summary>
        public FilterVM myFilter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string inputStr = System.Convert.ToString(value);
            double decimalFeet;
            if (myFilter == null || myFilter.Validation != FilterVM.ValidationTypes.Length || !double.TryParse(inputStr, out decimalFeet))
            {
                return value;
            }
            return UnitConverter.GetFormattedValue(decimalFeet, sharedData.UseMetric ? UnitConverter.UnitTypes.Metric : UnitConverter.UnitTypes.Imperial);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string inputStr = value as string;
            if (myFilter == null || myFilter.Validation != FilterVM.ValidationTypes.Length || inputStr == null)
            {
                return value;
            }
            bool isMetric = sharedData.UseMetric;
            // A foot or inch mark switches a metric user to imperial parsing, and any letter m in
            // an imperial user's text switches to metric, so both 3'6" and 1.2m are read whichever
            // setting is on.
            if (sharedData.UseMetric)
            {
                if (inputStr.Contains("'")) { isMetric = false; }
                if (inputStr.Contains("\"")) { isMetric = false; }
            }
            else
            {
                if (inputStr.ToLower().Contains("m")) { isMetric = true; }
            }
            double decimalFeet;
            bool converted = isMetric ? UnitConverter.getDecimalFeetFromMetric(inputStr, out decimalFeet) : UnitConverter.getDecimalFeetFromImperial(inputStr, out decimalFeet);
            if (!converted)
            {
                // Binding.DoNothing leaves the source as it was, so unparsable text is never
                // written into the filter.
                return Binding.DoNothing;
            }
            return System.Convert.ChangeType(decimalFeet, targetType);
        }
    }
}
