/*
 * Opens the configured help location. Web addresses and files that exist are handed to
 * Process.Start; any other value produces a warning naming the path.
 */
using System;
using System.Diagnostics;
using System.IO;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Windows;
using System.Windows.Interop;

using DORRENO.Revit.ModelChecker.MCCommon;


namespace DORRENO.Revit.ModelChecker.MCCommands {
    [Transaction(TransactionMode.ReadOnly)]
    class CmdHelp : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            //Try to open the help file
            if (sharedData.SetupInfo.HelpFile.ToLower().StartsWith("http:") || sharedData.SetupInfo.HelpFile.ToLower().StartsWith("https:") || File.Exists(sharedData.SetupInfo.HelpFile)) {
                Process.Start(sharedData.SetupInfo.HelpFile);
            } else {
                MessageBox.Show("Help file could not be found at the specified path: \n\n" + sharedData.SetupInfo.HelpFile + "\n\nHelp could not be opened.", "Help Missing", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // Succeeded is returned even when the help could not be found.
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        #endregion
    }
}
