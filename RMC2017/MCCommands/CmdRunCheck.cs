/*
 * Runs the model checks on the active document. After the startup checks it reads the
 * configuration path saved in the document's extensible storage, loads that configuration, lets
 * the user pick run options, and runs the checks in a modal progress dialog. A non-null result is
 * serialized to XML and written back to storage under "LastReport", the field the report viewer
 * command reads. The report window then opens modeless, so Execute returns while it stays open,
 * and its ShowElement event stays wired to sharedRevit until the window closes.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Windows;
using System.Windows.Interop;

using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCForms;

namespace DORRENO.Revit.ModelChecker.MCCommands {
    [Transaction(TransactionMode.Manual)]
    class CmdRunCheck : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            if (!sharedData.RunStartupChecks(commandData.Application.Application.VersionName, commandData.Application.Application.VersionBuild, commandData.Application.Application.Language.ToString()))
                return Result.Cancelled;

            //Get XSManager
            XSManager myManager = new XSManager(commandData.Application.ActiveUIDocument);
            // Without working storage there is no saved configuration path to read, so the command
            // stops here.
            if (myManager.StartupError) {
                MessageBox.Show("Error reading extensible storage, command could not be run.", "Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            //Get any saved path
            String sCurrentConfig = myManager.getFieldData("ConfigPath");

            //If we have none show a warning
            if (String.IsNullOrEmpty(sCurrentConfig)) {

                string sWarning = "No configuration has been set for this file, you must first select a configuration file from the 'Configure' command before running a check.";

                MessageBox.Show(sWarning, "No Configuration", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                return Result.Cancelled;
            }

            //get a copy of the configuration
            ConfigurationVM configVM = new ConfigurationVM(sCurrentConfig);                              

            // Both conditions are tested because a configuration can be unread without an
            // exception; when there is an exception, its message is added to the error text.
            if (!configVM.HasRead || configVM.ReadException != null) {
                string readError = "Failed to read configuration file, checks could not be run.";

                if (configVM.ReadException != null)
                    readError += "\n\n" + configVM.ReadException.Message;

                MessageBox.Show(readError, "Read Failure", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            //Get form
            Dlg_RunOptions frm = new Dlg_RunOptions(configVM);

            //Setup file to check
            frm.MyOptions.CurrentFilePath = commandData.Application.ActiveUIDocument.Document.PathName;            
            // The file list is seeded with the active document alone, so by default the check
            // targets the open model.
            frm.MyOptions.FileList.Add(new MCCommon.ViewModel.FileCheckSetting() { FilePath = frm.MyOptions.CurrentFilePath });

            //Set owner for dialogs
            WindowInteropHelper oWindow = new WindowInteropHelper(frm);
            oWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

            //Show run check options
            if (frm.ShowDialog() == false)
                return Result.Cancelled;

            //Create progress form
            Dlg_Progress progress = new Dlg_Progress(frm.MyOptions, configVM);

            //Share the revit application
            sharedRevit.RevitApp = commandData.Application;

            //Set the config for configuration
            progress.ConfigPath = sCurrentConfig;

            //Set owner for dialogs
            oWindow = new WindowInteropHelper(progress);
            oWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

            //Perfom task 
            progress.ShowDialog();

            //Get the result
            if (progress.CheckResults != null) {
                // Writing to the same field that CmdViewReport reads lets this run's report be
                // reopened later without checking again.
                myManager.setFieldData("LastReport", XmlInterface.GenerateXML(progress.CheckResults));

                //Share the revit application
                sharedRevit.RevitApp = commandData.Application;

                //Create window
                Frm_Report dlg = new Frm_Report(progress.CheckResults);

                //Set owner for dialogs
                WindowInteropHelper oReportWindow = new WindowInteropHelper(dlg);
                oReportWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

                //Add event handler
                dlg.ShowElement += new Frm_Report.ShowEvent(sharedRevit.ShowElement);

                //Detach modal after close
                dlg.Closed += new EventHandler(dlg_Closed);

                //Show Window
                dlg.Show();

                // Show is non-modal, so Succeeded is returned while the report window is still
                // open.
                return Autodesk.Revit.UI.Result.Succeeded;
            } else {
                //Closed, Cancelled or Key Closed incorrectly will have a null result
                return Result.Failed;
            }
        }

        /// <summary>
        /// Runs when the report window closes and removes the ShowElement handler added in Execute.
        /// A new delegate over the same method compares equal, so the earlier subscription is the
        /// one removed.
        /// </summary>
        void dlg_Closed(object sender, EventArgs e) {
            Frm_Report dlg = sender as Frm_Report;

            if (dlg != null) {
                //Detach event handler
                dlg.ShowElement -= new Frm_Report.ShowEvent(sharedRevit.ShowElement);
            }
        }

        #endregion
    }
}
