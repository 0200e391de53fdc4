using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageLevel.xaml
	/// </summary>
	public partial class UC_PageLevel : UserControl {
		private RoutedCommand cmdContinue = new RoutedCommand();
		
		public UC_PageLevel() {
			InitializeComponent();
			CommandBinding cmdBinding = new CommandBinding(cmdContinue, exec_Continue, avail_Continue);
			this.CommandBindings.Add(cmdBinding);
			btn_Continue.Command = cmdContinue;
		}

		private void exec_Continue(object sender, ExecutedRoutedEventArgs e) {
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
				tb.CaretIndex = tb.Text.Length;
			}
		}
	}
}
