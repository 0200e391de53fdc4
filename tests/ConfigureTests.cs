/*
 * Covers choosing a configuration to open through OpenVM, then editing and saving one through the
 * view models. Load writes a small settings file to a fresh temp folder and asserts it was read,
 * so the edit Fact starts from a known configuration. The edit Fact changes a check's name, a
 * filter's value and the filter order. It then saves to a new path and reads the saved XML back to
 * find those changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using Xunit;

namespace RMC.Tests
{
    public class ConfigureTests
    {
        // No Icon, Image or check IsChecked attributes: their setters name WPF types.
        const string Xml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<MCSettings AllowRequired=""True"" Name=""Office"">
  <Heading HeadingText=""Model"" Description="""">
    <Section SectionName=""1"" Title=""Walls"" IsChecked=""True"" Description="""">
      <Check CheckName=""Wall Marks"" IsModelCheck=""False"" CheckType=""Custom"" IsInitialized=""True"">
        <Filter Operator=""And"" Category=""Category"" Property=""OST_Walls"" Condition=""Included"" Value=""True"" />
        <Filter Operator=""And"" Category=""Parameter"" Property=""Mark"" Condition=""DoesNotContain"" Value=""W-"" />
      </Check>
    </Section>
  </Heading>
</MCSettings>";

        /// <summary>
        /// A unique folder per call keeps the given file name, so Office.xml and Saved.xml never
        /// clash between tests.
        /// </summary>
        static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "rmc-configure-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static ConfigurationVM Load()
        {
            sharedData.InitializeLogging(true);
            string path = TempFile("Office.xml");
            File.WriteAllText(path, Xml);
            ConfigurationVM config = new ConfigurationVM(path);
            Assert.True(config.HasRead);
            return config;
        }

        [Fact]
        public void OpenChoosesTheSampleATemplateFolderConfigurationOrABrowsedFile()
        {
            sharedData.InitializeLogging(true);
            OpenVM open = new OpenVM();
            // With nothing chosen, ConfigToLoad starts at the setup's default configuration, which
            // the local list leaves out.
            Assert.Equal(sharedData.SetupInfo.DefaultConfig, open.ConfigToLoad);
            Assert.DoesNotContain("DefaultConfig.xml", open.LocalConfigs);

            open.SelectedLocal = "Office.xml";
            // A local file name is resolved inside SetupInfo.TemplateFolder.
            Assert.Equal(Path.Combine(sharedData.SetupInfo.TemplateFolder, "Office.xml"), open.ConfigToLoad);

            string browsed = TempFile("Other.xml");
            // A browsed path turns OpenNew on and takes over ConfigToLoad.
            open.NewPath = browsed;
            Assert.True(open.OpenNew);
            Assert.Equal(browsed, open.ConfigToLoad);

            open.UseDefaultConfig = true;
            // UseDefaultConfig goes back to the template-folder choice made earlier, not to
            // SetupInfo.DefaultConfig.
            Assert.Equal(Path.Combine(sharedData.SetupInfo.TemplateFolder, "Office.xml"), open.ConfigToLoad);
        }

        [Fact]
        public void EditsThroughTheViewModelsAreSaved()
        {
            ConfigurationVM config = Load();
            CheckVM check = config.Headings[0].Sections[0].Checks[0];
            check.Name = "Wall Mark Prefix";
            Assert.True(config.Dirty);
            FilterVM mark = check.Filters[1];
            mark.Value = "EW-";
            // true moves the filter forward: the saved order checked below puts Mark before
            // OST_Walls.
            check.MoveFilter(mark, true);
            Assert.True(config.Dirty);
            var changed = new System.Collections.Generic.List<string>();
            // Subscribed only now, so only the changes raised by Save are collected.
            config.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            string savedPath = TempFile("Saved.xml");
            Exception ex;
            // Saving to a new path also switches FilePath to it, raises FileDisplay and clears
            // Dirty.
            Assert.True(config.Save(out ex, savedPath));
            Assert.Equal(savedPath, config.FilePath);
            Assert.Contains("FileDisplay", changed);
            Assert.False(config.Dirty);

            XmlDocument saved = new XmlDocument();
            saved.Load(savedPath);
            XmlElement savedCheck = (XmlElement)saved.GetElementsByTagName("Check")[0];
            Assert.Equal("Wall Mark Prefix", savedCheck.GetAttribute("CheckName"));
            var filters = savedCheck.GetElementsByTagName("Filter").Cast<XmlElement>().ToList();
            Assert.Equal(new[] { "Mark", "OST_Walls" }, filters.Select(f => f.GetAttribute("Property")));
            Assert.Equal("EW-", filters[0].GetAttribute("Value"));
        }
    }
}
