/*
 * Drives a WPF window for opening, editing and saving a model checker configuration held in a
 * ConfigurationVM. That object is both the field Config and the window's DataContext. Buttons and
 * keyboard shortcuts are routed commands set up in CommonInitialization; each pairs an exec_
 * handler with an avail_ test that disables it when no configuration has been read or the path is
 * not local. Opening another file, Save As, Cancel and closing the window first go through
 * checkDirty, which validates the bound text boxes and may offer to save. Saving goes through
 * Save, which falls back to SaveAs when the file is unsaved, in the template folder or on the web.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DORRENO.Revit.ModelChecker.MCCommon;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
  /// <summary>
  /// Interaction logic for Frm_Configure.xaml
  /// </summary>
  public partial class Frm_Configure : Window
  {
    /// <summary>
    /// The current configuration, or null when none was loaded. It is kept equal to DataContext so
    /// the bindings and the handlers see the same object.
    /// </summary>
    ConfigurationVM Config = null;
    /// <summary>
    /// Set by exec_Cancel once the user has confirmed leaving, so Window_Closing returns straight
    /// away instead of prompting a second time.
    /// </summary>
    bool closeConfirmed = false;
    #region Routed Commands
    /// <summary>
    /// Commands declared without static belong to each window, and CommonInitialization attaches
    /// key gestures to them. The static ones are shared by every instance of the window and get no
    /// gestures here.
    /// </summary>
    public RoutedCommand cmdOpen = new RoutedCommand();
    public RoutedCommand cmdSave = new RoutedCommand();
    public static RoutedCommand cmdSaveAs = new RoutedCommand();
    public static RoutedCommand cmdFinish = new RoutedCommand();
    public static RoutedCommand cmdGenSettings = new RoutedCommand();
    public static RoutedCommand cmdSummary = new RoutedCommand();
    public RoutedCommand cmdCancel = new RoutedCommand();
    public RoutedCommand cmdHelp = new RoutedCommand();
    public RoutedCommand cmdExpandAll = new RoutedCommand();
    public RoutedCommand cmdCollapseAll = new RoutedCommand();
    #endregion
    #region properties
    /// <summary>
    /// Returns an empty string rather than null when no configuration is loaded.
    /// </summary>
    public string filePath
    {
      get
      {
        if (Config != null)
        {
          return Config.FilePath;
        }
        return string.Empty;
      }
    }
    public string RevitFile { get; set; }
    /// <summary>
    /// The Revit file's folder, which SaveAs uses as the dialog's starting folder. It is empty when
    /// RevitFile is unset or does not exist, and SaveAs then leaves the dialog's folder unchanged.
    /// </summary>
    public string DefaultPath
    {
      get
      {
        if (!File.Exists(RevitFile))
        {
          return string.Empty;
        }
        return System.IO.Path.GetDirectoryName(RevitFile);
      }
    } 
    /// <summary>
    /// Builds a suggested save name from the Revit file; for example, RevitFile "Tower.rvt" gives
    /// "Tower MC Configuration.xml". It falls back to the plain name when the file does not exist.
    /// </summary>
    public string DefaultFileName
    {
      get
      {
        if (!File.Exists(RevitFile))
        {
          return "MC Configuration.xml";
        }
        string basename = System.IO.Path.GetFileNameWithoutExtension(RevitFile);
        return basename + " MC Configuration.xml";
      }
    }
    #endregion
    #region constructor
    /// <summary>
    /// Wraps an existing configuration. DialogMode is switched on only when the configuration was
    /// read; an unread one still becomes Config, so the commands tested by avail_HasFile stay
    /// disabled.
    /// </summary>
    public Frm_Configure(ConfigurationVM cfg)
    {
      this.InitializeComponent();
      this.Config = cfg;
      if (this.Config.HasRead)
      {
        this.Config.DialogMode = true;
      }
      this.DataContext = this.Config;
      this.CommonInitialization();
    }
    /// <summary>
    /// Loads a configuration from a path. An empty path or a failed read leaves Config null, so the
    /// window opens blank and the user must use Open.
    /// </summary>
    public Frm_Configure(string initialPath)
    {
      this.InitializeComponent();
      if (string.IsNullOrEmpty(initialPath))
      {
        this.Config = null;
      }
      else
      {
        this.Config = new ConfigurationVM(initialPath);
        if (this.Config.HasRead)
        {
          this.Config.DialogMode = true;
        }
        else
        {
          MessageBox.Show("Configuration at path '" + initialPath + "' could not be read, no configuration was loaded.", "Load Failed",
            MessageBoxButton.OK, MessageBoxImage.Error);
          this.Config = null;
        }
      }
      this.DataContext = this.Config;
      this.CommonInitialization();
    }
    private void CommonInitialization()
    {
      if (this.Config != null)
      {
        this.Icon = this.Config.MainIcon;
      }
      // The separator converter is a XAML resource, so it is handed the detail scroll viewer here,
      // after InitializeComponent has created both.
      ConvSeparatorWidth sepConv = (ConvSeparatorWidth)this.FindResource("ConvSeparators");
      sepConv.sv = this.SV_ConfigDetail;
      // Adds the shortcuts Ctrl+O, Ctrl+S, F1, Esc, Ctrl+plus and Ctrl+minus; only the
      // per-instance commands get gestures.
      cmdOpen.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
      cmdSave.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
      cmdHelp.InputGestures.Add(new KeyGesture(Key.F1));
      cmdCancel.InputGestures.Add(new KeyGesture(Key.Escape));
      cmdExpandAll.InputGestures.Add(new KeyGesture(Key.OemPlus, ModifierKeys.Control));
      cmdCollapseAll.InputGestures.Add(new KeyGesture(Key.OemMinus, ModifierKeys.Control));
      // Each binding's availability test decides whether its command can run, and so whether the
      // button bound to it is enabled.
      CommandBinding cmdOpenBinding = new CommandBinding(cmdOpen, exec_Open, avail_Always);
      CommandBinding cmdSaveBinding = new CommandBinding(cmdSave, exec_Save, avail_PathIsLocal);
      CommandBinding cmdSaveAsBinding = new CommandBinding(cmdSaveAs, exec_SaveAs, avail_HasFile);
      CommandBinding cmdFinishBinding = new CommandBinding(cmdFinish, exec_Finish, avail_HasFile);
      CommandBinding cmdGenSettingsBinding = new CommandBinding(cmdGenSettings, exec_GenSettings, avail_Always);
      CommandBinding cmdSummaryBinding = new CommandBinding(cmdSummary, exec_Summary, avail_HasFile);
      CommandBinding cmdCancelBinding = new CommandBinding(cmdCancel, exec_Cancel, avail_Always);
      CommandBinding cmdHelpBinding = new CommandBinding(cmdHelp, exec_Help, avail_Always);
      CommandBinding cmdExpandAllBinding = new CommandBinding(cmdExpandAll, exec_ExpandAll, avail_HasFile);
      CommandBinding cmdCollapseAllBinding = new CommandBinding(cmdCollapseAll, exec_CollapseAll, avail_HasFile);
      this.CommandBindings.Add(cmdOpenBinding);
      this.CommandBindings.Add(cmdSaveBinding);
      this.CommandBindings.Add(cmdSaveAsBinding);
      this.CommandBindings.Add(cmdFinishBinding);
      this.CommandBindings.Add(cmdGenSettingsBinding);
      this.CommandBindings.Add(cmdSummaryBinding);
      this.CommandBindings.Add(cmdCancelBinding);
      this.CommandBindings.Add(cmdHelpBinding);
      this.CommandBindings.Add(cmdExpandAllBinding);
      this.CommandBindings.Add(cmdCollapseAllBinding);

      // Assigning Command lets each button enable and disable itself from the matching avail_
      // test.
      this.btn_Open.Command = cmdOpen;
      this.btn_Save.Command = cmdSave;
      this.btn_SaveAs.Command = cmdSaveAs;
      this.btn_Finish.Command = cmdFinish;
      this.btn_GenSettings.Command = cmdGenSettings;
      this.btn_Summary.Command = cmdSummary;
      this.btn_Cancel.Command = cmdCancel;
      this.btn_Help.Command = cmdHelp;
      this.btn_ExpandAll.Command = cmdExpandAll;
      this.btn_ContractAll.Command = cmdCollapseAll;
    }
    #endregion
    #region command handlers
    /// <summary>
    /// Shows the open dialog only when nothing is loaded or checkDirty allows leaving the current
    /// configuration.
    /// </summary>
    private void exec_Open(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.Config == null || this.checkDirty())
      {
        Wnd_Open dlg = new Wnd_Open();
        bool? result = dlg.ShowDialog();
        if (result.Value)
        {
          OpenVM ovm = (OpenVM)dlg.DataContext;
          // Config is replaced before the read is known to succeed. On failure, the else branch
          // restores it from DataContext.
          this.Config = new ConfigurationVM(ovm.ConfigToLoad);
          if (this.Config.HasRead)
          {
            this.DataContext = this.Config;
            this.Config.DialogMode = true;
            this.Icon = this.Config.MainIcon;
          }
          else
          {
            //Failed Load
            string msg = "The configuration could not be loaded.";
            if (this.Config.ReadException != null)
            {
              msg += "\n\nError: " + this.Config.ReadException.Message;
            }
            MessageBox.Show(msg, "Load Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            // DataContext is left alone on a failed load, so it still holds the configuration
            // shown before the open, or null if there was none.
            this.Config = (ConfigurationVM)this.DataContext; //keep the configuration still shown
          }
        }
      }
    }
    private void exec_Save(object sender, ExecutedRoutedEventArgs e)
    {
      this.Save();
    }
    /// <summary>
    /// checkDirty runs first so changes to the current file can be saved or discarded before a copy
    /// is written elsewhere.
    /// </summary>
    private void exec_SaveAs(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.Config != null && this.checkDirty())
      {
        this.SaveAs();
      }
    }
    /// <summary>
    /// Closes only when Save reports success; a cancelled prompt, a dismissed dialog or a failed
    /// write keeps the window open.
    /// </summary>
    private void exec_Finish(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.Save())
      {
        this.Close();
      }
    }
    private void exec_GenSettings(object sender, ExecutedRoutedEventArgs e)
    {
      Dlg_GenSettings dlg = new Dlg_GenSettings();
      // The dialog edits the application's Settings.Default directly, and the settings are saved
      // after it closes, whichever button the user pressed.
      dlg.DataContext = DORRENO.Revit.ModelChecker.MCCommon.Properties.Settings.Default;
      if (this.Config != null && this.Config.MainIcon != null)
      {
        dlg.Icon = this.Config.MainIcon;
      }
      dlg.ShowDialog();
      Properties.Settings.Default.Save();
    }
    private void exec_Summary(object sender, ExecutedRoutedEventArgs e)
    {
      Frm_Summary s = new Frm_Summary(this.Config);
      s.ShowDialog();
    }
    /// <summary>
    /// With no configuration the window closes at once. Otherwise checkDirty must allow leaving; if
    /// it returns false, because of invalid fields or Cancel on the save prompt, nothing happens.
    /// </summary>
    private void exec_Cancel(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.Config == null)
      {
        this.Close();
        return;
      }
      if (this.checkDirty())
      {
        // Unsaved and template configurations get an extra warning here, because checkDirty lets
        // them pass without a prompt. The default answer is Yes.
        if (string.IsNullOrEmpty(this.Config.FilePath) || sharedData.IsPathInTemplateFolder(this.Config.FilePath))
        {
          string msg = "You have not saved your configuration, if you quit you will need to configure again before running checks.\n\nWould you like to exit?";
          MessageBoxResult answer = MessageBox.Show(msg, "Save?", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
          if (answer != MessageBoxResult.Yes)
          {
            return;
          }
        }
        this.closeConfirmed = true; //already asked, closing asks no more
        this.Close();
      }
    }
    private void exec_Help(object sender, ExecutedRoutedEventArgs e)
    {
      // Values starting with http: or https: are passed on without a check; any other value must
      // name an existing file before it is handed to Process.Start.
      if (sharedData.SetupInfo.HelpFile.ToLower().StartsWith("http:") || sharedData.SetupInfo.HelpFile.ToLower().StartsWith("https:") ||
        System.IO.File.Exists(sharedData.SetupInfo.HelpFile))
      {
        Process.Start(sharedData.SetupInfo.HelpFile);
      }
      else
      {
        MessageBox.Show("Help file could not be found at the specified path: \n\n" + sharedData.SetupInfo.HelpFile +
          "\n\nHelp could not be opened.", "Help Missing", MessageBoxButton.OK, MessageBoxImage.Warning);
      }
    }
    private void exec_ExpandAll(object sender, ExecutedRoutedEventArgs e)
    {
      // Expand and collapse differ only in the first argument passed to SetGlobalExpansion.
      this.Config.SetGlobalExpansion(true, true, true, false);
    }
    private void exec_CollapseAll(object sender, ExecutedRoutedEventArgs e)
    {
      this.Config.SetGlobalExpansion(false, true, true, false);
    }
    #endregion
    #region availability tests
    /// <summary>
    /// Marking the event handled stops the CanExecute query at this window.
    /// </summary>
    private void avail_Always(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }
    /// <summary>
    /// Requires a configuration that was successfully read, not merely created.
    /// </summary>
    private void avail_HasFile(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.Config != null && this.Config.HasRead;
      e.Handled = true;
    }
    /// <summary>
    /// Also excludes any path starting with "http", which covers https as well. A web configuration
    /// can therefore only be written through Save As.
    /// </summary>
    private void avail_PathIsLocal(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Config != null && !String.IsNullOrEmpty(Config.FilePath) && Config.HasRead && !Config.FilePath.ToLower().StartsWith("http");
      e.Handled = true;
    }
    #endregion
    #region utility functions
    /// <summary>
    /// Walks the visual tree depth first and collects every descendant of type ty, each parent
    /// before its own children. It returns null only for a null parent and an empty list when
    /// nothing matches. Only elements already in the visual tree can be found.
    /// </summary>
    List<DependencyObject> findVisualChildren<ty>(DependencyObject parent)
    {
      if (parent == null)
      {
        return null;
      }
      List<DependencyObject> children = new List<DependencyObject>();
      for (int childIndex = 0; childIndex < VisualTreeHelper.GetChildrenCount(parent); childIndex++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(parent, childIndex);
        if (child != null)
        {
          if (child is ty)
          {
            children.Add(child);
          }
          List<DependencyObject> innerChildren = this.findVisualChildren<ty>(child);
          if (innerChildren != null)
          {
            children.AddRange(innerChildren);
          }
        }
      }
      return children;
    }
    /// <summary>
    /// Warns once and returns false if any text box under the detail panel has a binding validation
    /// error; it stops at the first error found. With no text boxes found, it returns true.
    /// </summary>
    private bool validateDetails()
    {
      List<DependencyObject> textBoxes = this.findVisualChildren<TextBox>(this.IC_ConfigDetail);
      if (textBoxes == null)
      {
        return true;
      }
      bool isInvalid = false;
      foreach (TextBox textBox in textBoxes)
      {
        BindingExpression exp = textBox.GetBindingExpression(TextBox.TextProperty);
        if (exp.HasError)
        {
          isInvalid = true;
          break;
        }
      }
      if (isInvalid)
      {
        string msg = "One or more fields have an invalid value; " +
          "you must enter a valid value for all fields before proceeding.";
        MessageBox.Show(msg, "Invalid Fields", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns true when the caller may go on and replace or drop the current state, and false to
    /// stop. Invalid fields always stop. A null configuration, or one with no path, a template path
    /// or a web path, passes without a prompt because it cannot be saved in place. Otherwise a
    /// dirty file prompts: Yes passes only if Save succeeds, No discards the changes, and Cancel
    /// stops.
    /// </summary>
    private bool checkDirty()
    {
      if (!validateDetails())
      {
        return false;
      }
      if (Config == null)
      {
        return true;
      }
      if (string.IsNullOrEmpty(Config.FilePath) || sharedData.IsPathInTemplateFolder(Config.FilePath) || Config.FilePath.ToLower().StartsWith("http"))
      {
        return true;
      }
      if (Config.Dirty)
      {
        string msg = "There are unsaved changes in the file, do you wish to save?";
        MessageBoxResult mbr = MessageBox.Show(msg, "Save Changes?", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
        switch (mbr)
        {
          case MessageBoxResult.Yes:
            return this.Save();
          case MessageBoxResult.No:
            return true;
          case MessageBoxResult.Cancel:
            return false;
          default:
            return false;
        }
      }
      else
      {
        return true;
      }
    }
    /// <summary>
    /// Asks for a new file name, creates its folder if needed and writes the configuration there.
    /// Returns false if the dialog is dismissed, the folder cannot be created or the save fails.
    /// </summary>
    private bool SaveAs()
    {
      Exception saveException = null;
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.FileName = "ConfigSettings";
      if (Directory.Exists(this.DefaultPath))
      {
        dlg.InitialDirectory = this.DefaultPath;
      }
      // Replaces the name set above with one derived from the Revit file.
      dlg.FileName = this.DefaultFileName;
      //Defalt file extension
      dlg.DefaultExt = ".xml";
      //File type filter
      dlg.Filter = "Model Checker XML (*.xml)|*.xml";
      //Other settings.
      dlg.AddExtension = true;
      dlg.CheckPathExists = true;
      dlg.OverwritePrompt = true;
      dlg.Title = "Path for New File";
      bool? result = dlg.ShowDialog();
      if (result != true)
      {
        return false;
      }
      string dir = System.IO.Path.GetDirectoryName(dlg.FileName);
      if (!Directory.Exists(dir))
      {
        try
        {
          System.IO.Directory.CreateDirectory(dir);
        }
        catch (Exception ex)
        {
          MessageBox.Show("Could not create directory '" + dir + "'; file was not saved.\n\n" + ex.ToString());
          return false;
        }
      }
      // Config.Save reports failure through its return value, and saveException holds the error
      // shown in the message.
      if (Config.Save(out saveException, dlg.FileName))
      {
        MessageBox.Show("File Saved Successfully.", "Success!", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);

      }
      else
      {
        MessageBox.Show("Failed to save file.\n\n" + saveException.ToString(), "Failed!", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Writes in place when the configuration has a local file path. An unsaved, template or web
    /// configuration is sent to SaveAs only when it has changes; with none, Save returns true
    /// without writing anything.
    /// </summary>
    private bool Save()
    {
      if (string.IsNullOrEmpty(Config.FilePath) || sharedData.IsPathInTemplateFolder(Config.FilePath) || Config.FilePath.ToLower().StartsWith("http"))
      {
        if (Config.Dirty)
        {
          string msg = "You have made changes to an unsaved configuration, template configuration, or web based configuration that can't be saved ";
          msg += "to the original file.  Please select a location to save your changes from the following dialog.";
          MessageBoxResult answer = MessageBox.Show(msg, "Save Required", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
          if (answer == MessageBoxResult.Cancel)
          {
            //Abandon finish.
            return false;
          }
          return SaveAs();
        }
      }
      else
      {
        Exception saveException = null;
        // An empty string is passed instead of a file name, unlike SaveAs, which passes the path
        // chosen in the dialog.
        if (this.Config.Save(out saveException,""))
        {
          MessageBox.Show("File Saved Successfully.", "Success!", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);

        }
        else
        {
          MessageBox.Show("Failed to save file.\n\n" + saveException.ToString(), "Failed!", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
          return false;
        }
      }
      return true;
    }

    #endregion
    #region event handlers
    /// <summary>
    /// Points the detail panel at the node picked in the section tree, so the panel binds to that
    /// node's fields.
    /// </summary>
    private void TV_Sections_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      this.IC_ConfigDetail.DataContext = e.NewValue;
    }
    /// <summary>
    /// The preview event runs before the tree view reacts. Marking it handled blocks the click, so
    /// the selection stays on the current node while its fields are invalid.
    /// </summary>
    private void TV_Sections_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (this.IC_ConfigDetail != null)
      {
        if (!this.validateDetails())
        {
          e.Handled = true;
          return;
        }
      }
      e.Handled = false;
    }
    #endregion

    /// <summary>
    /// Skips every check when nothing is loaded or exec_Cancel has already confirmed. Otherwise
    /// checkDirty may cancel the close, and unsaved or template configurations get a last warning.
    /// Its default answer is No, unlike the Yes default in exec_Cancel.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (this.Config == null || this.closeConfirmed)
      {
        return;
      }
      if (!this.checkDirty())
      {
        e.Cancel = true;
        return;
      }
      if (string.IsNullOrEmpty(Config.FilePath) || sharedData.IsPathInTemplateFolder(Config.FilePath))
      {
        string msg = "You have not saved your configuration, if you quit you will need to configure again before running checks.\n\nWould you like to exit?";
        MessageBoxResult answer = MessageBox.Show(msg, "Save?", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
        if (answer == MessageBoxResult.No)
        {
          e.Cancel = true;
        }
      }
    }
  }
}
