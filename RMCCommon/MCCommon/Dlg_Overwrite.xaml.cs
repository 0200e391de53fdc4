namespace DORRENO.Revit.ModelChecker.MCCommon
{

    using System.Collections.ObjectModel;
    using System.Windows;

    /// <summary>
    /// Lists the files an export would overwrite: OK (DialogResult true) goes on, Cancel (false) stops.
    /// </summary>
    public partial class Dlg_Overwrite : Window
    {
        ObservableCollection<string> _fileList = new ObservableCollection<string>();

        public Dlg_Overwrite()
        {
            InitializeComponent();
            // The window is its own DataContext so the XAML can bind to FileList.
            DataContext = this;
        }

        /// <summary>
        /// Paths of the files that would be overwritten.
        /// </summary>
        public ObservableCollection<string> FileList { get { return _fileList; } }

        /// <summary>
        /// Only OK sets DialogResult. Closing any other way makes ShowDialog return false.
        /// </summary>
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
