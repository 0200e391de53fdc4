/*
 * Code-behind for the parameter page. It adds a ValidatorNumeric to the value box's XAML binding
 * and keeps that validator's UnitClass in step with the bound PageParameter. On each DataContext
 * change that is a PageParameter it subscribes to the page's PropertyChanged, and a UnitClass
 * change copies the class into the validator and pushes the text again so it is revalidated.
 * Continue checks the entered value against the chosen condition and unit settings before
 * completing.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using Conditions = DORRENO.Revit.ModelChecker.MCCommon.ViewModel.FilterVM.Conditions;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageParameter.xaml
	/// </summary>
	public partial class UC_PageParameter : UserControl {
		/// <summary>
		/// One validator instance lives for the whole control, so setting its UnitClass changes how
		/// every later update is checked.
		/// </summary>
		ValidatorNumeric _validator = new ValidatorNumeric();
		public UC_PageParameter() {
			InitializeComponent();
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(UC_PageParameter_DataContextChanged);
			// Assumes the XAML already binds tb_Value.Text; the rule is added to that binding
			// rather than replacing it.
			tb_Value.GetBindingExpression(TextBox.TextProperty).ParentBinding.ValidationRules.Add(_validator);
		}

		void UC_PageParameter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			if(this.DataContext is PageParameter) {
				(this.DataContext as PageParameter).PropertyChanged += new PropertyChangedEventHandler(UC_PageParameter_PropertyChanged);
			}
		}

		void UC_PageParameter_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "UnitClass") {
				_validator.UnitClass = (sender as PageParameter).UnitClass;
				// Pushing the unchanged text again makes the validator re-check it under the new
				// unit class.
				tb_Value.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			PageParameter vm = this.DataContext as PageParameter;
			Conditions conditionSelected = (Conditions)vm.SelectedItem.Id;
			double numericValue = -1;
			// Parsed once with the current culture and used by both checks below: "12.5" counts as
			// numeric, "abc" does not.
			bool isNumeric = double.TryParse(vm.ParameterValue, out numericValue);
			// The condition check runs first, so a value that fails both checks shows only the
			// condition message.
			if(FilterVM.ConditionRequiresNumeric(conditionSelected)) {
				if(!isNumeric) {
					MessageBox.Show("You have selected the condition '" + sharedData.GetConditionDisplayLong(conditionSelected, false) + "' which requires a numeric value.  The value you have entered could not be converted to a number.", "Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
			}

			// Units that are enabled with a class other than None also need a number, even when
			// the condition does not.
			if (vm.EnableUnits && vm.UnitClass != UnitConverter.UnitClasses.None) {
				if (!isNumeric) {
					MessageBox.Show("You have selected a unit type that requires a numeric value.  The value you have entered could not be converted to a number.", "Invalid Value", MessageBoxButton.OK, MessageBoxImage.Exclamation);
					return;
				}
			}
			vm.CompletePage();
		}
	}
}
