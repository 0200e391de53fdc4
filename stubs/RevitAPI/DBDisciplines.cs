// Stand-in for Autodesk Revit's API (RevitAPI.dll: Autodesk.Revit.DB.Architecture, .Structure, .Mechanical,
// .Electrical, .Plumbing, .Events): NOT the real library. Only the classes this project names.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
    public class Railing : Element { }
    public class RailingType : ElementType { }
    public class Stairs : Element { }
    public class StairsType : ElementType { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
    public class Rebar : Element { }
    public class RebarBarType : ElementType { }
    public class AreaReinforcement : Element { }
    public class AreaReinforcementType : ElementType { }
    public class PathReinforcement : Element { }
    public class PathReinforcementType : ElementType { }
    public class FabricArea : Element { }
    public class FabricAreaType : ElementType { }
}

namespace Autodesk.Revit.DB.Electrical
{
    public class CableTray : Element { }
    public class CableTrayType : ElementType { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : Element { }
    public class PipeType : ElementType { }
}

namespace Autodesk.Revit.DB.Events
{
    /// <summary>Base of Revit's database event arguments (the project only names the namespace).</summary>
    public class RevitAPIEventArgs : System.EventArgs { }
}
