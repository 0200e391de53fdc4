/*
 * Builds check results in code, stores them with XmlInterface.GenerateXML, reads them back with
 * ReadXML, and checks the HTML that HTMLInterface makes from what was read back. StoredAndReadBack
 * is the shared fixture. It makes a Tower result with passing, failing, erroring and reporting
 * sections, and an Annex result with an empty heading. The report and its file tabs therefore come
 * from the stored form, not from the objects built. Other Facts cover clipboard HTML offsets,
 * saving HTML files, cloning file results, text that is not a stored run, and the settings summary
 * made from a configuration file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DORRENO.Revit.ModelChecker.MCCommon;
using Xunit;

namespace RMC.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Both constants are fed into every result and then looked for verbatim in the HTML.
        /// </summary>
        const string Config = "/configs/Office.mck";
        const string Date = "1 May 2024 - 10:00";

        /// <summary>
        /// Adds the section to the heading as well as returning it, so failures and results added
        /// later appear under that heading in the report.
        /// </summary>
        static SectionVM Section(HeadingVM heading, string name, string title)
        {
            SectionVM section = new SectionVM(heading) { Name = name, Title = title, Description = title + " rules" };
            heading.AddSection(section);
            return section;
        }

        // Tower: two passes, a failure, an error and a reporting result; Annex: a second file for the tabs.
        static ReportDialogVM StoredAndReadBack()
        {
            sharedData.InitializeLogging(false);
            CheckResultVM tower = new CheckResultVM("/projects/Tower.rvt", Config, Date);
            HeadingVM heading = new HeadingVM("Model Health", null, "");
            tower.Headings.Add(heading);
            // Levels and Grids get no failures, so they are the two passing sections.
            Section(heading, "1.1", "Levels");
            Section(heading, "1.2", "Grids");
            SectionVM walls = Section(heading, "1.3", "Walls");
            // The angle brackets in the type name test that element text is HTML-encoded in the
            // report.
            walls.AddFailure(new ElementData { ID = "1234", CategoryName = "Walls", FamilyName = "Basic Wall", TypeName = "Generic <200mm>" }, "Wall height is below 2,4 m – too low.", true);
            walls.AddFailure(new ElementData { ID = "311", CategoryName = "Views", TypeName = "Floor Plan", Name = "Level 1" }, "View shows walls.", true);
            SectionVM error = Section(heading, "1.4", "Rooms");
            // An error section counts as neither a pass nor a fail in the percentage.
            error.HasError = true;
            error.ErrorMessage = "Parameter 'Department' is missing.";
            ReportingResultVM warnings = new ReportingResultVM("Warnings", "Warnings of the model");
            FileResultVM file = new FileResultVM("/projects/Tower.rvt", FileResultVM.FileTypeEnum.Primary, true) { ShowCountColumn = true };
            // The third argument is the count shown in brackets after the message.
            file.AddListItem(new ElementReportVM("Room is not enclosed", 55, 3, true));
            file.AddListItem(new ElementReportVM("Walls overlap", 66, 2, true));
            warnings.AddResult(file);
            // Totals the item counts, 3 + 2 = 5, which the report shows as Total: 5.
            warnings.GetTotalCount();
            Section(heading, "1.5", "Warnings").AddResult(warnings);

            CheckResultVM annex = new CheckResultVM("/projects/Annex.rvt", Config, Date);
            // Annex has a heading with no sections and serves only as a second tab.
            annex.Headings.Add(new HeadingVM("Model Health", null, ""));

            ReportDialogVM dialog = new ReportDialogVM();
            dialog.AddResult(tower);
            dialog.AddResult(annex);
            // Round trip through the stored XML, so tests see the run as it is read back.
            return XmlInterface.ReadXML(XmlInterface.GenerateXML(dialog));
        }

        [Fact]
        public void ReportOfAStoredRunHoldsEveryResultFailureAndListItem()
        {
            ReportDialogVM read = StoredAndReadBack();
            HTMLInterface ht = new HTMLInterface();
            // The HTMLInterface constructor's read must have succeeded; if not, the reason is
            // shown.
            Assert.False(ht.ReadErrorReport, ht.ReadExceptionReport?.ToString());

            CheckResultVM tower = read.Results[0];
            // The Tower report gets both tabs, with its own tab marked active.
            string html = ht.GenerateReport(tower, ht.GenerateTab(tower, true) + ht.GenerateTab(read.Results[1], false));

            Assert.Contains("/projects/Tower.rvt", html);
            Assert.Contains(Date, html);
            Assert.Contains(Config, html);
            Assert.Contains("67%", html); // 2 of 3: errors and reports do not count
            // The same 2 of 3 also appears as a fraction; 66.7% shows rounded as the 67% above.
            Assert.Contains("2/3 PASS", html);
            Assert.Equal(2, Regex.Matches(html, "Result: Pass").Count);
            Assert.Contains("Result: Fail", html);
            Assert.Contains("Result: Error", html);
            Assert.Contains("Result: Report", html);
            Assert.Contains(WebUtility.HtmlEncode("Parameter 'Department' is missing."), html);
            // Element lines read ID: category : family : type and are encoded, so the raw <200mm>
            // must not appear.
            Assert.Contains("1234: Walls : Basic Wall : Generic &lt;200mm&gt;", html);
            Assert.DoesNotContain("<200mm>", html);
            Assert.Contains("Wall height is below 2,4 m – too low.", html);
            // A view has no family, so its line shows the name after the type instead.
            Assert.Contains("311: Views : Floor Plan : Level 1", html);
            Assert.Contains("Room is not enclosed (3)", html);
            Assert.Contains("Walls overlap (2)", html);
            Assert.Contains("Total: 5", html);
        }

        [Fact]
        public void TabsMarkOnlyTheActiveFileAndLinkTheOthers()
        {
            ReportDialogVM read = StoredAndReadBack();
            HTMLInterface ht = new HTMLInterface();

            string active = ht.GenerateTab(read.Results[0], true);
            string other = ht.GenerateTab(read.Results[1], false);

            // The active tab is marked by its class and has no link. The other tab links to a page
            // named after its model file, so Annex.rvt becomes Annex.html.
            Assert.Contains("class=\"active\"", active);
            Assert.Contains("Tower", active);
            Assert.DoesNotContain("href", active);
            Assert.DoesNotContain("active", other);
            Assert.Contains("href=\"Annex.html\"", other);
        }

        [Fact]
        public void ClipboardOffsetsPointAtTheHtmlAndTheBody()
        {
            ReportDialogVM read = StoredAndReadBack();
            HTMLInterface ht = new HTMLInterface();
            string html = ht.GenerateReport(read.Results[0], "");

            // Offsets in the clipboard header count UTF-8 bytes, so the text is turned into bytes
            // before it is sliced.
            byte[] clip = Encoding.UTF8.GetBytes(ht.ClipboardHTML(html));
            string header = Encoding.UTF8.GetString(clip, 0, 200);
            // Each offset is a ten-digit number after its name, found in the first 200 bytes.
            Func<string, int> offset = name => int.Parse(Regex.Match(header, name + @":(\d{10})").Groups[1].Value);
            int startHtml = offset("StartHTML"), endHtml = offset("EndHTML");
            int startFragment = offset("StartFragment"), endFragment = offset("EndFragment");

            // EndHTML points at the end of the whole clipboard text.
            Assert.Equal(clip.Length, endHtml);
            string whole = Encoding.UTF8.GetString(clip, startHtml, endHtml - startHtml);
            Assert.StartsWith("<!DOCTYPE html>", whole);
            Assert.EndsWith("</html>", whole.TrimEnd());
            // StartFragment lands just after the start marker, and EndFragment just before the end
            // marker and the closing body tag.
            Assert.EndsWith("<!--StartFragment-->", Encoding.UTF8.GetString(clip, 0, startFragment));
            Assert.StartsWith("<!--EndFragment--></body>", Encoding.UTF8.GetString(clip, endFragment, clip.Length - endFragment));
            string body = html.Substring(html.IndexOf("<body>") + 6, html.IndexOf("</body>") - html.IndexOf("<body>") - 6);
            // The fragment between the two offsets is exactly the report's body content.
            Assert.Equal(body, Encoding.UTF8.GetString(clip, startFragment, endFragment - startFragment));
        }

        [Fact]
        public void FileResultCloneKeepsItsListSettingAndNewItemsRefreshTheCount()
        {
            FileResultVM clone = new FileResultVM("/projects/Tower.rvt", FileResultVM.FileTypeEnum.Primary, true).Clone();
            var changed = new System.Collections.Generic.List<string>();
            clone.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Adding an item to the clone raises TotalCount, so its count refreshes.
            clone.AddListItem(new ElementReportVM("Room is not enclosed", 55, 3, true));

            Assert.True(clone.ShowList);
            Assert.Contains("TotalCount", changed);
        }

        [Fact]
        public void SavedFileHoldsTheHtmlAndAFailedSaveLeavesNoFile()
        {
            sharedData.InitializeLogging(false);
            string dir = Path.Combine(Path.GetTempPath(), "rmc-html-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            HTMLInterface ht = new HTMLInterface();

            // Non-ASCII text must come back unchanged when the file is read as text.
            ht.SaveFile("<p>Höhe</p>", Path.Combine(dir, "Tower.html"));
            Assert.Equal("<p>Höhe</p>", File.ReadAllText(Path.Combine(dir, "Tower.html")));

            string missing = Path.Combine(dir, "missing", "Annex.html");
            // The folder does not exist, yet SaveFile must not throw, and no file appears.
            ht.SaveFile("<p/>", missing);
            Assert.False(File.Exists(missing));
        }

        [Fact]
        public void ARunWithNoActiveSectionReadsBackAsAnEmptyReport()
        {
            sharedData.InitializeLogging(false);
            ReportDialogVM dialog = new ReportDialogVM();
            dialog.AddResult(new CheckResultVM("/projects/Tower.rvt", Config, Date));
            // A result with no headings reads back as one result that still has no headings.
            CheckResultVM read = Assert.Single(XmlInterface.ReadXML(XmlInterface.GenerateXML(dialog)).Results);
            Assert.Empty(read.Headings);
        }

        [Fact]
        public void TextThatIsNotXmlGivesNoReport()
        {
            // Empty text, plain text and XML with another root element all give null instead of a
            // report.
            Assert.Null(XmlInterface.ReadXML(""));
            Assert.Null(XmlInterface.ReadXML("Model Checker report"));
            Assert.Null(XmlInterface.ReadXML("<MCSettings Name=\"Office\" />"));
        }

        [Fact]
        public void SummaryListsSectionsAndOnlyTheActiveChecksWithTheirFilters()
        {
            sharedData.InitializeLogging(true);
            string path = Path.Combine(Path.GetTempPath(), "rmc-summary-" + Guid.NewGuid().ToString("N") + ".xml");
            // The &amp; in the name must come out HTML-encoded again in the summary title.
            File.WriteAllText(path, @"<MCSettings Name=""Office &amp; Co"">
  <Heading HeadingText=""Model"">
    <Section SectionName=""1"" Title=""Walls"" IsChecked=""True"">
      <Check CheckName=""Wall Marks"" CheckType=""Custom"">
        <Filter Operator=""And"" Category=""Category"" Property=""OST_Walls"" Condition=""Included"" Value=""True"" />
        <Filter Operator=""Or"" Category=""Parameter"" Property=""Mark"" Condition=""DoesNotContain"" Value=""W-"" />
      </Check>
    </Section>
    <Section SectionName=""2"" Title=""Views"" IsChecked=""False"">
      <Check CheckName=""Hidden Elements"" CheckType=""ViewsWithHiddenElements"" />
    </Section>
  </Heading>
  <Heading HeadingText=""Empty"" />
</MCSettings>");
            ConfigurationVM config = new ConfigurationVM(path);
            HTMLInterface ht = new HTMLInterface();
            Assert.False(ht.ReadErrorSummary, ht.ReadExceptionSummary?.ToString());

            string html = ht.GenerateSummary(config);

            Assert.Contains("Office &amp; Co | Settings Summary", html);
            Assert.Contains("1 - Walls", html);
            Assert.Contains("2 - Views", html);
            Assert.Contains("Wall Marks", html);
            // Section 2 is still listed, but its check is left out because the section is
            // unchecked.
            Assert.DoesNotContain("Hidden Elements", html);
            // A heading with no sections is left out entirely.
            Assert.DoesNotContain("Empty", html);
            var filters = config.Headings[0].Sections[0].Checks[0].Filters;
            Assert.Contains("<li>" + WebUtility.HtmlEncode(filters[0].DisplayText) + "</li>", html);
            // The first filter is listed without its operator; each later one is prefixed with its
            // own.
            Assert.Contains("<li>Or " + WebUtility.HtmlEncode(filters[1].DisplayText) + "</li>", html);
        }
    }
}
