/*
 * Converts a ReportDialogVM of model check results to an XML string and back. GenerateXML walks
 * results, headings, sections, failures and reporting results in nested loops, writing each level
 * as an element that carries attribute values. ReadXML parses such text and rebuilds the view
 * models through CreateFileResult, which builds headings, and CreateSection, which rebuilds each
 * section's failures and reporting tables. The reader also accepts a lone Report element without
 * the FileReports root, and a Report whose children are sections with no headings. Attribute names
 * must match on both sides for a round trip to work.
 */
using System;
using System.Linq;
using System.Xml;

namespace DORRENO.Revit.ModelChecker.MCCommon
{
    public static class XmlInterface
    {

        /// <summary>
        /// Builds the tree FileReports &gt; Report &gt; Heading &gt; Section, in which each Section
        /// holds Failures (one ElementData plus its Failure messages) and ReportingResults &gt;
        /// FileResult &gt; ElementReport. All data is stored in attributes, none as element text.
        /// </summary>
        public static string GenerateXML(ReportDialogVM allResults)
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.AppendChild(dec);

            // The root is attached to the document only after all reports are added, so it follows
            // the declaration.
            XmlElement xmlNodeAll = doc.CreateElement("FileReports");
            foreach (CheckResultVM r in allResults.Results)
            {
                XmlElement node = doc.CreateElement("Report");
                XmlAttribute attrFile = doc.CreateAttribute("RevitFile");
                attrFile.Value = r.RevitFile;
                node.Attributes.Append(attrFile);
                XmlAttribute attrRun = doc.CreateAttribute("RunDate");
                // The run date is written as its display string and read back unchanged by
                // CreateFileResult.
                attrRun.Value = r.DateDisplay;
                node.Attributes.Append(attrRun);
                XmlAttribute attrConfig = doc.CreateAttribute("ConfigFile");
                attrConfig.Value = r.ConfigFile;
                node.Attributes.Append(attrConfig);
                
                foreach (HeadingVM heading in r.Headings)
                {
                    XmlElement headNode = doc.CreateElement("Heading");
                    XmlAttribute attrText = doc.CreateAttribute("HeadingText");
                    attrText.Value = heading.HeadingText;
                    headNode.Attributes.Append(attrText);
                    // The heading is appended here and again at the end of the loop.
                    // XmlNode.AppendChild on a node already in the tree moves it, so it still
                    // appears once per heading.
                    node.AppendChild(headNode);
                    foreach (SectionVM s in heading.Sections)
                    {
                        XmlElement sec = doc.CreateElement("Section");
                        XmlAttribute name = doc.CreateAttribute("SectionName");
                        name.Value = s.Name;
                        sec.Attributes.Append(name);
                        XmlAttribute title = doc.CreateAttribute("Title");
                        title.Value = s.Title;
                        sec.Attributes.Append(title);
                        XmlAttribute desc = doc.CreateAttribute("Description");
                        desc.Value = s.Description;
                        sec.Attributes.Append(desc);
                        XmlAttribute result = doc.CreateAttribute("SectionResult");
                        // The enum name, such as Error or Report, is written so that CreateSection
                        // can restore it with Enum.Parse.
                        result.Value = s.Result.ToString();
                        sec.Attributes.Append(result);
                        // ErrorText exists only on sections whose result is Error, which is why
                        // the reader reads it only in that case.
                        if (s.Result == sharedData.CheckResults.Error)
                        {
                            XmlAttribute err = doc.CreateAttribute("ErrorText");
                            err.Value = s.ErrorMessage;
                            sec.Attributes.Append(err);
                        }

                        // A section can hold both failures and reporting results, and failures are
                        // written first.
                        foreach (ElementFailureVM f in s.Failures)
                        {
                            XmlElement failures = doc.CreateElement("Failures");
                            XmlAttribute failurAllow = doc.CreateAttribute("AllowShow");
                            // Booleans are written with bool.ToString, giving True or False, which
                            // bool.Parse accepts when reading back.
                            failurAllow.Value = f.AllowShow.ToString();
                            failures.Attributes.Append(failurAllow);
                            XmlAttribute failureElemId = doc.CreateAttribute("ElemID");
                            // The element id and generic name are written twice, on Failures and
                            // again in ElementData. The reader lets the ElementData child replace
                            // that pair.
                            failureElemId.Value = f.FailedElement.ID;
                            failures.Attributes.Append(failureElemId);
                            XmlAttribute failureElemName = doc.CreateAttribute("ElemName");
                            failureElemName.Value = f.FailedElement.GenericElementName;
                            failures.Attributes.Append(failureElemName);

                            XmlElement elemData = doc.CreateElement("ElementData");
                            XmlAttribute elemDataId = doc.CreateAttribute("ID");
                            elemDataId.Value = f.FailedElement.ID;
                            elemData.Attributes.Append(elemDataId);
                            XmlAttribute elemDataFamily = doc.CreateAttribute("Family");
                            elemDataFamily.Value = f.FailedElement.FamilyName;
                            elemData.Attributes.Append(elemDataFamily);
                            XmlAttribute elemDataType = doc.CreateAttribute("Type");
                            elemDataType.Value = f.FailedElement.TypeName;
                            elemData.Attributes.Append(elemDataType);
                            XmlAttribute elemDataCategory = doc.CreateAttribute("Category");
                            elemDataCategory.Value = f.FailedElement.CategoryName;
                            elemData.Attributes.Append(elemDataCategory);
                            XmlAttribute elemDataGeneric = doc.CreateAttribute("GenericName");
                            elemDataGeneric.Value = f.FailedElement.GenericElementName;
                            elemData.Attributes.Append(elemDataGeneric);
                            XmlAttribute elemDataName = doc.CreateAttribute("Name");
                            elemDataName.Value = f.FailedElement.Name;
                            elemData.Attributes.Append(elemDataName);

                            failures.AppendChild(elemData);
                            // Each failure message becomes its own Failure element after the
                            // ElementData child. CreateSection branches on element name, so it
                            // handles any order of these children.
                            foreach (string fmsg in f.Failures)
                            {
                                XmlElement failure = doc.CreateElement("Failure");
                                XmlAttribute attrFail = doc.CreateAttribute("Description");
                                attrFail.Value = fmsg;
                                failure.Attributes.Append(attrFail);
                                failures.AppendChild(failure);
                            }
                            sec.AppendChild(failures);
                        }

                        foreach (ReportingResultVM rpt in s.ReportingResult)
                        {
                            XmlElement reportResults = doc.CreateElement("ReportingResults");
                            XmlAttribute reportName = doc.CreateAttribute("Name");
                            reportName.Value = rpt.Name;
                            reportResults.Attributes.Append(reportName);
                            XmlAttribute reportDesc = doc.CreateAttribute("Description");
                            reportDesc.Value = rpt.Description;
                            reportResults.Attributes.Append(reportDesc);
                            XmlAttribute total = doc.CreateAttribute("Total");
                            // Total is the already formatted display text, not a number, so it is
                            // restored verbatim.
                            total.Value = rpt.TotalDisplay;
                            reportResults.Attributes.Append(total);
                            foreach (FileResultVM item in rpt.Result)
                            {
                                XmlElement results = doc.CreateElement("FileResult");
                                XmlAttribute path = doc.CreateAttribute("Path");
                                path.Value = item.FilePath;
                                results.Attributes.Append(path);
                                XmlAttribute type = doc.CreateAttribute("Type");
                                // FileType is stored by enum name, and a Total entry is later
                                // rebuilt without its Path or ShowList.
                                type.Value = item.FileType.ToString();
                                results.Attributes.Append(type);
                                XmlAttribute overStr = doc.CreateAttribute("Override");
                                overStr.Value = item.DisplayOverride;
                                results.Attributes.Append(overStr);
                                XmlAttribute showList = doc.CreateAttribute("ShowList");
                                showList.Value = item.ShowList.ToString();
                                results.Attributes.Append(showList);
                                XmlAttribute showCount = doc.CreateAttribute("ShowCount");
                                showCount.Value = item.ShowCountColumn.ToString();
                                results.Attributes.Append(showCount);
                                XmlAttribute showVals = doc.CreateAttribute("ShowValues");
                                showVals.Value = item.ShowValues.ToString();
                                results.Attributes.Append(showVals);
                                foreach (ElementReportVM listItem in item.ListItems)
                                {
                                    XmlElement elemList = doc.CreateElement("ElementReport");
                                    XmlAttribute elename = doc.CreateAttribute("ElementName");
                                    elename.Value = listItem.ElementName;
                                    elemList.Attributes.Append(elename);
                                    XmlAttribute eleID = doc.CreateAttribute("ElementID");
                                    // ElemID and Count are written as integers, and the reader
                                    // parses them with int.Parse.
                                    eleID.Value = listItem.ElemID.ToString();
                                    elemList.Attributes.Append(eleID);
                                    XmlAttribute count = doc.CreateAttribute("Count");
                                    count.Value = listItem.ItemsCount.ToString();
                                    elemList.Attributes.Append(count);
                                    XmlAttribute allow = doc.CreateAttribute("AllowShow");
                                    allow.Value = listItem.AllowShow.ToString();
                                    elemList.Attributes.Append(allow);
                                    XmlAttribute val = doc.CreateAttribute("Value");
                                    val.Value = listItem.Value;
                                    elemList.Attributes.Append(val);
                                    results.AppendChild(elemList);
                                }
                                reportResults.AppendChild(results);
                            }
                            sec.AppendChild(reportResults);
                        }
                        headNode.AppendChild(sec);
                    }
                    node.AppendChild(headNode);
                }
                xmlNodeAll.AppendChild(node);
            }
            doc.AppendChild(xmlNodeAll);

            // InnerXml includes the declaration and the whole tree on one line with no
            // indentation.
            return doc.InnerXml;
        }
        /// <summary>
        /// Returns null when the text is not well-formed XML or holds neither a FileReports nor a
        /// Report element. Only LoadXml is inside the try, so a missing attribute or an unparsable
        /// value in the helpers throws to the caller instead.
        /// </summary>
        public static ReportDialogVM ReadXML(string xmlText)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // text.
            doc.XmlResolver = null;

            try
            {
                doc.LoadXml(xmlText);
            }
            catch //not a valid xml file...
            {
                return null;
            }

            XmlNode allResults = doc.GetElementsByTagName("FileReports").Item(0);
            ReportDialogVM results = new ReportDialogVM();
            if (allResults == null)
            {
                // Without the FileReports root, only the first Report element in the document is
                // read.
                if (doc.GetElementsByTagName("Report").Item(0) == null) return null; //not a report
                results.AddResult(CreateFileResult(doc.GetElementsByTagName("Report").Item(0)));
            }
            else
            {
                // Each child of the root is passed to CreateFileResult as a Report, in document
                // order.
                foreach (XmlNode n in allResults.ChildNodes)
                {
                    results.AddResult(CreateFileResult(n));
                }
            }

            return results;
        }

        /// <summary>
        /// Rebuilds one Section element under heading h. SectionName, Title, Description and
        /// SectionResult must be present, since reading .Value on a missing attribute throws a
        /// NullReferenceException.
        /// </summary>
        private static SectionVM CreateSection(XmlNode n, HeadingVM h)
        {
            SectionVM sec = new SectionVM(null);
            sec.Name = n.Attributes["SectionName"].Value;
            sec.Title = n.Attributes["Title"].Value;
            sec.Description = n.Attributes["Description"].Value;
            sec.Heading = h;
            // Enum.Parse takes the name written by GenerateXML, and an unknown name throws
            // ArgumentException.
            sharedData.CheckResults result = (sharedData.CheckResults)Enum.Parse(typeof(sharedData.CheckResults), n.Attributes["SectionResult"].Value);
            switch (result)
            {
                case sharedData.CheckResults.Error:
                    sec.HasError = true;
                    sec.ErrorMessage = n.Attributes["ErrorText"].Value;
                    break;
                case sharedData.CheckResults.Report:
                    // Only a Report result sets IsExpandedSecondary. Pass and any other value
                    // leave the section as constructed.
                    sec.IsExpandedSecondary = true;
                    break;
                case sharedData.CheckResults.Pass:
                default:
                    break;
            }
            // Children other than Failures and ReportingResults are ignored.
            foreach (XmlNode child in n.ChildNodes)
            {
                if (child.Name == "Failures")
                {
                    ElementFailureVM fail = new ElementFailureVM();
                    // The Failures attributes give a first ElementData holding only the ID and
                    // generic name. An ElementData child, if present, replaces it with a fuller
                    // object.
                    if (child.Attributes["ElemID"] != null && child.Attributes["ElemName"] != null)
                    {
                        fail.FailedElement = new ElementData()
                        {
                            ID = child.Attributes["ElemID"].Value,
                            GenericElementName = child.Attributes["ElemName"].Value
                        };
                    }
                    // AllowShow is required here, unlike ElemID and ElemName.
                    fail.AllowShow = bool.Parse(child.Attributes["AllowShow"].Value);
                    foreach (XmlNode failuresChild in child.ChildNodes)
                    {
                        if (failuresChild.Name == "Failure")
                        {
                            fail.addFailure(failuresChild.Attributes["Description"].Value);
                        }
                        else if (failuresChild.Name == "ElementData")
                        {
                            fail.FailedElement = new ElementData();
                            fail.FailedElement.ID = failuresChild.Attributes["ID"].Value;
                            fail.FailedElement.FamilyName = failuresChild.Attributes["Family"].Value;
                            fail.FailedElement.CategoryName = failuresChild.Attributes["Category"].Value;
                            fail.FailedElement.TypeName = failuresChild.Attributes["Type"].Value;
                            fail.FailedElement.GenericElementName = failuresChild.Attributes["GenericName"].Value;
                            // Name is optional, and when it is absent the element keeps whatever
                            // Name a new ElementData starts with.
                            if (failuresChild.Attributes["Name"] != null) fail.FailedElement.Name = failuresChild.Attributes["Name"].Value;
                        }
                    }
                    // One ElementFailureVM is added per Failures element, even if it has no
                    // Failure messages.
                    sec.AddFailure(fail);
                }
                else if (child.Name == "ReportingResults")
                {
                    ReportingResultVM reportings = new ReportingResultVM(child.Attributes["Name"].Value,
                        child.Attributes["Description"].Value);
                    reportings.TotalDisplay = child.Attributes["Total"].Value;
                    foreach (XmlNode fileNode in child.ChildNodes)
                    {
                        FileResultVM.FileTypeEnum type = (FileResultVM.FileTypeEnum)Enum.Parse
                            (typeof(FileResultVM.FileTypeEnum), fileNode.Attributes["Type"].Value);
                        string showList = fileNode.Attributes["ShowList"].Value;
                        FileResultVM fileResult;
                        // A Total entry uses the parameterless constructor, so its Path and
                        // ShowList attributes are not read. Override, ShowValues and ShowCount are
                        // still read for it.
                        if (type == FileResultVM.FileTypeEnum.Total)
                        {
                            fileResult = new FileResultVM();
                        }
                        else
                        {
                            fileResult = new FileResultVM(fileNode.Attributes["Path"].Value, type, bool.Parse(showList));
                        }
                        fileResult.DisplayOverride = fileNode.Attributes["Override"].Value;
                        fileResult.ShowValues = bool.Parse(fileNode.Attributes["ShowValues"].Value);
                        fileResult.ShowCountColumn = bool.Parse(fileNode.Attributes["ShowCount"].Value);
                        // Every child of a FileResult is read as an ElementReport, and int.Parse
                        // throws FormatException on a non-integer ID or Count.
                        foreach (XmlNode elem in fileNode.ChildNodes)
                        {
                            string elemname = elem.Attributes["ElementName"].Value;
                            int eleID = int.Parse(elem.Attributes["ElementID"].Value);
                            int count = int.Parse(elem.Attributes["Count"].Value);
                            bool allow = bool.Parse(elem.Attributes["AllowShow"].Value);
                            ElementReportVM item = new ElementReportVM(elemname, eleID, count, allow);
                            // Value is set after construction because the constructor takes only
                            // name, id, count and AllowShow.
                            item.Value = elem.Attributes["Value"].Value;
                            fileResult.AddListItem(item);
                        }
                        reportings.AddResult(fileResult);
                    }
                    sec.AddResult(reportings);
                }
            }

            return sec;
        }
        /// <summary>
        /// Builds one Report's CheckResultVM from its RevitFile, RunDate and ConfigFile attributes
        /// and its child elements.
        /// </summary>
        private static CheckResultVM CreateFileResult(XmlNode nd)
        {
            string revitFile = nd.Attributes["RevitFile"].Value;
            string runDate = nd.Attributes["RunDate"].Value;
            string configFile = nd.Attributes["ConfigFile"].Value;
            CheckResultVM res = new CheckResultVM(revitFile, configFile, runDate);
            // The first child decides the layout. An empty Report, or one whose first child is
            // Heading, is read as Heading > Section, so a run with no sections yields no headings.
            if (nd.ChildNodes.Count == 0 || nd.ChildNodes[0].Name == "Heading") //a run of no sections has no headings
            {
                foreach (XmlNode headingNode in nd.ChildNodes)
                {
                    // Only the heading text is read, and the other constructor arguments are fixed
                    // as null and an empty string.
                    HeadingVM head = new HeadingVM(headingNode.Attributes["HeadingText"].Value, null, "");
                    foreach (XmlNode section in headingNode.ChildNodes)
                    {
                        head.AddSection(CreateSection(section, head));
                    }
                    // Headings are added in document order, each after all its sections are built.
                    res.Headings.Add(head);
                }
            }
            else // it's an attachment F
            {
                // Otherwise each direct child is taken as a Section, and all of them go under one
                // heading with this fixed text. The result therefore keeps the Heading > Section
                // shape that GenerateXML writes.
                HeadingVM head = new HeadingVM("Attachment F Sections",null, "");
                foreach (XmlNode section in nd.ChildNodes)
                {
                    head.AddSection(CreateSection(section, head));
                }
                res.Headings.Add(head);
            }
            return res;
        }
    }
}
