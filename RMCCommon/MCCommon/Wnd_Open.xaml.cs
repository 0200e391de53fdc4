/*
 * Runs a modal dialog for choosing a model checker configuration: either a new XML file picked
 * through a file browser, or a default one selected in the bound OpenVM. Three routed commands are
 * bound on the window and attached to the Browse, OK and Cancel buttons. Browsing writes the
 * chosen path into the view model, and WPF recomputes whether OK is available from that view
 * model. OK checks the file again before closing. The caller reads the choice from the DataContext
 * after the dialog returns with DialogResult set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for Wnd_Open.xaml
    /// </summary>
    public partial class Wnd_Open : Window
    {
        public RoutedCommand cmdBrowse = new RoutedCommand();
        public RoutedCommand cmdOK = new RoutedCommand();
        public RoutedCommand cmdCancel = new RoutedCommand();

        public Wnd_Open()
        {
            InitializeComponent();

            this.DataContext = new OpenVM();
            // Each binding pairs a handler with an availability check, and only OK's availability
            // depends on the entered data.
            CommandBinding cbBrowse = new CommandBinding(cmdBrowse, new ExecutedRoutedEventHandler(exec_Browse), new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbOK = new CommandBinding(cmdOK, new ExecutedRoutedEventHandler(exec_OK), new CanExecuteRoutedEventHandler(avail_ValidData));
            CommandBinding cbCancel = new CommandBinding(cmdCancel, new ExecutedRoutedEventHandler(exec_Cancel), new CanExecuteRoutedEventHandler(avail_Always));
            this.CommandBindings.Add(cbBrowse);
            this.CommandBindings.Add(cbOK);
            this.CommandBindings.Add(cbCancel);

            btn_Browse.Command = cmdBrowse;
            Btn_Cancel.Command = cmdCancel;
            Btn_OK.Command = cmdOK;
        }

        public void exec_Browse(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.DefaultExt = ".xml";
            dlg.Filter = "Model Checker XML (*.xml)|*.xml";
            dlg.Multiselect = false;
            dlg.Title = "Locate Configuration File";
            // ShowDialog returns a nullable bool, and null counts as cancelled, so the path is
            // left unchanged.
            if (dlg.ShowDialog() ?? false)
            {
                OpenVM dc = this.DataContext as OpenVM;
                if (dc != null)
                {
                    dc.NewPath = dlg.FileName;
                }
            }
        }
        public void exec_OK(object sender, ExecutedRoutedEventArgs e)
        {
            OpenVM dc = this.DataContext as OpenVM;
            if (dc != null && dc.OpenNew)
            {
                // Only a new file is checked here. ToLower makes the extension test
                // case-insensitive, so a path ending in .XML passes while one ending in .xml.bak
                // yields .bak and fails.
                if (!File.Exists(dc.NewPath) || Path.GetExtension(dc.NewPath).ToLower() != ".xml")
                {
                    MessageBox.Show("The file you have selected does not exist or is not a valid file (*.xml)." +
                        "  Please select a valid model checker file to open.", "Invalid File",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            // A default configuration gets no file check, and setting DialogResult makes
            // ShowDialog return true to the caller.
            DialogResult = true;
            Close();
        }
        public void exec_Cancel(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        public void avail_Always(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }
        public void avail_ValidData(object sender, CanExecuteRoutedEventArgs e)
        {
            OpenVM dc = this.DataContext as OpenVM;
            if (dc != null)
            {
                // A new file with any non-empty path enables OK, and its existence is checked only
                // when OK runs. Otherwise a default configuration needs a local or a sample
                // selection. If DataContext is not an OpenVM, CanExecute keeps its default of
                // false.
                if (dc.OpenNew && !string.IsNullOrEmpty(dc.NewPath))
                {
                    e.CanExecute = true;
                    return;
                }
                if (dc.UseDefaultConfig)
                {
                    if (!string.IsNullOrEmpty(dc.SelectedLocal) || !string.IsNullOrEmpty(dc.SelectedSample))
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
                e.CanExecute = false;
            }
        }
    }
}
