/*
 * Reopens the most recent check report saved in the active document. The XML stored under
 * "LastReport" in extensible storage is deserialized into a report view model. Its display values
 * come from the configuration embedded in the first result; if there is none, only the default
 * configuration's images are used. The report is shown modeless, with its ShowElement event wired
 * to sharedRevit until the window closes.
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
    class CmdViewReport : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            if (!sharedData.RunStartupChecks(commandData.Application.Application.VersionName, commandData.Application.Application.VersionBuild, commandData.Application.Application.Language.ToString()))
                return Result.Cancelled;

            //Get XSManager
            XSManager myManager = new XSManager(commandData.Application.ActiveUIDocument);
            if (myManager.StartupError) {                
                MessageBox.Show("Error retrieving extensible storage, report could not be opened.", "Open Failed" ,MessageBoxButton.OK, MessageBoxImage.Warning);
                // Unlike the other commands, a storage failure here returns Succeeded after the
                // warning.
                return Result.Succeeded;
            }

            //Get the report XML data from the project and check for an empty string
            String sCurrentReport = myManager.getFieldData("LastReport");

            //deserialize the xml report
            ReportDialogVM myVM = XmlInterface.ReadXML(sCurrentReport);

            if (myVM == null) {
                // A null view model is split by cause: an empty stored string means nothing was
                // ever saved, and anything else means the saved XML could not be read.
                if (sCurrentReport == String.Empty) {
                    MessageBox.Show("No previous report has been stored for this file.", "No Report", MessageBoxButton.OK,MessageBoxImage.Information);
                } else {
                    MessageBox.Show("Previous report could not be read correctly, report can not be displayed.", "Read Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                }                
            } else {                
                //Share the revit application
                sharedRevit.RevitApp = commandData.Application;

                // Only the first result's configuration sets the names and images for the whole
                // report.
                if (myVM.Results.Count > 0 && myVM.Results[0].Configuration != null) {
                    myVM.SetUIValues(myVM.Results[0].Configuration);
                } else {
                    myVM.ConfigName = "**Configuration Not Found**";

                    // With no embedded configuration, the report still takes the default
                    // configuration's icon and image, but only if that file reads without error.
                    ConfigurationVM config = new ConfigurationVM(sharedData.SetupInfo.DefaultConfig);
                    if (config.HasRead && config.ReadException == null) {
                        myVM.MainIcon = config.MainIcon;
                        myVM.MainImage = config.MainImage;
                    }
                }

                //Create window
                Frm_Report dlg = new Frm_Report(myVM);

                //Set owner for dialogs
                WindowInteropHelper oReportWindow = new WindowInteropHelper(dlg);
                oReportWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

                //Add event handler
                dlg.ShowElement += new Frm_Report.ShowEvent(sharedRevit.ShowElement);

                //Detach modal after close
                dlg.Closed += new EventHandler(dlg_Closed);

                //Show Window
                dlg.Show();
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Removes the ShowElement subscription made before the report window was shown.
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
