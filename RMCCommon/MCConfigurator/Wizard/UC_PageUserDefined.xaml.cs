/*
 * Checks and normalises the default value of a user-defined field against the validation type
 * checked on the bound PageUserDefined. Enter in the text box and the Continue button both run
 * ValidateDefaultValue, but only the button completes the page, and only when validation passes.
 * Yes/No values are rewritten as "True" or "False" and lengths as decimal feet text, written back
 * through DefaultValue, while integer and numeric values are only checked. A value that fails
 * shows a message box and leaves the page open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using ValidationTypes = DORRENO.Revit.ModelChecker.MCCommon.ViewModel.FilterVM.ValidationTypes;
using DORRENO.Revit.ModelChecker.MCCommon;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageUserDefined.xaml
	/// </summary>
	public partial class UC_PageUserDefined : UserControl {
		public UC_PageUserDefined() {
			InitializeComponent();
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e) {
			if(e.Key == Key.Return) { ValidateDefaultValue(); }
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			if (ValidateDefaultValue()) {
				(this.DataContext as PageUserDefined).CompletePage();
			}
		}

		/// <summary>
		/// Returns false only after a message box has been shown; true means DefaultValue is valid
		/// for the type and may have been rewritten.
		/// </summary>
		private bool ValidateDefaultValue() {
			PageUserDefined page = this.DataContext as PageUserDefined;
			// Assumes one type item is checked, as SetSourcePage arranges; the first checked item
			// decides the type.
			ValidationTypes type = (ValidationTypes)page.ParameterTypes.Where(x=> x.IsChecked).FirstOrDefault().Id;
			switch(type) {
				case ValidationTypes.Boolean:
					// Lowercased so "YES" or "True" match: "yes", "true" and "1" become "True",
					// "no", "false" and "0" become "False", and something like "y" is rejected.
					switch(page.DefaultValue.ToLower()) {
						case "yes":
						case "true":
						case "1":
							page.DefaultValue = "True";
							break;
						case "no":
						case "false":
						case "0":
							page.DefaultValue = "False";
							break;
						default:
							System.Windows.MessageBox.Show("The parameter is set as a Yes/No parameter but the default value could not be converted.  Please enter a valid value, you may use Yes/No, True/False, or 1/0 notation.",
								"Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
							return false;
					}
					break;

				case ValidationTypes.Integer:
					int numInt = -1;
					// Only checked, so "42" passes as typed and "3.5" fails.
					if (!int.TryParse(page.DefaultValue, out numInt)){
						System.Windows.MessageBox.Show("The parameter is set as an integer parameter but the default value could not be converted to an integer.  Please enter a valid value.",
							"Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return false;
					}
					break;

				case ValidationTypes.Length:
					string lengthValue = string.Empty;
					if (!ValidateLength(page.DefaultValue, out lengthValue)){
						System.Windows.MessageBox.Show("The parameter is set as a length parameter but the default value could not be converted to an valid length.  Please enter a valid value.",
						"Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return false;
					} else {
						// The typed text is replaced with the decimal-feet result, so the user's
						// units are not kept.
						page.DefaultValue = lengthValue;
					}					
					break;

				case ValidationTypes.Numeric:
					double numDouble = -1;
					// Parsed with the current culture; the text is kept as typed.
					if(!double.TryParse(page.DefaultValue, out numDouble)){
						System.Windows.MessageBox.Show("The parameter is set as a numeric parameter but the default value could not be converted to a number.  Please enter a valid value.",
							"Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
						return false;
					}
					break;

				// Text fields take any default, including an empty one.
				case ValidationTypes.None:
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// Picks the metric or imperial parser from the user's preference, switching when the text
		/// carries the other system's marks, and returns the parsed length as decimal feet text.
		/// </summary>
		bool ValidateLength(string value, out string convertedValue) {
			convertedValue = string.Empty;

			//Check to see if the user entered the value in a different unit type that the users preference
			string valueToConvert = value;
			bool useMetric = sharedData.UseMetric;
			if (sharedData.UseMetric) {
				// With a metric preference, a foot or inch mark such as in 5'6" sends the text to
				// the imperial parser.
				if (valueToConvert.Contains("'")) { useMetric = false; }
				if (valueToConvert.Contains("\"")) { useMetric = false; }
			} else {
				// With an imperial preference, any letter m in either case, as in "1500mm" or "2.5
				// M", sends the text to the metric parser.
				if (valueToConvert.ToLower().Contains("m")) {
					useMetric = true;
				}
			}

			if (useMetric) {
				double resultValue = 0;
				bool convertedFromDecFromMetric = UnitConverter.getDecimalFeetFromMetric(valueToConvert, out resultValue);
				if(convertedFromDecFromMetric) {
					// ToString uses the current culture, so the stored text follows the user's
					// decimal separator.
					convertedValue = resultValue.ToString();
				} else {
					return false;
				}
			} else{
				double resultValue = 0;
				bool convertedFromDecFromImperial = UnitConverter.getDecimalFeetFromImperial(valueToConvert, out resultValue);
				if(convertedFromDecFromImperial) {
					convertedValue = resultValue.ToString();
				} else {
					return false;
				}
			}
			return true;
		}
	}
}
