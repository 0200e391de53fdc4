/*
 * Shows a ConfigurationVM summary and offers saving it as an HTML file, copying it, closing, help,
 * and expanding or collapsing the whole configuration, through the same pattern of gestures,
 * bindings and buttons used by the report window. The configuration is kept only as DataContext
 * and cast back in each handler. The save dialog's suggested folder and name come from the
 * remembered export folder or the configuration's own file, skipping any path inside the template
 * folder. After a save, the file is opened and its folder is remembered unless it lies in the
 * template folder.
 */
namespace DORRENO.Revit.ModelChecker.MCCommon
{

    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Diagnostics;

    /// <summary>
    /// Summary window logic.
    /// </summary>
    public partial class Frm_Summary : Window
    {
        #region Class Declarations
 
        /// <summary>
        /// Instance commands, each given a gesture, a binding and a button in the constructor.
        /// </summary>
        public RoutedCommand cmdHtml = new RoutedCommand();
        public RoutedCommand cmdClipboard = new RoutedCommand();
        public RoutedCommand cmdCancel = new RoutedCommand();
        public RoutedCommand cmdHelp = new RoutedCommand();
        public RoutedCommand cmdExpandAll = new RoutedCommand();
        public RoutedCommand cmdCollapseAll = new RoutedCommand();
    

        #endregion


        #region Constructors
        /// <summary>
        /// Config becomes the DataContext; every handler casts DataContext back to ConfigurationVM,
        /// so replacing it with another type makes them throw.
        /// </summary>
        public Frm_Summary(ConfigurationVM Config)
        {
            // Runs first so that the btn_ fields exist for the command assignments below.
            InitializeComponent();

            DataContext = Config;

            //setup keyboard shortcuts
            cmdHtml.InputGestures.Add(
              new KeyGesture(Key.H, ModifierKeys.Control));
            cmdClipboard.InputGestures.Add(
              new KeyGesture(Key.C, ModifierKeys.Control));
            cmdHelp.InputGestures.Add(
              new KeyGesture(Key.F1));
            cmdCancel.InputGestures.Add(
              new KeyGesture(Key.Escape));
            cmdExpandAll.InputGestures.Add(
                new KeyGesture(Key.OemPlus, ModifierKeys.Control));
            cmdCollapseAll.InputGestures.Add(
                new KeyGesture(Key.OemMinus, ModifierKeys.Control));

            // Create and add command bindings that link commands to their handlers

            CommandBinding cbHtml = new CommandBinding(
                cmdHtml,
                new ExecutedRoutedEventHandler(exec_Html),
                new CanExecuteRoutedEventHandler(avail_Always));
            // Every binding uses avail_Always, so no command is ever disabled.
            CommandBinding cbClipboard = new CommandBinding(
                cmdClipboard,
                new ExecutedRoutedEventHandler(exec_Clipboard),
                new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbCancel = new CommandBinding(
                cmdCancel,
                new ExecutedRoutedEventHandler(exec_Cancel),
                new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbHelp = new CommandBinding(
                cmdHelp,
                new ExecutedRoutedEventHandler(exec_Help),
                new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbExpandAll = new CommandBinding(
                cmdExpandAll,
                new ExecutedRoutedEventHandler(exec_Expand),
                new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbCollapseAll = new CommandBinding(
                cmdCollapseAll,
                new ExecutedRoutedEventHandler(exec_Collapse),
                new CanExecuteRoutedEventHandler(avail_Always));


            // Added on the window so that the gestures work wherever focus is inside it.
            this.CommandBindings.Add(cbHtml);
            this.CommandBindings.Add(cbClipboard);
            this.CommandBindings.Add(cbCancel);
            this.CommandBindings.Add(cbHelp);
            this.CommandBindings.Add(cbExpandAll);
            this.CommandBindings.Add(cbCollapseAll);

            //hookup commands with buttons

            btn_ExportHTML.Command = cmdHtml;
            // Clicks run the same handlers as the matching gestures.
            btn_Clipboard.Command = cmdClipboard;
            btn_Cancel.Command = cmdCancel;
            btn_Help.Command = cmdHelp;
            btn_ExpandAll.Command = cmdExpandAll;
            btn_Collapse.Command = cmdCollapseAll;

        }


        #endregion

        #region Ribbon Event Handlers

        /// <summary>
        /// Open Save As to export the summary to an html file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exec_Html(object sender, ExecutedRoutedEventArgs e)
        {
            // The configuration is read back from DataContext; there is no separate field.
            ConfigurationVM Vm = (ConfigurationVM)DataContext;



            HTMLInterface ht = new HTMLInterface();


            // Summary templates have their own error flag, separate from the report flags.
            if (ht.ReadErrorSummary)
            {
                System.Windows.MessageBox.Show("Failed to read html templates, could not generate summary html.\n\nError: " + ht.ReadExceptionSummary.ToString(), "Templates Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The dialog appends ".html" when it is missing and asks before replacing an existing
            // file.
            Microsoft.Win32.SaveFileDialog SFD = new Microsoft.Win32.SaveFileDialog();
            SFD.AddExtension = true;
            SFD.CheckPathExists = true;
            SFD.DefaultExt = ".html";
            SFD.Filter = "HTML Files (*.html)|*.html";
            SFD.OverwritePrompt = true;
            SFD.Title = "Save HTML File";


            // For a FilePath of Project.x, this branch suggests "ProjectSummary", while the branch
            // below suggests "Project Summary"; this branch keeps the name empty when the file is
            // missing.
            if (Directory.Exists(sharedData.HtmlExportLocation) && !sharedData.IsPathInTemplateFolder(sharedData.HtmlExportLocation))
            {
                if (File.Exists(Vm.FilePath))
                    SFD.FileName = Path.GetFileNameWithoutExtension(Vm.FilePath) + "Summary";
               
                SFD.InitialDirectory = sharedData.HtmlExportLocation;
            }
            else if (File.Exists(Vm.FilePath) && !sharedData.IsPathInTemplateFolder(Vm.FilePath))
            {
                // Used only when the remembered folder is unusable and the configuration file
                // exists outside the template folder.
                SFD.FileName = Path.GetFileNameWithoutExtension(Vm.FilePath) + " Summary";
                SFD.InitialDirectory = Path.GetDirectoryName(Vm.FilePath);
            }

            //attempt to set filename and path to imported model, in some cases filepath will not be valid as Revit source is MEM.


            if ((bool)SFD.ShowDialog())
            {
                // The summary is generated only after the user confirms, then saved and opened if
                // the file is found.
                ht.SaveFile(ht.GenerateSummary(Vm), SFD.FileName);

                //open summary after completion
                if (File.Exists(SFD.FileName))
                    Process.Start(SFD.FileName);

                // Skipping template-folder paths keeps later exports from defaulting into the
                // templates.
                if (!sharedData.IsPathInTemplateFolder(SFD.FileName))
                    sharedData.HtmlExportLocation = Path.GetDirectoryName(SFD.FileName);
     


            }


        }

        private void exec_Clipboard(object sender, ExecutedRoutedEventArgs e)
        {
            HTMLInterface ht = new HTMLInterface();

            if (ht.ReadErrorSummary)
            {
                System.Windows.MessageBox.Show("Failed to read html templates, could not generate summary html.\n\nError: " + ht.ReadExceptionSummary.ToString(), "Templates Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Unlike the export, the clipboard copy needs no dialog or remembered folder.
            string html = ht.GenerateSummary((ConfigurationVM)DataContext);
            string forClipboard = ht.ClipboardHTML(html);

            // Both HTML and plain-text formats are set, so the copy can be pasted into rich and
            // plain targets.
            DataObject DO = new DataObject();
            DO.SetText(forClipboard, TextDataFormat.Html);
            DO.SetText(html);
            Clipboard.SetDataObject(DO);
        }

        /// <summary>
        /// Close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exec_Cancel(object sender, ExecutedRoutedEventArgs e)
        {
            //close without saving.
            Close();
        }

        /// <summary>
        /// Fire help with the specified link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exec_Help(object sender, ExecutedRoutedEventArgs e)
        {
            // Opened when the value begins with "http:" or "https:" in any case, or names an
            // existing file; otherwise a warning names the path.
            if (sharedData.SetupInfo.HelpFile.ToLower().StartsWith("http:") || sharedData.SetupInfo.HelpFile.ToLower().StartsWith("https:") || File.Exists(sharedData.SetupInfo.HelpFile))
                Process.Start(sharedData.SetupInfo.HelpFile);
            else
                System.Windows.MessageBox.Show("Help file could not be found at the specified path: \n\n" + sharedData.SetupInfo.HelpFile + "\n\nHelp could not be opened.", "Help Missing", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        
        private void exec_Expand(object sender, ExecutedRoutedEventArgs e)
        {
            ConfigurationVM Vm = (ConfigurationVM)DataContext;
            // Acts on the whole configuration; the third argument is false here, where the report
            // window passes true.
            Vm.SetGlobalExpansion(true, true, false, true);
        }

        private void exec_Collapse(object sender, ExecutedRoutedEventArgs e)
        {
            ConfigurationVM Vm = (ConfigurationVM)DataContext;
            // Same arguments as expand except the first, which is false to collapse.
            Vm.SetGlobalExpansion(false, true, false, true);
        }


        private void avail_Always(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            // Handled stops the CanExecute query from routing further.
            e.Handled = true;
        }

  

        #endregion




    }
}
