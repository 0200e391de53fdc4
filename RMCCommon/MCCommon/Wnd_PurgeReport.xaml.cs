/*
 * Code-behind for a report window whose only logic closes the window when its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for Wnd_PurgeReport.xaml
    /// </summary>
    public partial class Wnd_PurgeReport : Window
    {
        public Wnd_PurgeReport()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
