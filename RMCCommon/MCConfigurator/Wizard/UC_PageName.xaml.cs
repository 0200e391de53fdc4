/*
 * Code-behind whose button completes the page; it requires the DataContext to be a PageName.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageName.xaml
	/// </summary>
	public partial class UC_PageName : UserControl {
		public UC_PageName() {
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			(this.DataContext as PageName).CompletePage();
		}
	}
}
