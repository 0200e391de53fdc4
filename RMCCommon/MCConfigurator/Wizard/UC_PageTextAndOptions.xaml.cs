/*
 * Code-behind where each option button's own DataContext is an Option; a click records it as
 * SelectedOption on the PageTextAndOptions page before completing, and it ignores clicks from
 * anything else.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageTextAndOptions.xaml
	/// </summary>
	public partial class UC_PageTextAndOptions : UserControl {
		public UC_PageTextAndOptions() {
			InitializeComponent();
		}
		
		private void Button_Click(object sender, RoutedEventArgs e) {
			Button btn = sender as Button;
			PageTextAndOptions page = this.DataContext as PageTextAndOptions;
			if(btn != null && btn.DataContext is Option && page != null) {
				page.SelectedOption = btn.DataContext as Option;
				page.CompletePage();
			}
		}
	}
}
