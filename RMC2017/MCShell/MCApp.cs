/*
 * Revit external application that, on startup, initializes shared logging and adds a Model Checker
 * panel with six push buttons to the Add-Ins ribbon tab. Each button points at a command class in
 * a version-named DLL found in the same folder as this assembly. The icons also load from that
 * folder, and each button gets a tooltip and an availability class name. Four buttons also get a
 * help URL read from shared setup data. Logging is initialized first, before the panel is created
 * from shared data. Shutdown only reports success.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace DORRENO.Revit.ModelChecker.MCShell
{
    /// <summary>
    /// NoCommandData tells Revit not to write the command's journal data map into the journal.
    /// </summary>
    [Journaling(JournalingMode.NoCommandData)]
    public class MCApp : IExternalApplication
    {
        /// <summary>
        /// All DLL and icon paths are built from this folder, so RMC2017.dll and every PNG must be
        /// installed beside this assembly.
        /// </summary>
        readonly string _pathBase = Path.GetDirectoryName(typeof(MCApp).Assembly.Location);

        /// <summary>
        /// Startup opens no resources, so there is nothing to release at shutdown.
        /// </summary>
        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            // Get sharedData:
            MCCommon.sharedData.InitializeLogging(false);

            // Define versionID for dll-filename
            string versionID_C = "2017";

            // Create Ribbon Panel (in Revit-Ribbon-Tab "Add-Ins")
            RibbonPanel panel = application.CreateRibbonPanel(Tab.AddIns, MCCommon.sharedData.NamePanel);
            // These two variables are reused for every button; each assignment creates a new
            // BitmapImage, so buttons already configured keep their own images.
            System.Windows.Media.Imaging.BitmapImage PB_Image;
            System.Windows.Media.Imaging.BitmapImage PB_LargeImage;

            // PushButton Configure:
            PushButtonData buttonCfg = new PushButtonData("Configure", "Configure", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdConfigure");
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Config_16.png"), UriKind.Absolute));
            PB_LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Config_32.png"), UriKind.Absolute));
            buttonCfg.Image = PB_Image;
            buttonCfg.LargeImage = PB_LargeImage;
            buttonCfg.ToolTip = "Configure Model Checker";
            // Revit creates this class from the same DLL to decide whether the button is enabled
            // in the current context.
            buttonCfg.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailConfig";
            buttonCfg.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, MCCommon.sharedData.SetupInfo.HelpFile));

            // PushButton Run Check:
            PushButtonData buttonRun = new PushButtonData("Run\nCheck", "Run\nCheck", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdRunCheck");
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Run_16.png"), UriKind.Absolute));
            PB_LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Run_32.png"), UriKind.Absolute));
            buttonRun.Image = PB_Image;
            buttonRun.LargeImage = PB_LargeImage;
            buttonRun.ToolTip = "Run Model Checker";
            buttonRun.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailRun";
            buttonRun.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, MCCommon.sharedData.SetupInfo.HelpFile));

            // PushButton View Last Report:
            PushButtonData buttonRep = new PushButtonData("View Last\nReport", "View Last\nReport", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdViewReport");
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Report_16.png"), UriKind.Absolute));
            PB_LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Report_32.png"), UriKind.Absolute));
            buttonRep.Image = PB_Image;
            buttonRep.LargeImage = PB_LargeImage;
            buttonRep.ToolTip = "View last report created by Model Checker";
            buttonRep.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailView";
            buttonRep.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, MCCommon.sharedData.SetupInfo.HelpFile));

            // PushButton Open Sample Model:
            PushButtonData buttonSample = new PushButtonData("Open\nSample Model", "Open\nSample Model", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdSampleModel");
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Sample_16.png"), UriKind.Absolute));
            PB_LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Sample_32.png"), UriKind.Absolute));
            buttonSample.Image = PB_Image;
            buttonSample.LargeImage = PB_LargeImage;
            buttonSample.ToolTip = "Open the sample model";
            buttonSample.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailSample";
            buttonSample.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, MCCommon.sharedData.SetupInfo.HelpFile));

            // PushButton Help:
            PushButtonData buttonHlp = new PushButtonData("Help", "Help", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdHelp");
            // Only a 16-pixel image is set because Help and About are stacked, and stacked items
            // show the small icon. No contextual help is attached to either of them.
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_Help_16.png"), UriKind.Absolute));
            buttonHlp.Image = PB_Image;
            buttonHlp.ToolTip = "Model Checker Help";
            buttonHlp.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailAbout";

            // PushButton About:
            PushButtonData buttonAbo = new PushButtonData("About", "About", Path.Combine(_pathBase, "RMC" + versionID_C + ".dll"), "DORRENO.Revit.ModelChecker.MCCommands.CmdAbout");
            PB_Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.Combine(_pathBase, "Icon_R_About_16.png"), UriKind.Absolute));
            buttonAbo.Image = PB_Image;
            buttonAbo.ToolTip = "About Model Checker";
            // About reuses AvailAbout, the same availability class as Help, so both are enabled
            // under the same conditions.
            buttonAbo.AvailabilityClassName = "DORRENO.Revit.ModelChecker.MCCommands.AvailAbout";

            // Add Pushbuttons to panel:
            panel.AddItem(buttonCfg);
            panel.AddItem(buttonRun);
            panel.AddItem(buttonRep);
            panel.AddItem(buttonSample);
            // The two items are stacked vertically in one column after the four large buttons.
            panel.AddStackedItems(buttonHlp, buttonAbo);

            return Result.Succeeded;
        }
    }
}
