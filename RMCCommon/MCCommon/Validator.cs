/*
 * WPF validation rules for filter input. Validator picks a check from the FilterVM's Validation
 * type: integer, number, yes/no text, or a length handed to UnitConverter.ValidateDim.
 * ValidatorNumeric only requires parseable numeric text, and it skips even that when its UnitClass
 * is None. Neither rule keeps the parsed value; the bound control only gets a pass or a message.
 */
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    public class Validator : ValidationRule
    {
        public FilterVM myFilter { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // myFilter must be set before validation runs; without it, every value fails with this
            // message.
            if (myFilter == null) { return new ValidationResult(false, "Error getting filter for validation, please contact program creators."); }
            // Non-string values become null, which the Integer and Numeric parses reject.
            string inputStr = value as string;
            switch (myFilter.Validation)
            {
                case FilterVM.ValidationTypes.Integer:
                    int temp;
                    if (Int32.TryParse(inputStr, out temp)) { return new ValidationResult(true, null); }
                    else { return new ValidationResult(false, "Entered text could not be converted to an integer value."); }
                case FilterVM.ValidationTypes.Length:
                    // The metric setting is only a starting guess. With it on, a foot or inch mark
                    // switches to imperial parsing; with it off, any "m" switches to metric. So
                    // "300mm" is checked as metric either way.
                    bool isMetric = Properties.Settings.Default.UseMetric;
                    if (Properties.Settings.Default.UseMetric)
                    {
                        if (inputStr.Contains("'")) { isMetric = false; }
                        if (inputStr.Contains("\"")) { isMetric = false; }
                    }
                    else
                    {
                        if (inputStr.ToLower().Contains("m")) { isMetric = true; }
                    }
                    if (isMetric)
                    {
                        if (UnitConverter.ValidateDim(inputStr, UnitConverter.UnitTypes.Metric)) { return new ValidationResult(true, null); }
                        else { return new ValidationResult(false, "Entered text could not be converted to a valid dimension."); }                        
                    }
                    else
                    {
                        if (UnitConverter.ValidateDim(inputStr, UnitConverter.UnitTypes.Imperial)) { return new ValidationResult(true, null); }
                        else { return new ValidationResult(false, "Entered text could not be converted to a valid dimension."); }
                    }
                case FilterVM.ValidationTypes.Boolean:
                    // Accepts six words case-insensitively: "Yes", "FALSE" and "1" pass, while "y"
                    // does not.
                    if (new[] { "yes", "no", "true", "false", "1", "0" }.Contains(inputStr.ToLower())) { return new ValidationResult(true, null); }
                    else { return new ValidationResult(false, "Entered text could not be converted to a Yes/No value, you may use Yes/No, True/False, or 1/0 notation."); }
                case FilterVM.ValidationTypes.None:
                    return new ValidationResult(true, null);
                case FilterVM.ValidationTypes.Numeric:
                    double number;
                    if (double.TryParse(inputStr, out number)) { return new ValidationResult(true, null); }
                    else { return new ValidationResult(false, "Entered text could not be converted to a number."); }
                default:
                    return new ValidationResult(false, "Unknown validation error, please contact program creator");
            }
        }
    }

    public class ValidatorNumeric : ValidationRule
    {
        public UnitConverter.UnitClasses UnitClass { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A None unit class turns the check off, so any value, including non-numeric text,
            // passes.
            if (UnitClass == UnitConverter.UnitClasses.None) { return new ValidationResult(true, null); }
            
            double temp = 0;

            // double.TryParse uses the current culture, so the accepted decimal separator follows
            // the user's regional settings.
            if (double.TryParse(value.ToString(), out temp))
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, "Please enter a valid numeric value.");
            }
        }
    }
}
