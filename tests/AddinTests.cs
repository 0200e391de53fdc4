/*
 * Checks the add-in from outside: the RMC2017.addin manifest and the assembly it names, the ribbon
 * commands and availability classes that MCApp's source registers, when the availability classes
 * allow their commands, and whether the help file named by setup exists. The first test reads
 * MCApp.cs as text with regular expressions, so rewriting how that file forms its PushButtonData
 * calls or AvailabilityClassName assignments can break the test even if behaviour is unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DORRENO.Revit.ModelChecker.MCCommands;
using DORRENO.Revit.ModelChecker.MCCommon;
using Xunit;

namespace RMC.Tests
{
    public class AddinTests
    {
        static string RepositoryFile(params string[] parts)
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "RMC.sln"))) dir = dir.Parent;
            return Path.Combine(new[] { dir.FullName }.Concat(parts).ToArray());
        }

        // MCApp.OnStartup cannot run on .NET 10 (BitmapImage), so the buttons are read from its source.
        [Fact]
        public void ManifestStartsMCAppAndEveryButtonNamesACommandAndAvailabilityInRMC2017()
        {
            string folder = AppContext.BaseDirectory;
            XElement addIn = XDocument.Load(Path.Combine(folder, "RMC2017.addin")).Root.Element("AddIn");
            Assert.Equal("Application", (string)addIn.Attribute("Type"));
            // Throws, and so fails the test, if AddInId is not a valid GUID.
            Guid.Parse((string)addIn.Element("AddInId"));
            Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
            Assert.True(typeof(IExternalApplication).IsAssignableFrom(assembly.GetType((string)addIn.Element("FullClassName"), true)));

            string source = File.ReadAllText(RepositoryFile("RMC2017", "MCShell", "MCApp.cs"));
            // For example, versionID_C = "2017" in the source requires the manifest's Assembly to
            // be RMC2017.dll.
            Assert.Equal("RMC" + Regex.Match(source, @"versionID_C = ""(\d+)""").Groups[1].Value + ".dll", (string)addIn.Element("Assembly"));
            // Captures the fourth argument, the command class name, only from calls written in
            // exactly this form; other spacing or path code is not matched and lowers the count
            // checked below.
            string[] commands = Regex.Matches(source, @"new PushButtonData\(""[^""]*"", ""[^""]*"", Path\.Combine\(_pathBase, ""RMC"" \+ versionID_C \+ "".dll""\), ""([\w.]+)""\);").Select(m => m.Groups[1].Value).ToArray();
            string[] availability = Regex.Matches(source, @"AvailabilityClassName = ""([\w.]+)"";").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(6, commands.Length);
            Assert.Equal(6, availability.Length);

            foreach (string name in commands)
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(assembly.GetType(name, true)), name);
            foreach (string name in availability)
                Assert.True(typeof(IExternalCommandAvailability).IsAssignableFrom(assembly.GetType(name, true)), name);
            foreach (Match icon in Regex.Matches(source, @"""(Icon_R_\w+\.png)"""))
                Assert.True(File.Exists(Path.Combine(folder, icon.Groups[1].Value)), icon.Groups[1].Value);
        }

        [Fact]
        public void ProjectCommandsNeedAnOpenProjectDocumentWhileHelpAndAboutAlwaysRun()
        {
            Application revit = new Application();
            UIApplication uiApp = new UIApplication(revit);
            IExternalCommandAvailability[] project = { new AvailConfig(), new AvailRun(), new AvailView(), new AvailSample() };
            IExternalCommandAvailability about = new AvailAbout();

            Assert.All(project, a => Assert.False(a.IsCommandAvailable(uiApp, new CategorySet())));
            Assert.True(about.IsCommandAvailable(uiApp, new CategorySet()));

            // A document from an .rfa path keeps all four project commands unavailable; only the
            // .rvt path below enables them.
            uiApp.ActiveUIDocument = new UIDocument(new Document("/models/Single-Flush.rfa", revit));
            Assert.All(project, a => Assert.False(a.IsCommandAvailable(uiApp, new CategorySet())));

            uiApp.ActiveUIDocument = new UIDocument(new Document("/models/office.rvt", revit));
            Assert.All(project, a => Assert.True(a.IsCommandAvailable(uiApp, new CategorySet())));
        }

        [Fact]
        public void HelpFileNamedBySetupShipsWithTheAddIn()
        {
            // The path is the failure message, so a failure shows which file is missing.
            Assert.True(File.Exists(sharedData.SetupInfo.HelpFile), sharedData.SetupInfo.HelpFile);
        }
    }
}
