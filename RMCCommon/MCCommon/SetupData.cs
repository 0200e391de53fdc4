using System.IO;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Where the installed add-in keeps its files: the template folder next to RMCCommon.dll,
    /// the template configuration in it, and the help file.
    /// </summary>
    public class SetupData
    {
        public string ProductName { get { return "Model Checker"; } }

        public string TemplateFolder
        {
            // Built from the location of the assembly holding SetupData, so templates are found
            // beside the installed DLL whatever the working directory is.
            get { return Path.Combine(Path.GetDirectoryName(typeof(SetupData).Assembly.Location), "Templates"); }
        }

        public string DefaultConfig
        {
            get { return Path.Combine(TemplateFolder, "DefaultConfig.xml"); }
        }

        public string HelpFile
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(SetupData).Assembly.Location), "Help", "ModelCheckerHelp.html"); }
        }
    }
}
