/*
 * Opens the sample model named by the document's stored configuration. It first runs the same
 * startup, storage and configuration-read checks as the run command. A sample path starting with
 * http: or https: is downloaded once into a "Model Checker Samples" folder under the user's
 * Documents folder and reused on later runs. The local path is then opened and activated in Revit,
 * and each failure is shown in a dialog and returned as Failed.
 */
using System;
using System.IO;
using System.Net;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Windows;
using System.Windows.Interop;

using DORRENO.Revit.ModelChecker.MCCommon;

namespace DORRENO.Revit.ModelChecker.MCCommands {
    [Transaction(TransactionMode.Manual)]
    public class CmdSampleModel : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            if (!sharedData.RunStartupChecks(commandData.Application.Application.VersionName, commandData.Application.Application.VersionBuild, commandData.Application.Application.Language.ToString()))
                return Result.Cancelled;

            //Get XSManager
            XSManager myManager = new XSManager(commandData.Application.ActiveUIDocument);
            if (myManager.StartupError) {
                MessageBox.Show("Error reading extensible storage, command could not be run.", "Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            //Get any saved path
            String sCurrentConfig = myManager.getFieldData("ConfigPath");
            
            //Check configuration
            if (String.IsNullOrEmpty(sCurrentConfig)) {
                string sWarning = "No configuration has been set for this file, you must first select a configuration file from the 'Configure' command before running a check.";

                MessageBox.Show(sWarning, "No Configuration", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                return Result.Cancelled;
            }

            //get a copy of the configuration
            ConfigurationVM configVM = new ConfigurationVM(sCurrentConfig);

            // An unread configuration, or any read exception, stops the command; the exception
            // message is added when there is one.
            if (!configVM.HasRead || configVM.ReadException != null) {
                string readError = "Failed to read configuration file, checks could not be run.";

                if (configVM.ReadException != null)
                    readError += "\n\n" + configVM.ReadException.Message;

                MessageBox.Show(readError, "Read Failure", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            //When downloading models get a specific folder
            string sDownloadFolder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Model Checker Samples");

            //Get the sample model
            string sSampleModel = configVM.SampleModelPath;
            
            //If the sample model has a path it needs to be downloaded and downloaded to the local folder
            if (configVM.SampleModelPath.ToLower().StartsWith("http:") || configVM.SampleModelPath.ToLower().StartsWith("https:")) {
                try {
                    //Create the folder if needed
                    if (!Directory.Exists(sDownloadFolder)) {
                        Directory.CreateDirectory(sDownloadFolder);
                    }

                    //Create a new file name in the folder
                    sSampleModel = Path.Combine(sDownloadFolder, Path.GetFileName(configVM.SampleModelPath));

                    //If not already downloaded get it
                    if (!File.Exists(sSampleModel)) {
                        using (WebClient webClient = new WebClient()) {
                            webClient.DownloadFile(configVM.SampleModelPath, sSampleModel);
                        }
                    }
                }
                catch (Exception ex) {
                    // Folder creation, download and write errors all end up here; the full
                    // exception text goes into the dialog's expandable section.
                    TaskDialog dlg = new TaskDialog("Failed");
                    dlg.MainInstruction = "Model Download Failed";
                    dlg.MainContent = "Model Checker could not download the sample model file, sample model could not be opened";
                    dlg.ExpandedContent = ex.ToString();
                    dlg.Show();
                    return Result.Failed;
                }
            }

            //File open
            if (String.IsNullOrEmpty(sSampleModel)) {
                // An empty path means the configuration defines no sample model.
                TaskDialog.Show("Not Defined", "No sample model is defined for this configuration.");
                return Result.Failed;
            } else if (File.Exists(sSampleModel)) {
                try {
                    // Exceptions thrown while opening the model are caught and shown with their
                    // full text instead of reaching Revit.
                    commandData.Application.OpenAndActivateDocument(sSampleModel);
                    return Result.Succeeded;
                }
                catch(Exception ex) {
                    TaskDialog dlg = new TaskDialog("Failed");
                    dlg.MainInstruction = "Model Open Failed";
                    dlg.MainContent = "Model Checker encountered and error attempting to open the sample model, sample model could not be opened";
                    dlg.ExpandedContent = ex.ToString();
                    dlg.Show();
                    return Result.Failed;
                }
            } else {
                // Reached when the path is set but File.Exists is false; the message shows the
                // path that was tried.
                TaskDialog.Show("Not Found", "The sample model could not be located at the stored path '" + sSampleModel + "'.");

                return Result.Failed;
            }
        }

        #endregion
    }
}
