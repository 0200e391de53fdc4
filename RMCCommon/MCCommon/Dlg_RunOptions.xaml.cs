/*
 * Builds a WPF dialog where the user assembles a list of Revit project files for a batch run,
 * toggles link checking on each file, and then confirms or cancels. Either constructor fills
 * MyOptions, and then sharedInitialization makes it the DataContext and wires routed commands to
 * the buttons, each with an execute handler and an availability check. The handlers edit
 * MyOptions.FileList and skip paths that are already listed. Run closes with DialogResult true
 * only when the list has files. Other closes pass through Window_Closing, which asks before it
 * discards a non-empty list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using Microsoft.Win32;


namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Interaction logic for Dlg_RunOptions.xaml
    /// </summary>
    public partial class Dlg_RunOptions : Window
    {
        #region Properties

        /// <summary>
        /// Set in both constructors before sharedInitialization runs. Every command handler reads
        /// or changes its FileList.
        /// </summary>
        public BatchVM MyOptions { get; set; }

        #endregion

        #region Constructors

        public Dlg_RunOptions(BatchVM vm)
        {
            InitializeComponent();

            // A null argument is replaced with a fresh BatchVM, so the handlers never dereference
            // a null MyOptions.
            if (vm is null)
            {
                MyOptions = new BatchVM(null, null);
            }
            else
            {
                MyOptions = vm;
            }

            sharedInitialization();
        }
        
        /// <summary>
        /// Creates a fresh BatchVM and copies only the title, icon and image from the
        /// configuration. cfg must not be null, because ConfigName is read directly.
        /// </summary>
        public Dlg_RunOptions(ConfigurationVM cfg)
        {
            InitializeComponent();

            MyOptions = new BatchVM(null, null);
            MyOptions.DialogTitle = cfg.ConfigName + " | Processing Options";
            MyOptions.MainIcon = cfg.MainIcon;
            MyOptions.MainImage = cfg.MainImage;

            sharedInitialization();
        }

        #endregion

        #region Commands

        /// <summary>
        /// cmdAdd and cmdHelp are instance fields because sharedInitialization adds key gestures to
        /// them. If they were static, each new dialog would add another copy of the gesture to the
        /// shared command.
        /// </summary>
        public static RoutedCommand cmdAddCurrent = new RoutedCommand();
        public RoutedCommand cmdAdd = new RoutedCommand();
        public static RoutedCommand cmdClear = new RoutedCommand();
        public static RoutedCommand cmdAllLinks = new RoutedCommand();
        public static RoutedCommand cmdNoLinks = new RoutedCommand();
        public static RoutedCommand cmdRun = new RoutedCommand();
        public static RoutedCommand cmdCancel = new RoutedCommand();
        public RoutedCommand cmdHelp = new RoutedCommand();

        #endregion

        #region Private Methods

        private void sharedInitialization()
        {
            // The XAML bindings resolve against MyOptions through this DataContext.
            DataContext = MyOptions;

            // Ctrl+A runs Add Files, and F1 opens help.
            cmdAdd.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            cmdHelp.InputGestures.Add(new KeyGesture(Key.F1));
            
            // Clear, both link toggles and Run are enabled only while files are listed. Add
            // Current is enabled only while the current path is absent.
            CommandBinding cbAddCurrent = new CommandBinding(cmdAddCurrent, exec_AddCurrent, avail_AddCurrent);
            CommandBinding cbAdd = new CommandBinding(cmdAdd, exec_Add, avail_Always);
            CommandBinding cbClear = new CommandBinding(cmdClear, exec_Clear, avail_HasFiles);
            CommandBinding cbAllLinks = new CommandBinding(cmdAllLinks, exec_AllLinks, avail_HasFiles);
            CommandBinding cbNoLinks = new CommandBinding(cmdNoLinks, exec_NoLinks, avail_HasFiles);
            CommandBinding cbRun = new CommandBinding(cmdRun, exec_Run, avail_HasFiles);
            CommandBinding cbCancel = new CommandBinding(cmdCancel, exec_Cancel, avail_Always);
            CommandBinding cbHelp = new CommandBinding(cmdHelp, exec_Help, avail_Always);

            CommandBindings.Add(cbAddCurrent);
            CommandBindings.Add(cbAdd);
            CommandBindings.Add(cbClear);
            CommandBindings.Add(cbAllLinks);
            CommandBindings.Add(cbNoLinks);
            CommandBindings.Add(cbRun);
            CommandBindings.Add(cbCancel);
            CommandBindings.Add(cbHelp);

            // Once a button has a Command, its enabled state follows the matching CanExecute
            // handler.
            btn_AddCurrent.Command = cmdAddCurrent;
            btn_AddFiles.Command = cmdAdd;
            btn_Clear.Command = cmdClear;
            btn_AllLinks.Command = cmdAllLinks;
            btn_NoLinks.Command = cmdNoLinks;
            btn_Run.Command = cmdRun;
            btn_Cancel.Command = cmdCancel;
            btn_Help.Command = cmdHelp;
        }

        #endregion

        #region Command Methods

        private void exec_AddCurrent(object sender, ExecutedRoutedEventArgs e)
        {
            // A path counts as a duplicate only on an exact, case-sensitive string match of
            // FilePath.
            if (MyOptions.FileList.Where(x => x.FilePath == MyOptions.CurrentFilePath).FirstOrDefault() is null)
            {
                MyOptions.FileList.Add(new ViewModel.FileCheckSetting() { FilePath = MyOptions.CurrentFilePath });
            }
        }

        private void exec_Add(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.AddExtension = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.DefaultExt = ".rvt";
            openFileDialog.DereferenceLinks = true;
            openFileDialog.Filter = "Revit Project Files (*.rvt)|*.rvt";
            openFileDialog.Multiselect = true;
            openFileDialog.Title = "Select Revit Files";

            // ShowDialog returns a nullable bool, and its Value is true only when the user
            // confirmed a selection.
            if (openFileDialog.ShowDialog().Value)
            {
                foreach (string path in openFileDialog.FileNames)
                {
                        // Paths that are already listed are skipped, so picking the same file in
                        // two separate calls leaves one entry.
                        if (MyOptions.FileList.Where(x => x.FilePath == path).FirstOrDefault() is null)
                        {
                        MyOptions.FileList.Add(new ViewModel.FileCheckSetting() { FilePath = path });
                    }
                }
            }
        }

        private void exec_Clear(object sender, ExecutedRoutedEventArgs e)
        {
            // Answering No leaves the list unchanged.
            if (System.Windows.MessageBox.Show("This will remove all files currently listed, proceed?", "Clear Files?", MessageBoxButton.YesNo, MessageBoxImage.Warning)
                == MessageBoxResult.Yes)
            {
                MyOptions.FileList.Clear();
            }

        }

        private void exec_AllLinks(object sender, ExecutedRoutedEventArgs e)
        {
            // Sets CheckLinks on every listed file. An empty list does nothing.
            foreach (ViewModel.FileCheckSetting file in MyOptions.FileList)
            {
                file.CheckLinks = true;
            }
        }

        private void exec_NoLinks(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (ViewModel.FileCheckSetting file in MyOptions.FileList)
            {
                file.CheckLinks = false;
            }
        }

        private void exec_Run(object sender, ExecutedRoutedEventArgs e)
        {
            // Repeats the avail_HasFiles condition, so an empty list shows a warning and keeps the
            // dialog open.
            if (MyOptions.FileList.Count < 1)
            {
                System.Windows.MessageBox.Show("You must select at least 1 file to process, use the 'Add Files' or 'Add Current File' button to select Revit files to be processed!"
                                                , "No Files", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // DialogResult is set to true before closing, so Window_Closing skips the discard
            // confirmation.
            DialogResult = true;
            Close();
        }

        private void exec_Cancel(object sender, ExecutedRoutedEventArgs e)
        {
            // On a window shown with ShowDialog, setting DialogResult closes it. That raises
            // Closing, where CheckClosing can still cancel the close.
            DialogResult = false;
        }
        private void exec_Help(object sender, ExecutedRoutedEventArgs e)
        {
            // Help opens when HelpFile starts with http: or https: in any letter case, or when it
            // names an existing file. Process.Start passes it to the shell.
            if (sharedData.SetupInfo.HelpFile.ToLower().StartsWith("http:") || sharedData.SetupInfo.HelpFile.ToLower().StartsWith("https:") || File.Exists(sharedData.SetupInfo.HelpFile))
            {
                Process.Start(sharedData.SetupInfo.HelpFile);
                return;
            }

            // Shows the configured path so the user can see where help was expected.
            System.Windows.MessageBox.Show("Help file could not be found at the specified path: \n\n" + sharedData.SetupInfo.HelpFile
                + "\n\nHelp could not be opened.",
                "Help Missing", MessageBoxButton.OK, MessageBoxImage.Warning);

        }

        /// <summary>
        /// Setting Handled stops the CanExecute query from routing any further.
        /// </summary>
        private void avail_Always(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void avail_AddCurrent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the same exact-match test as exec_AddCurrent, so the button disables as soon as
            // the current file is listed.
            e.CanExecute = MyOptions.FileList.Where(x => x.FilePath == MyOptions.CurrentFilePath)
                                                .FirstOrDefault() == null;
            e.Handled = true;
        }

        private void avail_HasFiles(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = MyOptions.FileList.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Returns true when closing may go ahead, which is when the list is empty or the user
        /// answers Yes. A No answer returns false.
        /// </summary>
        public bool CheckClosing()
        {
            if (MyOptions.FileList.Count > 0)
            {
                if (System.Windows.MessageBox.Show("Canceling will remove your selected batch files, do you want to proceed?", "Cancel?",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        // EVENTS
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing from the title bar leaves DialogResult null, and that case is treated as a
            // cancel.
            if (DialogResult == null)
                DialogResult = false;

            // Only the cancel path asks for confirmation. Setting e.Cancel keeps the window open
            // with the list intact.
            if (DialogResult == false)
            {
                if (!CheckClosing())
                {
                    e.Cancel = true;
                }
            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Handles a per-row remove button. The row's DataContext is the FileCheckSetting to
            // remove, and a button with any other DataContext is ignored.
            Button Btn = sender as Button;

            if (!(Btn is null))
            {
                if (Btn.DataContext is ViewModel.FileCheckSetting)
                {
                    ViewModel.FileCheckSetting file = (ViewModel.FileCheckSetting)Btn.DataContext;
                    MyOptions.FileList.Remove(file);
                }
            }
        }
        #endregion
    }
}
