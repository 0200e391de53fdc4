/*
 * Decides whether two Revit elements occupy the same place. Rooms and spaces are compared by their
 * boundaries, curve-based elements by equal curves, and point-based elements by exact coordinates
 * and rotation; columns must also share a level. GetLocationHash builds a string key for
 * point-based elements from view, category, level, type, coordinates, rotation and flip state, and
 * fixed markers for the other cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;

namespace DORRENO.Revit.ModelChecker.MCCommands {
    public class ElementComparerLocation : IEqualityComparer<Element> {
        #region IEqualityComparer<DBElement> Members

        public bool Equals(Element x, Element y) {
            // && binds tighter than ||, so this reads as (both rooms) or (both spaces); a room
            // paired with a space falls through to the location checks.
            if (x is Room && y is Room || x is Space && y is Space)
                return CheckRoom(x, y);

            // Elements without a location never match, and neither do a view-specific and a
            // non-view-specific element.
            if (x.Location == null || y.Location == null || x.ViewSpecific != y.ViewSpecific)
                return false;

            if (x.Location is LocationCurve && y.Location is LocationCurve) {
                LocationCurve curveFirst = (LocationCurve)x.Location;
                LocationCurve curveSecond = (LocationCurve)y.Location;

                // The curves must come out Equal from Intersect; crossing or partly overlapping
                // curves do not count.
                if (curveFirst.Curve.Intersect(curveSecond.Curve) == SetComparisonResult.Equal)
                    return true;
            } else if (x.Location is LocationPoint && y.Location is LocationPoint) {
                LocationPoint pntFirst = (LocationPoint)x.Location;
                LocationPoint pntSecond = (LocationPoint)y.Location;

                // Coordinates and rotation use exact double equality, so a point that differs by
                // the smallest rounding step counts as a different location.
                if (pntFirst.Point.X == pntSecond.Point.X && pntFirst.Point.Y == pntSecond.Point.Y && pntFirst.Point.Z == pntSecond.Point.Z && pntFirst.Rotation == pntSecond.Rotation) {
                    //Columns can be checked for matching location, but levelid also has to match
                    if (x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns || x.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns) {
                        // Only x's category is tested, so the level rule applies whenever x is a
                        // column.
                        return (x.LevelId.IntegerValue == y.LevelId.IntegerValue);
                    } else {
                        return true;
                    }
                }
            }

            return false;
        }

        public int GetHashCode(Element obj) {
            //Equals matches locations (overlapping curves, rooms on one level), which no hash of one element can follow: Equals decides
            return 0;
        }

        public static Boolean CheckRoom(Element rmX, Element rmY) {

            if (rmX.Id.IntegerValue == rmY.Id.IntegerValue)
                return false;

            //Must be in the same level
            if (rmX.LevelId.IntegerValue != rmY.LevelId.IntegerValue)
                return false;

            //must not be part of a key schedule
            SpatialElement myRX = (SpatialElement)rmX;
            SpatialElement myRY = (SpatialElement)rmY;

            // Continues only when at least one of the two has zero area; two rooms that both have
            // area never match here.
            if (myRX.Area != 0 && myRY.Area != 0)
                return false;

            SpatialElementBoundaryOptions aOptions = new SpatialElementBoundaryOptions();

            // Only the first boundary loop of each room is compared; any further loops are
            // ignored.
            IList<BoundarySegment> rxBoundaries = myRX.GetBoundarySegments(aOptions).FirstOrDefault();
            IList<BoundarySegment> ryBoundaries = myRY.GetBoundarySegments(aOptions).FirstOrDefault();

            //Unplaced or unbounded rooms have no boundary to match
            if (rxBoundaries == null || ryBoundaries == null)
                return false;

            //Turn to true when a match is found
            bool bMatch;    
            // Every segment of the first room must equal some segment of the second. The check
            // runs one way only, so extra segments in the second room do not prevent a match.
            foreach (BoundarySegment aXSeg in rxBoundaries) {
                bMatch = false;
                foreach (BoundarySegment aYSeg in ryBoundaries) {
                    if (aXSeg.GetCurve().Intersect(aYSeg.GetCurve()) == SetComparisonResult.Equal) {
                        bMatch = true;
                        break;
                    }
                }

                if (!bMatch)
                    return false;
            }

            return true;
        }

        public static String GetLocationHash(Element e) {
            if (e is Room || e is Space) {
                // A room or space with no level gets "Skip".
                if (e.LevelId.IntegerValue == ElementId.InvalidElementId.IntegerValue)
                    return "Skip";

                 // Int plus string concatenates, so category id 5 and level id 12 give the key
                 // "512".
                 return e.Category.Id.IntegerValue + e.LevelId.IntegerValue.ToString();
            } else if (e.Location is LocationPoint) {
                LocationPoint pntLocation = (LocationPoint)e.Location;

                //Get the Catecory Id and level Id
                string sCat = (e.Category != null) ? e.Category.Id.IntegerValue.ToString() : "";
                string sID = (e.ViewSpecific) ? e.OwnerViewId.IntegerValue.ToString() : "";
                // The level joins the key only for columns, matching the level test in Equals.
                string sLvl = ((e.Category != null) && (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns || e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)) ? e.LevelId.IntegerValue.ToString() : "";                

                //Hash the base id values, added type id
                string sHash = sID + sCat + sLvl + e.GetTypeId().IntegerValue.ToString();

                //Continue with the location data
                if (pntLocation.Point != null) {
                    sHash += pntLocation.Point.X.ToString();
                    sHash += pntLocation.Point.Y.ToString();
                    sHash += pntLocation.Point.Z.ToString();
                }

                //Groups do not have a rotation (as of 2013)
                if (!(e is Autodesk.Revit.DB.Group)) {
                    // Exceptions from reading the rotation are swallowed, and the key is left
                    // without it.
                    try {
                        sHash += pntLocation.Rotation.ToString();
                    } catch { }
                }

                //Family has some moor complex flipped values
                if (e is FamilyInstance) {
                    FamilyInstance instance = e as FamilyInstance;
                    // Each flip flag is added only when the instance can flip that way, so the
                    // key's length varies with what the family allows.
                    sHash += instance.Mirrored ? "1" : "0";
                    if (instance.CanFlipFacing)
                        sHash += instance.FacingFlipped ? "1" : "0";
                    if (instance.CanFlipHand)
                        sHash += instance.HandFlipped ? "1" : "0";
                    if (instance.CanFlipWorkPlane)
                        sHash += instance.IsWorkPlaneFlipped ? "1" : "0";
                }

                return sHash;
            } else if (e.Location is LocationCurve) {
                // All curve-based elements get this same key, so the key alone does not tell them
                // apart.
                return "Curve Based";
            }

            return "Skip";
        }

        #endregion
    }
}
