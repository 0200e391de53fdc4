/*
 * Code-behind where each option button carries an Option as its own DataContext; a click stores
 * that Option as the page's SelectedOption, then completes the PageQuestions page.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard {
	/// <summary>
	/// Interaction logic for UC_PageQuestions.xaml
	/// </summary>
	public partial class UC_PageQuestions : UserControl {
		public UC_PageQuestions() {
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e) {
			Button btn = sender as Button;
			PageQuestions page = this.DataContext as PageQuestions;
			if(btn != null && btn.DataContext is Option && page != null) {
				// Set before CompletePage so the page can see the choice when it completes.
				page.SelectedOption = btn.DataContext as Option;
				page.CompletePage();
			}
		}
	}
}
