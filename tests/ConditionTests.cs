/*
 * Tests sharedRevit.CheckConditionMatch, which judges one element against one FilterVM condition,
 * and sharedRevit.GetApiParameterValue. The constructor builds a document with one wall. The
 * wall's type carries a Fire Rating parameter, and the wall itself carries mark, size, structural
 * and comment parameters. The Facts read that shared wall through the Match helper. Match fills a
 * FilterVM that has no parent and passes the document, so a condition can read the element's type
 * or, with the host flag, the host's parameters.
 */
using Autodesk.Revit.DB;
using DORRENO.Revit.ModelChecker.MCCommon;
using DORRENO.Revit.ModelChecker.MCCommon.ViewModel;
using DORRENO.Revit.ModelChecker.MCForms;
using Xunit;

namespace RMC.Tests
{
    // sharedRevit.CheckConditionMatch: the parameter and host parameter filters of a custom check.
    public class ConditionTests
    {
        readonly Document doc = new Document("/models/office.rvt");
        readonly Wall wall;

        public ConditionTests()
        {
            sharedData.InitializeLogging(false);
            var type = doc.Add(new WallType { Name = "Generic - 200mm" }, BuiltInCategory.OST_Walls);
            type.AddParameter(new Parameter("Fire Rating", StorageType.String)).Set("1 HR");
            wall = doc.Add(new Wall(), BuiltInCategory.OST_Walls);
            wall.ChangeTypeId(type.Id);
            wall.AddParameter(new Parameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", StorageType.String)).Set("W-101");
            // Stored a hair above 0.65625 so equality only passes if doubles are rounded before
            // comparing: 0.65625 then matches, while 0.6563 still counts as different.
            wall.AddParameter(new Parameter("Width", StorageType.Double)).Set(0.656250001);
            wall.AddParameter(new Parameter("Height", StorageType.Double)).Set(10.0);
            wall.AddParameter(new Parameter("Unconnected Height", StorageType.Double)).Set(10.0);
            // An integer 1 here is what both the Yes and the true values in the equality test must
            // read as.
            wall.AddParameter(new Parameter("Structural", StorageType.Integer)).Set(1);
            // An empty string, so the parameter exists but holds no value; HasValue and HasNoValue
            // rely on this differing from a parameter the wall lacks.
            wall.AddParameter(new Parameter("Comments", StorageType.String)).Set("");
        }

        /// <summary>
        /// e defaults to the shared wall; host asks the check to read the parameter from the
        /// element's host instead of the element.
        /// </summary>
        bool Match(string property, FilterVM.Conditions condition, string value, Element e = null, bool host = false)
        {
            return sharedRevit.CheckConditionMatch(e ?? wall, new FilterVM(null) { Property = property, Condition = condition, Value = value }, doc, host);
        }

        [Fact]
        public void EqualityRoundsDoublesReadsYesNoAndNumbersCompare()
        {
            Assert.True(Match("Width", FilterVM.Conditions.Equal, "0.65625"));
            Assert.False(Match("Width", FilterVM.Conditions.NotEqual, "0.65625"));
            Assert.True(Match("Width", FilterVM.Conditions.NotEqual, "0.6563"));
            // The built-in name ALL_MODEL_MARK reaches the same parameter as its display name
            // Mark.
            Assert.True(Match("ALL_MODEL_MARK", FilterVM.Conditions.Equal, "W-101"));
            Assert.True(Match("Structural", FilterVM.Conditions.Equal, "Yes"));
            Assert.False(Match("Structural", FilterVM.Conditions.NotEqual, "true"));
            // A parameter the wall lacks never equals any value.
            Assert.False(Match("Missing", FilterVM.Conditions.Equal, "W-101"));

            Assert.True(Match("Height", FilterVM.Conditions.GreaterThan, "9.5"));
            Assert.False(Match("Height", FilterVM.Conditions.LessThan, "10"));
            Assert.True(Match("Height", FilterVM.Conditions.GreaterOrEqual, "10"));
            // 10 is at most 10.000001, so this passes; against 9.99 on the next line it fails.
            Assert.True(Match("Height", FilterVM.Conditions.LessOrEqual, "10.000001"));
            Assert.False(Match("Height", FilterVM.Conditions.LessOrEqual, "9.99"));

            // A unit chosen in the wizard converts the typed number to feet; a Length value already holds feet.
            bool InUnits(string value, FilterVM.ValidationTypes validation = FilterVM.ValidationTypes.None) => sharedRevit.CheckConditionMatch(wall, new FilterVM(null)
            { Property = "Width", Condition = FilterVM.Conditions.GreaterOrEqual, Value = value, Unit = UnitConverter.Units.Millimeters, UnitClass = UnitConverter.UnitClasses.Length, Validation = validation }, doc);
            // 150 mm is about 0.49 ft and 300 mm about 0.98 ft, so the 0.65625 ft width is at
            // least the first and below the second.
            Assert.True(InUnits("150"));
            Assert.False(InUnits("300"));
            // With Length validation, 0.7 is taken as feet, not millimetres, and 0.65625 is below
            // it.
            Assert.False(InUnits("0.7", FilterVM.ValidationTypes.Length));
        }

        [Fact]
        public void TextDefinedEmptyAndPatternConditionsAlsoReadTheTypesParameters()
        {
            Assert.True(Match("Mark", FilterVM.Conditions.Contains, "W-"));
            Assert.False(Match("Mark", FilterVM.Conditions.DoesNotContain, "W-"));
            // Fire Rating is set only on the wall type, so Contains must find it through the type.
            Assert.True(Match("Fire Rating", FilterVM.Conditions.Contains, "HR"));

            Assert.True(Match("Mark", FilterVM.Conditions.Defined, "True"));
            Assert.False(Match("Missing", FilterVM.Conditions.Defined, "True"));
            // Value False inverts Defined, so a missing parameter then matches.
            Assert.True(Match("Missing", FilterVM.Conditions.Defined, "False"));
            Assert.True(Match("Missing", FilterVM.Conditions.Undefined, "True"));
            Assert.False(Match("Mark", FilterVM.Conditions.Undefined, "True"));

            Assert.True(Match("Mark", FilterVM.Conditions.HasValue, "True"));
            // The empty Comments string counts as having no value.
            Assert.False(Match("Comments", FilterVM.Conditions.HasValue, "True"));
            Assert.True(Match("Comments", FilterVM.Conditions.HasNoValue, "True"));
            Assert.True(Match("Mark", FilterVM.Conditions.HasNoValue, "False"));
            // HasNoValue needs the parameter to exist; a missing one fails instead of matching.
            Assert.False(Match("Missing", FilterVM.Conditions.HasNoValue, "True"));

            Assert.True(Match("Mark", FilterVM.Conditions.Matches, @"^W-\d{3}$"));
            Assert.False(Match("Mark", FilterVM.Conditions.Matches, "^D-"));
        }

        [Fact]
        public void ParameterMatchesAnotherParameterOrTheHostsParameter()
        {
            // Height and Unconnected Height both hold 10, so they match; Width holds about 0.656
            // and does not.
            Assert.True(Match("Height", FilterVM.Conditions.MatchesParameter, "Unconnected Height"));
            Assert.False(Match("Height", FilterVM.Conditions.DoesNotMatchParameter, "Unconnected Height"));
            Assert.True(Match("Height", FilterVM.Conditions.DoesNotMatchParameter, "Width"));
            // Naming a parameter the wall lacks gives no match.
            Assert.False(Match("Height", FilterVM.Conditions.MatchesParameter, "Missing"));

            var door = doc.Add(new FamilyInstance { Host = wall }, BuiltInCategory.OST_Doors);
            door.AddParameter(new Parameter(BuiltInParameter.ALL_MODEL_MARK, "Mark", StorageType.String)).Set("D-1");
            // With the host flag, the door is judged by its host wall's W-101 mark; without it, by
            // its own D-1.
            Assert.True(Match("Mark", FilterVM.Conditions.Equal, "W-101", door, true));
            Assert.False(Match("Mark", FilterVM.Conditions.Equal, "W-101", door));
            // A door with no host has nothing to read, so even Defined fails.
            Assert.False(Match("Mark", FilterVM.Conditions.Defined, "True", doc.Add(new FamilyInstance(), BuiltInCategory.OST_Doors), true));
        }

        [Fact]
        public void ApiPropertyValueIsEmptyWhenMissingOrNull()
        {
            // API property values come back as strings; here a bool comes back as False.
            Assert.Equal("False", sharedRevit.GetApiParameterValue(wall, "ViewSpecific"));
            Assert.Equal("", sharedRevit.GetApiParameterValue(wall, "Missing"));
            Assert.Equal("", sharedRevit.GetApiParameterValue(new Element(), "Category"));
        }
    }
}
