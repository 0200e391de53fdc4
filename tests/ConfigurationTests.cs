/*
 * Loads a model-check configuration from files written to fresh temp folders and checks what
 * ConfigurationVM reads, what it writes back and how it reports failures. A sample settings
 * document is read both as plain XML and as an encrypted .mck file. Each GetXml result is compared
 * element by element against the source. Other Facts cover unreadable files, the text preview of a
 * check's filter grouping, and which sections count as active. ConfigurationVM reads in its
 * constructor, so HasRead and ReadException are checked right after it is created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using Xunit;

namespace RMC.Tests
{
    public class ConfigurationTests
    {
        // Two headings, a nested section, a check with a sub-check, filters joined by And/Or/Exclude.
        // Attributes in the order GetXml writes them; no Icon, Image or check IsChecked (WPF setters).
        const string Xml = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<MCSettings AllowRequired=""True"" Name=""Office Standard"" SampleModel=""C:\sample.rvt"">
  <Heading HeadingText=""Model"" Description=""Model health"">
    <Section SectionName=""1"" Title=""Elements"" IsChecked=""True"" Description=""Element rules"">
      <Section SectionName=""1.1"" Title=""Walls"" IsChecked=""True"" Description=""Wall rules"">
        <Check CheckName=""Wall Marks"" IsModelCheck=""False"" Description=""Walls need marks"" ShowList=""True"" FailureMessage=""No mark"" FailureCondition=""ReportElements"" CheckType=""Custom"" IsRequired=""True"" IsInitialized=""True"">
          <Check CheckName=""Exterior Only"" IsModelCheck=""False"" Description=""Exterior walls"" ShowList=""False"" FailureMessage=""Exterior wall"" FailureCondition=""NoElements"" CheckType=""Custom"" IsRequired=""False"" IsInitialized=""False"">
            <Filter Operator=""And"" Category=""Parameter"" Property=""Function"" Condition=""Equal"" Value=""Exterior"" Unit=""None"" UnitClass=""None"" FieldTitle="""" UserDefined=""False"" Validation=""None"" />
          </Check>
          <Filter Operator=""And"" Category=""Category"" Property=""OST_Walls"" Condition=""Included"" Value=""True"" Unit=""None"" UnitClass=""None"" FieldTitle="""" UserDefined=""False"" Validation=""None"" />
          <Filter Operator=""Or"" Category=""Parameter"" Property=""Mark"" Condition=""DoesNotContain"" Value=""W-"" Unit=""None"" UnitClass=""None"" FieldTitle=""Prefix"" UserDefined=""True"" Validation=""None"" />
          <Filter Operator=""Exclude"" Category=""Parameter"" Property=""Width"" Condition=""GreaterOrEqual"" Value=""300"" Unit=""Millimeters"" UnitClass=""Length"" FieldTitle="""" UserDefined=""False"" Validation=""Length"" />
        </Check>
      </Section>
      <Check CheckName=""Size"" IsModelCheck=""True"" Description=""Size of the central file"" ShowList=""False"" FailureMessage="""" FailureCondition=""ReportElements"" CheckType=""FileSize"" IsRequired=""False"" IsInitialized=""True"" />
    </Section>
  </Heading>
  <Heading HeadingText=""Views"" Description="""">
    <Section SectionName=""2"" Title=""Sheets"" IsChecked=""True"" Description="""">
      <Check CheckName=""Unplaced"" IsModelCheck=""True"" Description=""Reports the number of views (not including views that can be placed on more than one sheet, like Schedules and Legends) that are not placed on a sheet."" ShowList=""True"" FailureMessage="""" FailureCondition=""ReportElements"" CheckType=""ViewsNotOnSheets"" IsRequired=""False"" IsInitialized=""True"" />
    </Section>
    <Section SectionName=""3"" Title=""Hidden"" IsChecked=""False"" Description="""">
      <Check CheckName=""Hidden"" IsModelCheck=""True"" Description=""Lists all views in a Revit model that have permanently hidden elements and the total number of hidden elements."" ShowList=""True"" FailureMessage="""" FailureCondition=""ReportElements"" CheckType=""ViewsWithHiddenElements"" IsRequired=""False"" IsInitialized=""True"" />
    </Section>
  </Heading>
</MCSettings>";

        /// <summary>
        /// Each call gets its own folder, so a test can use a fixed file name without clashing, and
        /// the extension picks the format that is read. Null contents leaves the file uncreated,
        /// which tests a missing file.
        /// </summary>
        static ConfigurationVM Load(string name, string contents)
        {
            sharedData.InitializeLogging(true);
            string dir = Path.Combine(Path.GetTempPath(), "rmc-cfg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            if (contents != null) File.WriteAllText(path, contents);
            return new ConfigurationVM(path);
        }

        /// <summary>
        /// Recursive, matching child elements by position only, so text and whitespace nodes are
        /// ignored. Only the attributes present on expected are checked, so extra attributes
        /// written back still pass. Because GetAttribute returns an empty string for an absent
        /// attribute, an expected empty value such as FieldTitle="" also passes when it is not
        /// written.
        /// </summary>
        static void AssertSameStructure(XmlElement expected, XmlElement actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            foreach (XmlAttribute atr in expected.Attributes)
                Assert.True(atr.Value == actual.GetAttribute(atr.Name), expected.Name + "/@" + atr.Name + ": " + atr.Value + " != " + actual.GetAttribute(atr.Name));
            var expectedChildren = expected.ChildNodes.OfType<XmlElement>().ToList();
            var actualChildren = actual.ChildNodes.OfType<XmlElement>().ToList();
            Assert.Equal(expectedChildren.Count, actualChildren.Count);
            for (int i = 0; i < expectedChildren.Count; i++)
                AssertSameStructure(expectedChildren[i], actualChildren[i]);
        }

        [Fact]
        public void LoadsEveryAttributeAndWritesTheSameStructureBack()
        {
            ConfigurationVM cfg = Load("office.xml", Xml);
            // The message argument shows the read exception when reading failed.
            Assert.True(cfg.HasRead, cfg.ReadException?.ToString());
            Assert.Null(cfg.ReadException);

            // Heading Model, then section 1, then its sub-section 1.1, then the Wall Marks check.
            CheckVM wallMarks = cfg.Headings[0].Sections[0].SubSections[0].Checks[0];
            // The nested Check element becomes an option of its parent, not a filter, so Filters
            // holds only the three Filter elements.
            Assert.Equal("Exterior Only", wallMarks.Options.Single().Name);
            Assert.Same(wallMarks, wallMarks.Options[0].ParentCheck);
            Assert.Equal(UnitConverter.Units.Millimeters, wallMarks.Filters[2].Unit);
            Assert.Equal(FilterVM.Conditions.DoesNotContain, wallMarks.Filters[1].Condition);

            var source = new XmlDocument();
            source.LoadXml(Xml);
            // The written document must hold the same elements in the same order, with the same
            // attribute values as the source.
            AssertSameStructure(source.DocumentElement, cfg.GetXml().DocumentElement);

            // the encrypted format (.mck) reads the same configuration
            ConfigurationVM encrypted = Load("office.mck", RDCryptLib.RDCrypt.Encrypt(Xml, "YOUR-ENCRYPTION-KEY"));
            // The encrypted text is the file's whole contents, and reading it must give the same
            // structure as the plain file.
            Assert.True(encrypted.HasRead, encrypted.ReadException?.ToString());
            AssertSameStructure(source.DocumentElement, encrypted.GetXml().DocumentElement);

            // the embedded category list the wizard looks "Generic Models" and "Mass" up in
            Assert.Contains(sharedData.CategoryDataObjects, x => string.IsNullOrEmpty(x.ParentName) && x.Name == "Generic Models" && x.BICValue == "OST_GenericModel");
            Assert.Contains(sharedData.CategoryDataObjects, x => string.IsNullOrEmpty(x.ParentName) && x.Name == "Mass");
        }

        [Fact]
        public void UnreadableFilesGiveHasReadFalseWithTheReason()
        {
            ConfigurationVM notXml = Load("notes.xml", "Walls: all marked");
            Assert.False(notXml.HasRead);
            // Plain text fails in the XML parser, and ReadException keeps that parser exception.
            Assert.IsType<XmlException>(notXml.ReadException);

            // a missing .xml file is read as empty text, so the reason is the parser's "Root element is missing"
            ConfigurationVM missing = Load("missing.xml", null);
            Assert.False(missing.HasRead);
            Assert.IsType<XmlException>(missing.ReadException);

            // The extension alone is rejected: the contents are the valid sample, yet the .txt
            // file is not read.
            ConfigurationVM wrongType = Load("office.txt", Xml);
            Assert.False(wrongType.HasRead);
            Assert.Equal("File type is not supported.", wrongType.ReadException.Message);
        }

        [Fact]
        public void GroupingPreviewShowsAndOrExcludeGroupsInOrder()
        {
            CheckVM wallMarks = Load("office.xml", Xml).Headings[0].Sections[0].SubSections[0].Checks[0];
            // Only Span tags are stripped; Bold tags and HTML-encoded text stay in the compared
            // string.
            string plain = Regex.Replace(wallMarks.GroupingPreview, "</?Span[^>]*>", "");
            // The first And filter stands alone, followed by OR. The Exclude filter groups with
            // the Or filter before it, which gives the nested parentheses. Conditions show as
            // words or symbols, with >= encoded as &gt;=, and the Width value shows without its
            // millimetre unit.
            Assert.Equal("(Category OST_Walls Included True)  <Bold>OR</Bold>  ((Parameter Mark Does Not Contain W-)  <Bold>EXCLUDE</Bold>  (Parameter Width &gt;= 300))", plain);
        }

        [Fact]
        public void ActiveSectionsLeaveOutAnUncheckedSection()
        {
            HeadingVM views = Load("office.xml", Xml).Headings[1];
            // Section 3 has IsChecked False, so only section 2 is active.
            Assert.Equal(new[] { "2" }, views.ActiveSections.Select(x => x.Name));

            // a run clones the sections: one without checks keeps its own IsChecked, not its sub-sections' state
            SectionVM elements = new SectionVM(views) { IsChecked = true };
            views.AddSection(elements);
            elements.AddSection(new SectionVM(views) { IsChecked = false });
            Assert.True(elements.Clone(views, null).IsChecked);
        }
    }
}
