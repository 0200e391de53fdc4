/*
 * Code-behind for the level page, where Continue runs through a RoutedCommand whose CanExecute
 * checks the bound PageLevel and the elevation box's validation state. The elevation TextBox is
 * bound in code to LevelHeight, through a converter and a validation rule that share one
 * Length-typed FilterVM. Both Continue and Enter push the box's text into the source before
 * acting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageLevel.xaml
	/// </summary>
	public partial class UC_PageLevel : UserControl {
		/// <summary>
		/// A per-instance command, registered only in this control's CommandBindings, so only this
		/// control handles it.
		/// </summary>
		private RoutedCommand cmdContinue = new RoutedCommand();
		
		public UC_PageLevel() {
			InitializeComponent();
			CommandBinding cmdBinding = new CommandBinding(cmdContinue, exec_Continue, avail_Continue);
			this.CommandBindings.Add(cmdBinding);
			btn_Continue.Command = cmdContinue;

			// the elevation is entered and shown in the user's units, as a Length filter's value is; LevelHeight keeps decimal feet
			FilterVM lengthFilter = new FilterVM(null) { Validation = FilterVM.ValidationTypes.Length };
			Binding b = new Binding("LevelHeight") { Converter = new ConvFilterValue { myFilter = lengthFilter } };
			// RawProposedValue makes the rule check the typed text before the converter turns it
			// into LevelHeight.
			b.ValidationRules.Add(new Validator { myFilter = lengthFilter, ValidationStep = ValidationStep.RawProposedValue });
			tb_Elevation.SetBinding(TextBox.TextProperty, b);
		}

		private void exec_Continue(object sender, ExecutedRoutedEventArgs e) {
			// The binding keeps TextBox's default LostFocus trigger, so the latest text is pushed
			// and validated here before the error state is read.
			tb_Elevation.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			if(!Validation.GetHasError(tb_Elevation)) {
				(this.DataContext as PageLevel).CompletePage();
			}
		}

		private void avail_Continue(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = (this.DataContext is PageLevel) && (this.DataContext as PageLevel).CanContinue && !Validation.GetHasError(tb_Elevation);
			e.Handled = true;
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e) {
			if(e.Key == Key.Return) {
				TextBox tb = sender as TextBox;
				tb.GetBindingExpression(TextBox.TextProperty).UpdateSource();
				// Moves the caret to the end because the update may leave the box showing
				// reformatted text.
				tb.CaretIndex = tb.Text.Length;
			}
		}
	}
}
