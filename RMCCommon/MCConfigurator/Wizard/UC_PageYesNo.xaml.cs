/*
 * Code-behind for a wizard page where each option is a button: a click stores the button's
 * ListItemVM as the PageYesNoFilter view model's selection, then tells the view model to complete
 * the page.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DORRENO.Revit.ModelChecker.MCConfigurator.Wizard
{
    /// <summary>
    /// Interaction logic for UC_PageYesNo.xaml
    /// </summary>
    public partial class UC_PageYesNo : System.Windows.Controls.UserControl
    {
        public UC_PageYesNo()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            // Both casts use as, so an unexpected sender or view model gives null and the click is
            // simply ignored.
            PageYesNoFilter vm = DataContext as PageYesNoFilter;

            // record the selected option and advance
            if (b != null && vm != null && b.DataContext is ListItemVM)
            {
                vm.SelectedItem = b.DataContext as ListItemVM;
                vm.CompletePage();
            }
        }
    }
}
