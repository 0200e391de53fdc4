using System;
using System.Diagnostics;
using System.IO;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Windows;
using System.Windows.Interop;

using DORRENO.Revit.ModelChecker.MCCommon;


namespace DORRENO.Revit.ModelChecker.MCCommands {

    [Transaction(TransactionMode.Manual)]
    class CmdConfigure : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            // Any failed startup check cancels the command before extensible storage is touched.
            if (!sharedData.RunStartupChecks(commandData.Application.Application.VersionName, commandData.Application.Application.VersionBuild, commandData.Application.Application.Language.ToString()))
                return Result.Cancelled;

            //Get XSManager
            XSManager myManager = new XSManager(commandData.Application.ActiveUIDocument);
            // Without storage there is no saved path to read or write, so the command stops here.
            if (myManager.StartupError) {
                MessageBox.Show("Failed to initialize extensible storage, could not open configuration.", "Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            //Get any saved path
            String sCurrentConfig = myManager.getFieldData("ConfigPath");

            //If we have one but the file can't be found show a warning
            if (!String.IsNullOrEmpty(sCurrentConfig) && !sharedData.DoesFileExist(sCurrentConfig)) {

                string sWarning = "The previous configuration file '" + sCurrentConfig + "' could not be found." +
                                    "  You can use the 'Open' command on the following dialog to browse to the correct configuration or create a new configuration.";

                // Cancel ends the command before the dialog opens, leaving the stored path
                // unchanged.
                if (MessageBox.Show(sWarning, "No Configuration File", MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK) == MessageBoxResult.Cancel)
                    return Result.Cancelled;
            }

            //If it is empty send in the default
            if (String.IsNullOrEmpty(sCurrentConfig)) {
                // Reached for both a missing and an empty stored value, so the dialog always gets
                // a path.
                sCurrentConfig = sharedData.SetupInfo.DefaultConfig;
            }

            //Create window
            Frm_Configure dlg = new Frm_Configure(sCurrentConfig);
            // For a model never saved, Revit gives an empty PathName.
            dlg.RevitFile = commandData.Application.ActiveUIDocument.Document.PathName;

            //Set owner for dialogs
            WindowInteropHelper oWindow = new WindowInteropHelper(dlg);
            oWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

            //Show dialog
            dlg.ShowDialog();

            //Take the new path and save it
            if (!String.IsNullOrEmpty(dlg.filePath) && !sharedData.IsPathInTemplateFolder(dlg.filePath)) {

                //Take it and save it, if it is not empty or the same as the old path
                if (dlg.filePath != sCurrentConfig)
                    myManager.setFieldData("ConfigPath", dlg.filePath);

            } else {
                //If it fails to validate do not keep going
                return Result.Cancelled;
            }

            // Reached only when the dialog returned a non-empty path outside the template folder;
            // otherwise the command returned Cancelled.
            return Result.Succeeded;
        }

        #endregion
    }
}
