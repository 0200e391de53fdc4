/*
 * Turns the view models of a check run, or of a configuration, into HTML pages by filling marker
 * comments in two template files. Both templates are read once, when the object is made. A tab
 * list built with GenerateTab is passed into GenerateReport for each checked file, while
 * GenerateSummary builds the settings page of a configuration. ClipboardHTML wraps any finished
 * page for the clipboard, and SaveFile writes it to disk. Text taken from the models goes through
 * HtmlEncode before it is placed in the page.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    /// <summary>
    /// Builds the HTML exports (report and configuration summary) from the templates in the template folder.
    /// </summary>
    public class HTMLInterface
    {
        /// <summary>
        /// Module code passed to the log with each message from this class.
        /// </summary>
        private const string modCode = "Html";

        /// <summary>
        /// These stay empty when a read fails. Replace on an empty template finds no markers, so
        /// the matching Generate method then returns an empty string.
        /// </summary>
        string _reportTemplate = string.Empty;
        string _summaryTemplate = string.Empty;

        /// <summary>
        /// Reads the report and summary templates; a failed read is kept in the ReadError/ReadException pairs.
        /// </summary>
        public HTMLInterface()
        {
            // The two reads are separate, so one missing template does not stop the other from
            // loading. Nothing is thrown to the caller, who must check the ReadError flags
            // instead.
            try
            {
                _reportTemplate = File.ReadAllText(Path.Combine(sharedData.SetupInfo.TemplateFolder, "ReportTemplate.html"));
            }
            catch (Exception ex)
            {
                ReadErrorReport = true;
                ReadExceptionReport = ex;
            }
            try
            {
                _summaryTemplate = File.ReadAllText(Path.Combine(sharedData.SetupInfo.TemplateFolder, "SummaryTemplate.html"));
            }
            catch (Exception ex)
            {
                ReadErrorSummary = true;
                ReadExceptionSummary = ex;
            }
        }

        /// <summary>
        /// Set only in the constructor: each ReadError flag marks a failed read, and the
        /// ReadException beside it holds the cause.
        /// </summary>
        public bool ReadErrorReport { get; private set; }
        public Exception ReadExceptionReport { get; private set; }
        public bool ReadErrorSummary { get; private set; }
        public Exception ReadExceptionSummary { get; private set; }

        /// <summary>
        /// One tab of the report's file list: the active file is marked, the others link to their own report file.
        /// </summary>
        public string GenerateTab(CheckResultVM check, bool active)
        {
            // The active tab is bold and has no link, since it is the page being shown.
            if (active)
                return "<li class=\"active\"><strong>" + Encode(check.DisplayName) + "</strong></li>\n";
            // The link target is the display name, percent-escaped, plus .html; for example My
            // Model becomes My%20Model.html. The link resolves only if that page sits in the same
            // folder under that exact name.
            return "<li><a href=\"" + Encode(Uri.EscapeDataString(check.DisplayName) + ".html") + "\">" + Encode(check.DisplayName) + "</a></li>\n";
        }

        /// <summary>
        /// The report page of one checked file.
        /// </summary>
        public string GenerateReport(CheckResultVM check, string tabsHtml)
        {
            // The body is built heading by heading, then section by section with its failures and
            // reporting tables, and is dropped in at the Headings marker.
            StringBuilder body = new StringBuilder();
            foreach (HeadingVM heading in check.Headings)
            {
                body.Append("<h2>" + Encode(heading.HeadingText) + "</h2>\n");
                foreach (SectionVM section in heading.Sections)
                {
                    body.Append("<h3>" + Encode(section.NameTitleText) + "</h3>\n");
                    body.Append("<p>" + Encode(section.Description) + "</p>\n");
                    // The result is an enum name, so it is written without encoding.
                    body.Append("<p>Result: " + section.Result.ToString() + "</p>\n");
                    // The pre tag keeps the line breaks of the error message.
                    if (section.Result == sharedData.CheckResults.Error)
                        body.Append("<pre>" + Encode(section.ErrorMessage) + "</pre>\n");
                    // This builds a nested list: each failed element, then the messages for that
                    // element beneath it.
                    if (section.HasFailures)
                    {
                        body.Append("<p>" + Encode(section.FailText) + "</p>\n<ul>\n");
                        foreach (ElementFailureVM fail in section.Failures)
                        {
                            body.Append("<li>" + Encode(ElementText(fail.FailedElement)) + "\n<ul>\n");
                            foreach (string message in fail.Failures)
                                body.Append("<li>" + Encode(message) + "</li>\n");
                            body.Append("</ul></li>\n");
                        }
                        body.Append("</ul>\n");
                    }
                    foreach (ReportingResultVM report in section.ReportingResult)
                    {
                        body.Append("<h4>" + Encode(report.Name) + "</h4>\n");
                        body.Append("<p>" + Encode(report.Description) + "</p>\n");
                        // The Total line appears only when the report has a total to show.
                        if (!string.IsNullOrEmpty(report.TotalDisplay))
                            body.Append("<p>Total: " + Encode(report.TotalDisplay) + "</p>\n");
                        body.Append("<table>\n");
                        foreach (FileResultVM file in report.Result)
                        {
                            body.Append("<tr><td>" + Encode(file.FileDisplay) + "</td><td>" + Encode(file.SummaryDisplay) + "</td></tr>\n");
                            // An item list is added only when ShowList is set. The count and the
                            // value are appended to each item name as the flags ask, for example
                            // Walls (3): 2.5.
                            if (file.ShowList)
                            {
                                body.Append("<tr><td colspan=\"2\"><ul>\n");
                                foreach (ElementReportVM item in file.ListItems)
                                {
                                    string text = item.ElementName;
                                    if (file.ShowCountColumn)
                                        text += " (" + item.ItemsCount + ")";
                                    if (file.ShowValues)
                                        text += ": " + item.Value;
                                    body.Append("<li>" + Encode(text) + "</li>\n");
                                }
                                body.Append("</ul></td></tr>\n");
                            }
                        }
                        body.Append("</table>\n");
                    }
                }
            }

            // Replace swaps every occurrence of each marker, and any marker missing from the
            // template is simply not filled. tabsHtml goes in unencoded because GenerateTab has
            // already produced HTML.
            return _reportTemplate
                .Replace("<!--Title-->", Encode(check.DisplayName))
                .Replace("<!--Tabs-->", tabsHtml)
                .Replace("<!--File-->", Encode(check.RevitFile))
                .Replace("<!--Date-->", Encode(check.DateDisplay))
                .Replace("<!--Configuration-->", Encode(check.ConfigFile))
                .Replace("<!--PassPercent-->", Encode(check.PassPercentText))
                .Replace("<!--PassBreakdown-->", Encode(check.PassBreakdown))
                .Replace("<!--ReportCount-->", Encode(check.ReportCount))
                .Replace("<!--ErrorCount-->", Encode(check.ErrorCount))
                .Replace("<!--Headings-->", body.ToString());
        }

        /// <summary>
        /// The settings summary of a configuration: its headings, sections and active checks with their filters.
        /// </summary>
        public string GenerateSummary(ConfigurationVM config)
        {
            // Same layout as the report, built from the summary headings and sections and from
            // each active check with its filters.
            StringBuilder body = new StringBuilder();
            foreach (HeadingVM heading in config.SummaryHeadings)
            {
                body.Append("<h2>" + Encode(heading.HeadingText) + "</h2>\n");
                body.Append("<p>" + Encode(heading.Description) + "</p>\n");
                foreach (SectionVM section in heading.SummarySections)
                {
                    body.Append("<h3>" + Encode(section.NameTitleText) + "</h3>\n");
                    body.Append("<p>" + Encode(section.Description) + "</p>\n");
                    body.Append("<p>" + Encode(section.CheckSummary) + "</p>\n");
                    foreach (CheckVM check in section.ActiveChecks)
                    {
                        body.Append("<h4>" + Encode(check.Name) + "</h4>\n");
                        body.Append("<p>" + Encode(check.Description) + "</p>\n");
                        if (check.Filters.Count > 0)
                        {
                            body.Append("<ul>\n");
                            foreach (FilterVM filter in check.Filters)
                                body.Append("<li>" + Encode((filter.ShowOperator ? filter.Operator.ToString() + " " : "") + filter.DisplayText) + "</li>\n");
                            body.Append("</ul>\n");
                        }
                    }
                }
            }

            // A template lacking a marker just keeps the unfilled spots as they are.
            return _summaryTemplate
                .Replace("<!--Title-->", Encode(config.SummaryTitle))
                .Replace("<!--Configuration-->", Encode(config.FileDisplay))
                .Replace("<!--Headings-->", body.ToString());
        }

        /// <summary>
        /// Wraps html in the Windows clipboard "HTML Format": a header giving the byte offsets (UTF-8) of the
        /// html and of the fragment (the body's content) marked by StartFragment/EndFragment comments.
        /// </summary>
        public string ClipboardHTML(string html)
        {
            // Each offset is padded to ten digits, so the header has the same length whatever
            // numbers go in. That lets its size be measured with zeros first.
            const string header = "Version:0.9\r\nStartHTML:{0:0000000000}\r\nEndHTML:{1:0000000000}\r\nStartFragment:{2:0000000000}\r\nEndFragment:{3:0000000000}\r\n";
            const string startMark = "<!--StartFragment-->";
            const string endMark = "<!--EndFragment-->";

            // The fragment is what lies between the end of the opening body tag and the closing
            // body tag. With no body tag it starts at 0, and with no closing tag, or one found
            // before the start, it runs to the end.
            int bodyTag = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            int fragStart = bodyTag < 0 ? 0 : html.IndexOf('>', bodyTag) + 1;
            int fragEnd = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            if (fragEnd < fragStart)
                fragEnd = html.Length;

            // The fragment markers are added to the text here, so their bytes are counted in
            // before and after.
            string before = html.Substring(0, fragStart) + startMark;
            string fragment = html.Substring(fragStart, fragEnd - fragStart);
            string after = endMark + html.Substring(fragEnd);

            // StartHTML is the header's byte length, and each later offset adds the UTF-8 byte
            // count of the next part, because the format counts bytes, not characters. The header
            // is 105 bytes, so a before part of 200 bytes gives StartFragment 305.
            int startHtml = Encoding.UTF8.GetByteCount(string.Format(header, 0, 0, 0, 0));
            int startFragment = startHtml + Encoding.UTF8.GetByteCount(before);
            int endFragment = startFragment + Encoding.UTF8.GetByteCount(fragment);
            int endHtml = endFragment + Encoding.UTF8.GetByteCount(after);

            // The values follow the placeholder order: StartHTML, EndHTML, StartFragment,
            // EndFragment.
            return string.Format(header, startHtml, endHtml, startFragment, endFragment) + before + fragment + after;
        }

        /// <summary>
        /// Writes html to a file (UTF-8); a failure is logged, the callers then find no file to open.
        /// </summary>
        public void SaveFile(string html, string path)
        {
            // No exception leaves SaveFile; a failure shows only in the log.
            try
            {
                File.WriteAllText(path, html, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                sharedData.Log.AddLine("Failed to save html file " + path + ": " + ex.Message, modCode, false);
            }
        }

        /// <summary>
        /// Escapes the characters that are special in HTML text.
        /// </summary>
        static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        /// <summary>
        /// The result is either the ID with the generic name, or the ID with the category, family,
        /// type and name joined by " : " with empty parts dropped, for example 123: Walls : Basic
        /// Wall : Generic.
        /// </summary>
        static string ElementText(ElementData elem)
        {
            if (elem.ShowGeneric)
                return elem.ID + ": " + elem.GenericElementName;
            return elem.ID + ": " + string.Join(" : ", new string[] { elem.CategoryName, elem.FamilyName, elem.TypeName, elem.Name }.Where(x => !string.IsNullOrEmpty(x)));
        }
    }
}
