/*
 * Checks that ObjectRetrieval.GetAllByCategory, asked for wall instances only, returns the
 * document's two walls in the order they were added. The document also holds a wall type and a
 * door hosted on the first wall, and neither may be returned.
 */
using System.Linq;
using Autodesk.Revit.DB;
using DORRENO.Revit.ModelChecker.MCForms;
using Xunit;

namespace RMC.Tests
{
    public class RevitModelTests
    {
        [Fact]
        public void GetAllByCategoryReturnsExactlyThePlacedWalls()
        {
            var doc = new Document("/models/office.rvt");
            var wallType = doc.Add(new WallType { Name = "Generic - 200mm" }, BuiltInCategory.OST_Walls);
            var doorType = doc.Add(new FamilySymbol { Name = "915 x 2134mm", Family = doc.Add(new Family { Name = "Single-Flush" }) }, BuiltInCategory.OST_Doors);
            var walls = Enumerable.Range(0, 2).Select(i =>
            {
                var wall = doc.Add(new Wall { Location = new LocationCurve(Line.CreateBound(new XYZ(0, i * 10, 0), new XYZ(20, i * 10, 0))) }, BuiltInCategory.OST_Walls);
                wall.ChangeTypeId(wallType.Id);
                return wall;
            }).ToList();
            var door = doc.Add(new FamilyInstance { Host = walls[0], Location = new LocationPoint(new XYZ(5, 0, 0)) }, BuiltInCategory.OST_Doors);
            door.ChangeTypeId(doorType.Id);

            // InstanceOnly leaves the wall type out, and the hosted door belongs to another
            // category.
            var found = ObjectRetrieval.GetAllByCategory(BuiltInCategory.OST_Walls, ObjectRetrieval.ObjectHeirarchy.InstanceOnly, doc, false, true, ObjectRetrieval.ViewOption.Any);

            // The ids are compared in sequence, so the result order must match the order the walls
            // were added.
            Assert.Equal(walls.Select(w => w.Id.IntegerValue), found.Select(e => e.Id.IntegerValue));
        }
    }
}
