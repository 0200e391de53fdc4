/*
 * Shows the results of one or more model checks held in a ReportDialogVM and lets the user copy,
 * export, close, open help, and expand or collapse them, through routed commands that work from
 * both keyboard gestures and buttons. The constructor registers the gestures, binds each command
 * to its handler, assigns the commands to the buttons, and finally stores the view model as both
 * DataContext and myVM, which every handler reads. Both HTML paths first build a tab strip with
 * GetHeaders, with the tab of the result being rendered marked, and then pass it to HTMLInterface
 * to produce a page. Export writes one page per result into a chosen folder, remembers that folder
 * in sharedData.HtmlExportLocation, and opens the page of the active result.
 */
namespace DORRENO.Revit.ModelChecker.MCCommon
{

    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Report window logic.
    /// </summary>
    public partial class Frm_Report : Window
    {
        #region Class Declarations


        /// <summary>
        /// This command object will be used as an public accessor to hook into routed commands.
        /// </summary>
        public RoutedCommand cmdClipboard = new RoutedCommand();
        /// <summary>
        /// Like cmdClipboard, each of these is an instance field, so every window gets its own
        /// commands; the constructor gives each one a gesture, a binding and a button.
        /// </summary>
        public RoutedCommand cmdHtml = new RoutedCommand();
        public RoutedCommand cmdCancel = new RoutedCommand();
        public RoutedCommand cmdHelp = new RoutedCommand();
        public RoutedCommand cmdExpand = new RoutedCommand();
        public RoutedCommand cmdCollapse = new RoutedCommand();


        /// <summary>
        /// Delegate to show an element
        /// </summary>
        /// <param name="ElemID"></param>
        public delegate void ShowEvent(int ElemID);
        /// <summary>
        /// Show Element Event
        /// </summary>
        public event ShowEvent ShowElement;


        //Report Width Property and accessors.
        public static readonly DependencyProperty ReportWidthProperty =
            DependencyProperty.Register("ReportWidth", typeof(double), typeof(Frm_Report),
            new PropertyMetadata(250.0)
            );

        /// <summary>
        /// Reads and writes ReportWidthProperty; until something sets it, the value is the metadata
        /// default of 250.0.
        /// </summary>
        public double ReportWidth
        {
            get { return (double)GetValue(ReportWidthProperty); }
            set { SetValue(ReportWidthProperty, value); }
        }

        //Report Total Width Property and accessors.
        public static readonly DependencyProperty totalWidthProperty =
            DependencyProperty.Register("TotalWidth", typeof(double), typeof(Frm_Report),
            new PropertyMetadata(75.0)
            );

        /// <summary>
        /// Backed by totalWidthProperty, which is registered under the name "TotalWidth"; the
        /// default is 75.0.
        /// </summary>
        public double TotalWidth
        {
            get { return (double)GetValue(totalWidthProperty); }
            set { SetValue(totalWidthProperty, value); }
        }

        //Report Result Width Property and accessors.
        public static readonly DependencyProperty ResultWidthProperty =
            DependencyProperty.Register("ResultWidth", typeof(double), typeof(Frm_Report),
            new PropertyMetadata(600.0)
            );

        /// <summary>
        /// Backed by ResultWidthProperty; the default is 600.0.
        /// </summary>
        public double ResultWidth
        {
            get { return (double)GetValue(ResultWidthProperty); }
            set { SetValue(ResultWidthProperty, value); }
        }

        /// <summary>
        /// The same object as DataContext; the handlers read ActiveResult and Results from here
        /// rather than casting DataContext.
        /// </summary>
        private ReportDialogVM myVM;

        #endregion


        #region Constructors
        /// <summary>
        /// Result is stored without any check, so a null value only fails later, when a command
        /// handler dereferences myVM.
        /// </summary>
        public Frm_Report(ReportDialogVM Result)
        {
            // Must run before the button wiring below, because the btn_ fields are created by
            // InitializeComponent.
            InitializeComponent();

            //setup keyboard shortcuts

            cmdClipboard.InputGestures.Add(
              new KeyGesture(Key.C, ModifierKeys.Control));
            cmdHtml.InputGestures.Add(
              new KeyGesture(Key.H, ModifierKeys.Control));
            cmdHelp.InputGestures.Add(
              new KeyGesture(Key.F1));
            cmdCancel.InputGestures.Add(
              new KeyGesture(Key.Escape));
            // OemPlus and OemMinus are the main-keyboard plus and minus keys, so Ctrl+Plus expands
            // and Ctrl+Minus collapses.
            cmdExpand.InputGestures.Add(
                new KeyGesture(Key.OemPlus, ModifierKeys.Control));
            cmdCollapse.InputGestures.Add(
                new KeyGesture(Key.OemMinus, ModifierKeys.Control));

            // Create and add command bindings that link commands to their handlers

            CommandBinding cbClipboard = new CommandBinding(
                cmdClipboard,
                new ExecutedRoutedEventHandler(exec_Clipboard),
                new CanExecuteRoutedEventHandler(avail_Always));
            // Every binding uses avail_Always, so none of the commands is ever disabled.
            CommandBinding cbHtml = new CommandBinding(
                cmdHtml,
                new ExecutedRoutedEventHandler(exec_Html),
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
                cmdExpand,
                new ExecutedRoutedEventHandler(exec_Expand),
                new CanExecuteRoutedEventHandler(avail_Always));
            CommandBinding cbCollapseAll = new CommandBinding(
                cmdCollapse,
                new ExecutedRoutedEventHandler(exec_Collapse),
                new CanExecuteRoutedEventHandler(avail_Always));


            // Binding on the window lets a gesture run its handler wherever focus is inside the
            // window, since routed commands bubble up to it.
            this.CommandBindings.Add(cbClipboard);
            this.CommandBindings.Add(cbHtml);
            this.CommandBindings.Add(cbCancel);
            this.CommandBindings.Add(cbHelp);
            this.CommandBindings.Add(cbExpandAll);
            this.CommandBindings.Add(cbCollapseAll);

            //hookup commands with buttons

            btn_Clipboard.Command = cmdClipboard;
            // A button click runs the same handler as the matching key gesture.
            btn_ExportHTML.Command = cmdHtml;
            btn_Cancel.Command = cmdCancel;
            btn_Help.Command = cmdHelp;
            btn_Expand.Command = cmdExpand;
            btn_Collapse.Command = cmdCollapse;



            //set binding source
            DataContext = Result;

            myVM = Result;
        }

        #endregion


        #region Ribbon Event Handlers

        /// <summary>
        /// Copy report to the clipboard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exec_Clipboard(object sender, ExecutedRoutedEventArgs e)
        {
            // The template read outcome is checked straight after construction; when it failed, a
            // warning shows the exception and nothing is copied.
            HTMLInterface ht = new HTMLInterface();

            if (ht.ReadErrorReport)
            {
                System.Windows.MessageBox.Show("Failed to read html templates, could not generate report html.\n\nError: " + ht.ReadExceptionReport.ToString(), "Templates Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The tabs cover every result and mark the active one; only the active result's page
            // is generated.
            string tabHTML = GetHeaders(myVM.ActiveResult, ht);
            string html = ht.GenerateReport(myVM.ActiveResult, tabHTML);
            string forClipboard = ht.ClipboardHTML(html);

            // The data object carries two formats: the wrapped markup as HTML, for targets that
            // paste rich content, and the raw markup as plain text, for all others.
            DataObject DO = new DataObject();
            DO.SetText(forClipboard, TextDataFormat.Html);
            DO.SetText(html);
            Clipboard.SetDataObject(DO);

        }

        /// <summary>
        /// Generate HTML report.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exec_Html(object sender, ExecutedRoutedEventArgs e)
        {
            // Reassigned for each result in the export loop below, so every page gets tabs that
            // mark its own result.
            string tabHTML = "";
           
            CheckResultVM activeResult = myVM.ActiveResult;
 
            HTMLInterface ht = new HTMLInterface();

            // The templates are checked before the folder dialog, so the user is not asked for a
            // folder when nothing can be generated.
            if (ht.ReadErrorReport)
            {
                System.Windows.MessageBox.Show("Failed to read html templates, could not generate report html.\n\nError: " + ht.ReadExceptionReport.ToString(), "Templates Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            //set folder browser dialog.
            System.Windows.Forms.FolderBrowserDialog Browser = new System.Windows.Forms.FolderBrowserDialog();
            Browser.Description = "Select Master Folder for HTML Files";
            Browser.ShowNewFolderButton = true;

            //attempt to set selected path to last export location or directory of model
            try
            {
                // The last export folder is preferred, then the folder of the active model; any
                // exception, such as an unusable RevitFile path, is swallowed and leaves the
                // dialog's default path.
                if (Directory.Exists(sharedData.HtmlExportLocation))
                {
                    //HTML settings directory exists, use hete
                    Browser.SelectedPath = sharedData.HtmlExportLocation;
                }
                else
                {
                    //HTML settings directory does not exist, set to directory of current model checked
                    Browser.SelectedPath = Path.GetDirectoryName(activeResult.RevitFile);
                }
            }
            catch { }

            // Cancelling the dialog leaves the files and the remembered location untouched.
            if (Browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                //get root selected path
                if (!Directory.Exists(Browser.SelectedPath))
                {
                    //create missing path
                    try
                    {
                        // A typed path may not exist yet; if it cannot be created, an error is
                        // shown and the export stops before the location is saved.
                        Directory.CreateDirectory(Browser.SelectedPath);
                    }
                    catch (Exception exp)
                    {
                        System.Windows.MessageBox.Show("Failed to create directory: " + exp.Message + "\n\n" + exp.StackTrace, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

          

                //save path
                sharedData.HtmlExportLocation = Browser.SelectedPath;

                string newFilePath;
                
                //build list
                List<string> existingPaths =  myVM.GetExistingPaths(Browser.SelectedPath);
                // A non-empty list makes the user confirm overwriting; only an explicit false
                // result from the dialog cancels the export.
                if (existingPaths.Count > 0)
                {
                    Dlg_Overwrite DO = new DORRENO.Revit.ModelChecker.MCCommon.Dlg_Overwrite();
                    foreach (string filepath in existingPaths)
                        DO.FileList.Add(filepath);

                    DO.Icon = myVM.MainIcon;
                    // For example, a window title of "Checker Report" becomes "Checker
                    // Overwrite?".
                    DO.Title = myVM.WindowTitle.Replace("Report", "Overwrite?");
 
                    if (DO.ShowDialog() == false)
                        return;

                }

                // Stays empty when no result matches the active file, and File.Exists("") is
                // false, so nothing is opened.
                string viewerSave = string.Empty;
                foreach (CheckResultVM check in myVM.Results)
                {
                    tabHTML = GetHeaders(check, ht);

                    // Each page is named DisplayName plus ".html"; two results with the same
                    // DisplayName write the same path, and the later one replaces the earlier.
                    newFilePath = System.IO.Path.Combine(Browser.SelectedPath, check.DisplayName + ".html");
                    ht.SaveFile(ht.GenerateReport(check, tabHTML), newFilePath);
                    
                    // The active result is matched by RevitFile, not by reference; when several
                    // results share a file, the last one saved is opened.
                    if (check.RevitFile == myVM.ActiveResult.RevitFile)
                        viewerSave = newFilePath;
                }

                //open initial
                if (File.Exists(viewerSave))
                    System.Diagnostics.Process.Start(viewerSave);


            }

        }

        /// <summary>
        /// Close the window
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
            // A value starting with "http:" or "https:" in any case, or a path to an existing
            // file, is opened by the shell's default handler; anything else only produces a
            // warning.
            if (sharedData.SetupInfo.HelpFile.ToLower().StartsWith("http:") || sharedData.SetupInfo.HelpFile.ToLower().StartsWith("https:") || File.Exists(sharedData.SetupInfo.HelpFile))
                Process.Start(sharedData.SetupInfo.HelpFile);
            else
                System.Windows.MessageBox.Show("Help file could not be found at the specified path: \n\n" + sharedData.SetupInfo.HelpFile + "\n\nHelp could not be opened.", "Help Missing", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        
        private void exec_Expand(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts only on the active result; the first argument is true here and false for
            // collapse, and the other arguments are the same in both calls.
            myVM.ActiveResult.SetGlobalExpansion(true, true, true, true);
        }

        private void exec_Collapse(object sender, ExecutedRoutedEventArgs e)
        {
            myVM.ActiveResult.SetGlobalExpansion(false, true, true, true);
        }

        /// <summary>
        /// Converts the loaded results into text based HTML tabs for use with the report templates.
        /// </summary>
        /// <param name="active"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        private string GetHeaders(CheckResultVM active, HTMLInterface ht)
        {
            // Tabs are concatenated in Results order. For example, with three results where the
            // second shares active's RevitFile, three tabs are produced and only the second is
            // flagged; results sharing one file would all be flagged.
            string tabHTML = string.Empty;

            foreach (CheckResultVM check in myVM.Results)
            {

                tabHTML += ht.GenerateTab(check, check.RevitFile == active.RevitFile);
            }


            return tabHTML;
        }

        /// <summary>
        /// Marking the event handled stops the CanExecute query from routing further, and all
        /// commands stay enabled.
        /// </summary>
        private void avail_Always(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }



        #endregion


        #region Event Handlers

        /// <summary>
        /// Show Element
        /// </summary>
        /// <param name="ElemID">element id</param>
        private void UC_Report_ShowElement(int ElemID)
        {
            // With no subscribers the event is null, so the element id is dropped instead of
            // throwing.
            if (ShowElement != null)
                ShowElement(ElemID);
        }

        #endregion




    }
}
