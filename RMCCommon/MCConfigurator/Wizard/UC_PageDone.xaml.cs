/*
 * Code-behind for the final page: its button completes the PageDone set as DataContext and does
 * nothing for any other DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageDone.xaml
	/// </summary>
	public partial class UC_PageDone : UserControl {
		public UC_PageDone() {
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			PageDone page = DataContext as PageDone;
			if(page != null) { page.CompletePage(); }
		}
	}
}
