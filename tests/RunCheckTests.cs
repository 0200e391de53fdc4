/*
 * Runs the model checker's general, settings, view, worksharing and location checks against
 * documents built in memory with doc.Add, then asserts what each check wrote into its section.
 * Every check goes through Run, which builds a fresh section and check and passes them in the
 * (check, document, section) order the checks expect. File, Names and Placed are shared helpers:
 * File checks the single primary file result, Names flattens its list items to element names, and
 * Placed gives an element a location, phase and type. The last test stores a whole report in the
 * model through XSManager and reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DORRENO.Revit.ModelChecker.MCCommands;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCForms.Overall;
using Settings = DORRENO.Revit.ModelChecker.MCForms.Overall.Settings;
using Xunit;

namespace RMC.Tests
{
    // The general checks called as Dlg_Progress.CheckSection calls them: (check, document, section).
    public class RunCheckTests
    {
        /// <summary>
        /// Logging is initialised before every check. The result is matched by name because the
        /// check copies the CheckVM's Name into its reporting result, so the name passed here is
        /// the one asserted.
        /// </summary>
        static ReportingResultVM Run(Action<CheckVM, Document, SectionVM> check, Document doc, string name, out SectionVM section)
        {
            sharedData.InitializeLogging(false);
            section = new SectionVM(null) { Name = "1", Title = name };
            check(new CheckVM(null) { Name = name, Description = name + " of the model" }, doc, section);
            // Assert.Single both requires exactly one reporting result and returns it, so a check
            // that reports nothing or reports twice fails here rather than in a later assertion.
            ReportingResultVM result = Assert.Single(section.ReportingResult);
            Assert.Equal(name, result.Name);
            return result;
        }

        /// <summary>
        /// Overload for tests that only inspect the result and never the section's error state.
        /// </summary>
        static ReportingResultVM Run(Action<CheckVM, Document, SectionVM> check, Document doc, string name)
        {
            return Run(check, doc, name, out SectionVM section);
        }

        /// <summary>
        /// Requires exactly one file result, tied to this document's PathName and marked Primary.
        /// </summary>
        static FileResultVM File(ReportingResultVM result, Document doc)
        {
            FileResultVM file = Assert.Single(result.Result);
            Assert.Equal(doc.PathName, file.FilePath);
            Assert.Equal(FileResultVM.FileTypeEnum.Primary, file.FileType);
            return file;
        }

        /// <summary>
        /// Uses Single() without an assertion, so more or fewer than one file result throws. Item
        /// order is kept, which means array comparisons in the tests also check the order the check
        /// produced.
        /// </summary>
        static string[] Names(ReportingResultVM result)
        {
            return result.Result.Single().ListItems.Select(x => x.ElementName).ToArray();
        }

        /// <summary>
        /// Places the element at the origin in the given phase. A null type becomes
        /// InvalidElementId, which is how the level in the worksharing test is placed without a
        /// type.
        /// </summary>
        static T Placed<T>(Document doc, T e, BuiltInCategory cat, Element type, Phase phase) where T : Element
        {
            e.Location = new LocationPoint(new XYZ(0, 0, 0));
            e.CreatedPhaseId = phase.Id;
            doc.Add(e, cat).ChangeTypeId(type == null ? ElementId.InvalidElementId : type.Id);
            return e;
        }

        [Fact]
        public void GeneralChecksReportFileSizeUnusedElementsWarningsAndRasterImages()
        {
            // A GUID in the name gives each run its own temp file. 2 * 1024 * 1024 = 2,097,152
            // bytes, which the check reports as "2 MB".
            string path = Path.Combine(Path.GetTempPath(), "rmc-run-" + Guid.NewGuid().ToString("N") + ".rvt");
            System.IO.File.WriteAllBytes(path, new byte[2 * 1024 * 1024]);
            var doc = new Document(path);
            ReportingResultVM size = Run(General.FileSize, doc, "File Size");
            Assert.Equal("2 MB", File(size, doc).DisplayOverride);
            Assert.Equal("2 MB", size.TotalDisplay);
            // A path with no file behind it gives "*Not Found*" as the display text instead of a
            // size.
            Assert.Equal("*Not Found*", Run(General.FileSize, new Document("/models/missing.rvt"), "File Size").Result[0].DisplayOverride);

            // a family with one used and one unused type, a family none of whose types is used, an unused material
            var phase = doc.Add(new Phase { Name = "New Construction" });
            // Chair A is used by the instance placed below and Chair B is not. Desk's only type is
            // never placed. This is why Desk A is listed, and the Desk family is listed too, while
            // the Chair family is not.
            var chair = doc.Add(new Family { Name = "Chair" });
            var chairA = doc.Add(new FamilySymbol { Name = "Chair A", Family = chair }, BuiltInCategory.OST_Furniture);
            doc.Add(new FamilySymbol { Name = "Chair B", Family = chair }, BuiltInCategory.OST_Furniture);
            doc.Add(new FamilySymbol { Name = "Desk A", Family = doc.Add(new Family { Name = "Desk" }) }, BuiltInCategory.OST_Furniture);
            Placed(doc, new FamilyInstance(), BuiltInCategory.OST_Furniture, chairA, phase);
            doc.Add(new Material { Name = "Glass" }, BuiltInCategory.OST_Materials);
            ReportingResultVM unused = Run(General.Purge, doc, "Unused Elements");
            // The expected items are the two unused types as "Category : Type : Family : Type",
            // the wholly unused family by its bare name, and the unused material as "Materials :
            // Glass". That makes 4 in total.
            Assert.Equal(new[] { "Furniture : Type : Chair : Chair B", "Furniture : Type : Desk : Desk A", "Desk", "Materials : Glass" }, Names(unused));
            Assert.Equal("4", unused.TotalDisplay);

            // Both warnings are listed by their description, in the order they were posted.
            doc.PostFailure(new FailureMessage("Room is not in a properly enclosed region"));
            doc.PostFailure(new FailureMessage("Highlighted walls overlap."));
            ReportingResultVM warnings = Run(General.Warnings, doc, "Warnings");
            Assert.Equal(new[] { "Room is not in a properly enclosed region", "Highlighted walls overlap." }, Names(warnings));
            Assert.True(File(warnings, doc).ShowList);
            Assert.Equal("2", warnings.TotalDisplay);

            // the placed image is listed, its type is not
            doc.Add(new ElementType { Name = "site.png" }, BuiltInCategory.OST_RasterImages);
            // Two elements named site.png are added: an ElementType and a plain Element. Only the
            // Element shows up in the result.
            doc.Add(new Element { Name = "site.png" }, BuiltInCategory.OST_RasterImages);
            ReportingResultVM images = Run(Links.RasterImages, doc, "Raster Images");
            Assert.Equal(new[] { "Raster Images : site.png" }, Names(images));
            Assert.True(images.Result[0].ListItems[0].AllowShow);
        }

        [Fact]
        public void SettingsChecksReportSchemesVolumesStylesProjectInformationAndDesignOptions()
        {
            var doc = new Document("/models/office.rvt");
            doc.Add(new AreaScheme { Name = "Rentable" });
            doc.Add(new AreaScheme { Name = "Gross Building" });
            ReportingResultVM schemes = Run(Settings.AreaSchemes, doc, "Area Schemes");
            // The expected order is the order the schemes were added, not alphabetical.
            Assert.Equal(new[] { "Rentable", "Gross Building" }, Names(schemes));
            Assert.Equal("2", schemes.TotalDisplay);

            // With ComputeVolumes still unset, the result reads "Areas Only". Setting it to true
            // switches the file's display to "Areas and Volumes".
            Assert.Equal("Areas Only", Run(Settings.AreaComputation, doc, "Volumes").TotalDisplay);
            AreaVolumeSettings.GetAreaVolumeSettings(doc).ComputeVolumes = true;
            Assert.Equal("Areas and Volumes", File(Run(Settings.AreaComputation, doc, "Volumes"), doc).DisplayOverride);

            // line styles are the subcategories of Lines, less Revit's railing paths and names like "Sketch>"
            Categories cats = doc.Settings.Categories;
            foreach (string name in new[] { "Thin Lines", "<Hidden>", "Railing Rail Path Lines", "Sketch>" })
                cats.NewSubcategory(cats.get_Item(BuiltInCategory.OST_Lines), name);
            cats.NewSubcategory(cats.get_Item(BuiltInCategory.OST_Walls), "Common Edges");
            // Of the four Lines subcategories, the railing path and "Sketch>" are dropped, and the
            // Walls subcategory is never considered. The expected order differs from the order
            // they were created and matches sorting by name, where '<' comes before 'T'.
            Assert.Equal(new[] { "<Hidden>", "Thin Lines" }, Names(Run(Settings.LineStyles, doc, "Line Styles")));

            // object styles: the categories the model made (an import) with their subcategories
            cats.NewSubcategory(cats.NewCategory("site.dwg"), "Layer 0");
            ReportingResultVM styles = Run(Settings.ObjectStyles, doc, "Object Styles");
            // The import's category comes first, followed by its subcategory indented by two
            // spaces.
            Assert.Equal(new[] { "site.dwg", "  Layer 0" }, Names(styles));

            ProjectInfo info = doc.ProjectInformation;
            info.AddParameter(new Parameter("Project Number", StorageType.String)).Set("P-100");
            info.AddParameter(new Parameter("Storeys", StorageType.Integer)).Set(3);
            info.AddParameter(new Parameter("Extensions.Tracking", StorageType.String) { IsShared = true }).Set("x");
            info.AddParameter(new Parameter("Separator", StorageType.None));
            ReportingResultVM project = Run(Settings.ProjectInformation, doc, "Project Information");
            FileResultVM pf = File(project, doc);
            Assert.True(pf.ShowValues);
            // Only the unshared String and Integer parameters are listed, with the integer shown
            // as "3". The shared parameter and the one with StorageType.None are left out.
            Assert.Equal(new[] { "Project Number=P-100", "Storeys=3" }, pf.ListItems.Select(x => x.ElementName + "=" + x.Value));

            doc.Add(new DesignOption { Name = "Option 2" });
            doc.Add(new DesignOption { Name = "Option 1 (primary)", IsPrimary = true });
            ReportingResultVM options = Run(Settings.DesignOptions, doc, "Design Options");
            // The primary option comes first even though it was added second.
            Assert.Equal(new[] { "Option 1 (primary)", "Option 2" }, Names(options));
            Assert.Equal("2", options.TotalDisplay);
        }

        [Fact]
        public void ViewChecksReportViewsOffSheetsAndHiddenElementCounts()
        {
            var doc = new Document("/models/office.rvt");
            var level1 = doc.Add(new ViewPlan { Name = "Level 1" });
            var level2 = doc.Add(new ViewPlan { Name = "Level 2" });
            var threeD = doc.Add(new View3D { Name = "{3D}" });
            doc.Add(new ViewSchedule { Name = "Door Schedule" });
            doc.Add(new ViewPlan { Name = "Plan Template", IsTemplate = true });
            var sheet = doc.Add(new ViewSheet { Name = "Plans", SheetNumber = "A101" });
            Viewport.Create(doc, sheet.Id, level2.Id, new XYZ(1, 1, 0));
            ReportingResultVM offSheets = Run(Views.ViewsNotOnSheets, doc, "Views Not On Sheets");
            // Level 2 is on a sheet through the viewport. The template, the schedule and the sheet
            // itself are not listed. Each name is prefixed with its view kind, and the order
            // matches sorting by that label.
            Assert.Equal(new[] { "3D View - {3D}", "Floor Plan - Level 1" }, Names(offSheets));
            Assert.Equal("2", offSheets.TotalDisplay);

            // Two walls run from x 0 to 9, at y 0 and y 1.
            var walls = Enumerable.Range(0, 2).Select(i => doc.Add(new Wall { Location = new LocationCurve(Line.CreateBound(new XYZ(0, i, 0), new XYZ(9, i, 0))) }, BuiltInCategory.OST_Walls)).ToList();
            level1.HideElements(walls.Select(w => w.Id).ToList());
            threeD.HideElements(new List<ElementId> { walls[0].Id });
            ReportingResultVM hidden = Run(Views.ViewsHiddenElements, doc, "Hidden Elements");
            FileResultVM hf = File(hidden, doc);
            Assert.True(hf.ShowCountColumn);
            // Level 1 hides both walls and the 3D view hides one. The total of 3 is the sum of the
            // hidden counts, not the number of views.
            Assert.Equal(new[] { "Floor Plan - Level 1:2", "3D View - {3D}:1" }, hf.ListItems.Select(x => x.ElementName + ":" + x.ItemsCount));
            Assert.Equal("3", hidden.TotalDisplay);
        }

        [Fact]
        public void WorksharingChecksListWorksetsAndElementsOnTheLevelAndGridWorkset()
        {
            var plain = new Document("/models/plain.rvt");
            // A document that never had worksharing enabled gets "*Not Workshared*", no items and
            // no section error from both checks. Both calls pass "Worksets" as the name, because
            // Run only checks that the result carries the name it was given.
            foreach (Action<CheckVM, Document, SectionVM> check in new Action<CheckVM, Document, SectionVM>[] { Workshare.Worksets, Workshare.WorksetPlacement })
            {
                FileResultVM notShared = File(Run(check, plain, "Worksets", out SectionVM plainSection), plain);
                Assert.Equal("*Not Workshared*", notShared.DisplayOverride);
                Assert.Empty(notShared.ListItems);
                Assert.False(plainSection.HasError);
            }

            var doc = new Document("/models/office.rvt");
            var phase = doc.Add(new Phase { Name = "New Construction" });
            var wallType = doc.Add(new WallType { Name = "Generic - 200mm" }, BuiltInCategory.OST_Walls);
            var misplaced = Placed(doc, new Wall(), BuiltInCategory.OST_Walls, wallType, phase);
            // The level is placed before worksharing is enabled. Because it is a level, it is
            // expected on the shared workset and is not reported.
            Placed(doc, new Level { Name = "Level 1" }, BuiltInCategory.OST_Levels, null, phase);
            var analytical = Placed(doc, new Element { Name = "Node" }, BuiltInCategory.OST_Walls, wallType, phase);
            // The node keeps the wall type but moves into a category made by the model, and that
            // keeps it out of the placement result.
            analytical.Category = doc.Settings.Categories.NewCategory("Analytical Nodes");
            doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
            Workset.Create(doc, "Architecture");
            // The chained assignment puts both the wall and the node on the workset whose name
            // starts with "Shared".
            misplaced.WorksetId = analytical.WorksetId = new FilteredWorksetCollector(doc).First(w => w.Name.StartsWith("Shared")).Id;
            // This wall is added after worksharing is enabled and is never moved, so it is not
            // expected in the result.
            Placed(doc, new Wall(), BuiltInCategory.OST_Walls, wallType, phase);

            ReportingResultVM worksets = Run(Workshare.Worksets, doc, "Worksets");
            // The expected order is alphabetical, not the order the worksets were created.
            Assert.Equal(new[] { "Architecture", "Shared Levels and Grids", "Workset1" }, Names(worksets));
            Assert.Equal("3", worksets.TotalDisplay);

            ReportingResultVM placement = Run(Workshare.WorksetPlacement, doc, "Workset Placement", out SectionVM section);
            Assert.Equal(new[] { "Walls : Generic - 200mm" }, Names(placement));
            // ElemID carries the misplaced wall's integer id, which ties the listed item back to
            // that element.
            Assert.Equal(misplaced.Id.IntegerValue, placement.Result[0].ListItems[0].ElemID);
            Assert.True(placement.Result[0].ListItems[0].AllowShow);
            Assert.False(section.HasError);

            // no workset named for levels and grids: the section reports an error
            var unnamed = new Document("/models/annex.rvt");
            unnamed.EnableWorksharing("Datums", "Workset1");
            Run(Workshare.WorksetPlacement, unnamed, "Workset Placement", out SectionVM errorSection);
            // The error lives on the section, yet Run still requires one reporting result, so the
            // check reports a result as well as the error.
            Assert.Equal(sharedData.CheckResults.Error, errorSection.Result);
            Assert.StartsWith("The level and grid workset could not be determined", errorSection.ErrorMessage);
        }

        [Fact]
        public void LocationComparerMatchesTwoIdenticalInstancesAtOnePointButNotARotatedOne()
        {
            var doc = new Document("/models/office.rvt");
            var desk = doc.Add(new FamilySymbol { Name = "Desk A", Family = doc.Add(new Family { Name = "Desk" }) }, BuiltInCategory.OST_Furniture);
            // Each call adds a Desk A instance at (3, 4, 0) with the given rotation.
            FamilyInstance At(double rotation)
            {
                var fi = doc.Add(new FamilyInstance { Location = new LocationPoint(new XYZ(3, 4, 0), rotation) }, BuiltInCategory.OST_Furniture);
                fi.ChangeTypeId(desk.Id);
                return fi;
            }
            FamilyInstance first = At(0), twin = At(0), turned = At(Math.PI / 2);
            var comparer = new ElementComparerLocation();

            Assert.True(comparer.Equals(first, twin));
            Assert.Equal(ElementComparerLocation.GetLocationHash(first), ElementComparerLocation.GetLocationHash(twin));
            Assert.False(comparer.Equals(first, turned));
            Assert.NotEqual(ElementComparerLocation.GetLocationHash(first), ElementComparerLocation.GetLocationHash(turned));
            // The comparer treats the two unrotated twins as one element, so Distinct keeps a
            // single one of them.
            Assert.Single(new[] { first, twin }.Distinct(comparer));

            // a room with a boundary and an unplaced room on one level
            var level = doc.Add(new Level { Name = "Level 1" }, BuiltInCategory.OST_Levels);
            var placed = doc.Add(new Autodesk.Revit.DB.Architecture.Room { LevelId = level.Id }, BuiltInCategory.OST_Rooms);
            // The boundary is three segments, (0,0) to (5,0) to (5,5) and back to (0,0). The
            // second room gets no boundary at all.
            placed.AddBoundaryLoop(new Curve[] { Line.CreateBound(new XYZ(0, 0, 0), new XYZ(5, 0, 0)), Line.CreateBound(new XYZ(5, 0, 0), new XYZ(5, 5, 0)), Line.CreateBound(new XYZ(5, 5, 0), new XYZ(0, 0, 0)) });
            var unplaced = doc.Add(new Autodesk.Revit.DB.Architecture.Room { LevelId = level.Id }, BuiltInCategory.OST_Rooms);
            // The two rooms share a level, but one has a boundary and the other has none, so they
            // do not compare as equal.
            Assert.False(comparer.Equals(placed, unplaced));
        }

        [Fact]
        public void ReportOfARunSurvivesStorageInTheModelWithFailuresResultsAndListItems()
        {
            sharedData.InitializeLogging(false);
            var doc = new Document("/models/office.rvt");
            doc.PostFailure(new FailureMessage("Highlighted walls overlap."));
            var result = new CheckResultVM(doc.PathName, "/configs/Office.xml", "1 May 2024 - 10:00");
            var heading = new HeadingVM("Model Health", null, "");
            result.Headings.Add(heading);
            var warnings = new SectionVM(heading) { Name = "1", Title = "Warnings", Description = "" };
            var marks = new SectionVM(heading) { Name = "2", Title = "Marks", Description = "" };
            heading.AddSection(warnings);
            heading.AddSection(marks);
            // Fills the Warnings section through the same check the general tests run, so the
            // stored report holds one reporting result.
            General.Warnings(new CheckVM(null) { Name = "Warnings", Description = "Warnings of the model" }, doc, warnings);
            // as CheckSection reports a custom check's elements, and one that found none
            marks.AddFailure(new ElementData { ID = "42", CategoryName = "Walls", TypeName = "Generic - 200mm", GenericElementName = "Walls : Generic - 200mm" }, "Wall has no mark", true);
            marks.AddFailure("No room tags found");
            var report = new ReportDialogVM();
            report.AddResult(result);

            var manager = new XSManager(new UIDocument(doc));
            Assert.False(manager.StartupError);
            // A different document has no stored report, and reading the field gives an empty
            // string.
            Assert.Equal("", new XSManager(new UIDocument(new Document("/models/other.rvt"))).getFieldData("LastReport"));
            Assert.True(manager.setFieldData("LastReport", XmlInterface.GenerateXML(report)));

            // A fresh XSManager on the same document reads back the text stored above.
            ReportDialogVM read = XmlInterface.ReadXML(new XSManager(new UIDocument(doc)).getFieldData("LastReport"));
            CheckResultVM back = Assert.Single(read.Results);
            Assert.Equal(doc.PathName, back.RevitFile);
            SectionVM[] sections = back.Headings.Single().Sections.ToArray();
            // The Warnings section reads back as a Report result, and the Marks section as Fail.
            Assert.Equal(sharedData.CheckResults.Report, sections[0].Result);
            FileResultVM file = sections[0].ReportingResult.Single().Result.Single();
            Assert.Equal("Highlighted walls overlap.", file.ListItems.Single().ElementName);
            Assert.Equal("1", sections[0].ReportingResult[0].TotalDisplay);
            Assert.Equal(sharedData.CheckResults.Fail, sections[1].Result);
            // The failure that had only a message reads back with "N/A" for both the ID and the
            // element name.
            Assert.Equal(new[] { "42:Walls : Generic - 200mm:Wall has no mark", "N/A:N/A:No room tags found" },
                sections[1].Failures.Select(f => f.FailedElement.ID + ":" + f.FailedElement.GenericElementName + ":" + string.Join("|", f.Failures)));
        }
    }
}
