/*
 * Code-behind whose button completes the page; it requires the DataContext to be a PageTextEntry.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageText.xaml
	/// </summary>
	public partial class UC_PageText : UserControl {
		public UC_PageText() {
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			(this.DataContext as PageTextEntry).CompletePage();
		}
	}
}
