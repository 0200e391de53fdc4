/*
 * Shows the About dialog modally over Revit's main window and always reports success; no document
 * data is read or changed.
 */
using System.Diagnostics;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Windows;
using System.Windows.Interop;

using DORRENO.Revit.ModelChecker.MCCommon;

namespace DORRENO.Revit.ModelChecker.MCCommands {
    [Transaction(TransactionMode.ReadOnly)]
    class CmdAbout : IExternalCommand {

        #region IExternalCommand Members

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {

            //Create window
            Dlg_About dlg = new Dlg_About();

            //Set owner for dialogs
            WindowInteropHelper oWindow = new WindowInteropHelper(dlg);
            // Giving the WPF window Revit's main window handle as its owner keeps it in front of
            // Revit while it is open.
            oWindow.Owner = Process.GetCurrentProcess().MainWindowHandle;

            //Show dialog
            dlg.ShowDialog();

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        #endregion
    }
}
