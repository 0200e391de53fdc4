/*
 * Code-behind whose button completes the page; it requires the DataContext to be a PageListSelect.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageList.xaml
	/// </summary>
	public partial class UC_PageList : UserControl {
		public UC_PageList() {
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			(this.DataContext as PageListSelect).CompletePage();
		}
	}
}
