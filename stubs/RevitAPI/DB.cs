// Stand-in for Autodesk Revit's API (RevitAPI.dll, namespace Autodesk.Revit.DB): NOT the real library.
// Written from the calls this project makes; everything lives in memory.
//
// Stand-in API for building a model (tests and the host example; Revit itself has no such members):
//   new Document(path[, application])      an empty document; it is listed in application.Documents
//   doc.Add(element[, builtInCategory])     puts an element in the document, gives it an Id; returns it
//   element setters: Name, Category, Location, LevelId, OwnerViewId, GroupId, CreatedPhaseId,
//     DemolishedPhaseId, DesignOption, WorksetId, ChangeTypeId(id), AddParameter(parameter),
//     Paint(materialId), SetExternalFileReference(reference); View.HideElements, Viewport.Create
//   new Parameter(name, storageType) / new Parameter(builtInParameter, name, storageType), then Set(value)
//   doc.PostFailure(new FailureMessage(text))  a warning; doc.GetWarnings() and PerformanceAdviser list them
//   doc.Settings.Categories.NewSubcategory(parent, name) (makes its GraphicsStyle too), NewCategory(name)
//   doc.EnableWorksharing(levelsAndGridsWorkset, userWorkset), Workset.Create(doc, name)
//   class setters: FamilySymbol.Family, Family.IsInPlace, FamilyInstance.Host/Room/Space/StructuralType/flips,
//     WallType.Kind, HostObjAttributes.SetCompoundStructure, Level.Elevation, View.ViewType/IsTemplate,
//     ViewSheet.SheetNumber, ViewFamilyType.ViewFamily, Material.AppearanceAssetId, DesignOption.IsPrimary,
//     GraphicsStyle.GraphicsStyleCategory, SpatialElement.Number/AddBoundaryLoop
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    /// <summary>Revit's category ids (the numbers are Revit's).</summary>
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011, OST_Windows = -2000014, OST_Doors = -2000023, OST_Floors = -2000032, OST_Roofs = -2000035,
        OST_Ceilings = -2000038, OST_Lines = -2000051, OST_Furniture = -2000080, OST_IOSModelGroups = -2000095,
        OST_Columns = -2000100, OST_Stairs = -2000120, OST_StairsRailing = -2000126, OST_GenericAnnotation = -2000150,
        OST_GenericModel = -2000151, OST_Rooms = -2000160, OST_CurtainWallPanels = -2000170, OST_CurtainWallMullions = -2000171,
        OST_Grids = -2000220, OST_Levels = -2000240, OST_Dimensions = -2000260, OST_Views = -2000279, OST_TextNotes = -2000300,
        OST_Viewports = -2000510, OST_RasterImages = -2000560, OST_Materials = -2000700, OST_Casework = -2001000,
        OST_ElectricalEquipment = -2001040, OST_ElectricalFixtures = -2001060, OST_LightingFixtures = -2001120,
        OST_MechanicalEquipment = -2001140, OST_PlumbingFixtures = -2001160, OST_StructuralFoundation = -2001300,
        OST_StructuralFraming = -2001320, OST_StructuralColumns = -2001330, OST_SpecialityEquipment = -2001350,
        OST_Sheets = -2003100, OST_ProjectInformation = -2003101, OST_Areas = -2003200, OST_Mass = -2003400,
        OST_MEPSpaces = -2003600, OST_DuctCurves = -2008000, OST_PipeCurves = -2008044, OST_CableTray = -2008130,
        OST_Rebar = -2009000,
        OST_DetailComponents = -2002000, OST_DuctTerminal = -2008013, OST_CommunicationDevices = -2008081, OST_Sprinklers = -2008099, OST_Conduit = -2008132,
    }

    /// <summary>Revit's built-in parameter ids (the numbers are Revit's; the code also casts other numbers).</summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_MARK = -1001203,
        VIEWPORT_SHEET_NUMBER = -1005500,
        PHASE_CREATED = -1012101,
        PHASE_DEMOLISHED = -1012102,
        DESIGN_OPTION_ID = -1013201,
    }

    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }
    public enum ElementOnPhaseStatus { None = 0, Past = 1, Existing = 2, Demolished = 3, New = 4, Future = 5, NotApplicable = 6, Temporary = 7 }
    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }
    public enum ViewType { Undefined = 0, FloorPlan = 1, CeilingPlan = 2, Elevation = 3, ThreeD = 4, Schedule = 5, DrawingSheet = 6, ProjectBrowser = 7, Report = 8, DraftingView = 10, Legend = 11, SystemBrowser = 12, EngineeringPlan = 115, AreaPlan = 116, Section = 117, Detail = 118, CostReport = 119, LoadsReport = 120, PresureLossReport = 121, ColumnSchedule = 122, PanelSchedule = 123, Walkthrough = 124, Rendering = 125, Internal = 214 }
    public enum ViewFamily { Invalid = 101, ThreeDimensional, Walkthrough, ImageView, Schedule, CostReport, Sheet, Drafting, Legend, FloorPlan, CeilingPlan, AreaPlan, StructuralPlan, Section, Elevation, Detail, GraphicalColumnSchedule, PanelSchedule, LoadsReport, PressureLossReport, QuantityTakeoff }
    public enum SetComparisonResult { Disjoint = 4, Overlap = 8, Subset = 16, Superset = 32, Equal = 64 }
    public enum WorksetKind { OtherWorkset = 0, UserWorkset = 1, FamilyWorkset = 2, StandardWorkset = 3, ViewWorkset = 4 }
    public enum ExternalFileReferenceType { CADLink, DWFMarkup, Decal, RevitLink, KeynoteTable, AssemblyCodeTable }
    public enum TransactionStatus { Uninitialized = 0, Started = 1, RolledBack = 2, Committed = 3, Pending = 4, Error = 5, Proceed = 6 }

    public class ElementId : IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory id) : this((int)id) { }
        public ElementId(BuiltInParameter id) : this((int)id) { }
        public int IntegerValue { get; }
        public override bool Equals(object obj) { return obj is ElementId other && other.IntegerValue == IntegerValue; }
        public override int GetHashCode() { return IntegerValue; }
        public int CompareTo(ElementId other) { return IntegerValue.CompareTo(other.IntegerValue); }
        public override string ToString() { return IntegerValue.ToString(); }
        public static bool operator ==(ElementId a, ElementId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }

    public class WorksetId
    {
        public static readonly WorksetId InvalidWorksetId = new WorksetId(-1);
        public WorksetId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public override bool Equals(object obj) { return obj is WorksetId other && other.IntegerValue == IntegerValue; }
        public override int GetHashCode() { return IntegerValue; }
        public override string ToString() { return IntegerValue.ToString(); }
        public static bool operator ==(WorksetId a, WorksetId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(WorksetId a, WorksetId b) { return !(a == b); }
    }

    public class Element
    {
        readonly List<Parameter> parameters = new List<Parameter>();
        readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        readonly List<ElementId> paintedMaterials = new List<ElementId>();
        ElementId typeId = ElementId.InvalidElementId;
        ExternalFileReference externalFileReference;

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public virtual string Name { get; set; } = string.Empty;
        public Category Category { get; set; }
        public Location Location { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public bool ViewSpecific { get { return OwnerViewId != ElementId.InvalidElementId; } }
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
        public DesignOption DesignOption { get; set; }
        public WorksetId WorksetId { get; set; } = WorksetId.InvalidWorksetId;

        public ElementId GetTypeId() { return typeId; }
        /// <summary>
        /// Takes any id at any time, with no check for an open transaction or that the id names a
        /// type suited to the element; in Revit, changing an element's type outside a transaction
        /// throws ModificationOutsideTransactionException.
        /// </summary>
        public ElementId ChangeTypeId(ElementId typeId) { this.typeId = typeId; return typeId; }

        /// <summary>Stored parameters, then the built-in ones Revit derives from the element's state
        /// (phases and design option of placed elements, the sheet number of a view).</summary>
        public ParameterSet Parameters { get { return new ParameterSet(parameters.Concat(DerivedParameters())); } }
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return parameterId == BuiltInParameter.INVALID ? null : Parameters.Cast<Parameter>().FirstOrDefault(p => p.BuiltInParameter == parameterId);
        }
        public Parameter LookupParameter(string name) { return Parameters.Cast<Parameter>().FirstOrDefault(p => p.Definition.Name == name); }
        public Parameter AddParameter(Parameter parameter)
        {
            parameter.Element = this;
            parameters.Add(parameter);
            if (Document != null) Document.GiveParameterId(parameter);
            return parameter;
        }
        internal IEnumerable<Parameter> StoredParameters { get { return parameters; } }

        IEnumerable<Parameter> DerivedParameters()
        {
            if (!(this is ElementType) && Location != null)  // placed model elements carry phases and design options
            {
                yield return new Parameter(BuiltInParameter.PHASE_CREATED, "Phase Created", StorageType.ElementId, () => CreatedPhaseId) { Element = this };
                yield return new Parameter(BuiltInParameter.PHASE_DEMOLISHED, "Phase Demolished", StorageType.ElementId, () => DemolishedPhaseId) { Element = this };
                yield return new Parameter(BuiltInParameter.DESIGN_OPTION_ID, "Design Option", StorageType.ElementId, () => DesignOption == null ? ElementId.InvalidElementId : DesignOption.Id) { Element = this };
            }
            if (this is View && !(this is ViewSheet))
            {
                yield return new Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER, "Sheet Number", StorageType.String, () =>
                {
                    if (Document == null) return null;
                    Viewport port = Document.Elements.OfType<Viewport>().FirstOrDefault(v => v.ViewId == Id);
                    ViewSheet sheet = port == null ? null : Document.GetElement(port.SheetId) as ViewSheet;
                    return sheet == null ? null : sheet.SheetNumber;
                }) { Element = this };
            }
        }

        /// <summary>Painted materials when returnPaintMaterials; else materials of the element's and its type's
        /// compound structure and material (ElementId) parameters.</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            if (returnPaintMaterials) return paintedMaterials.ToList();
            List<ElementId> ids = new List<ElementId>();
            Element type = Document == null ? null : Document.GetElement(typeId);
            foreach (Element e in new[] { this, type }.Where(x => x != null))
            {
                HostObjAttributes host = e as HostObjAttributes;
                if (host != null && host.GetCompoundStructure() != null)
                    ids.AddRange(host.GetCompoundStructure().GetLayers().Select(l => l.MaterialId));
                ids.AddRange(e.parameters.Where(p => p.StorageType == StorageType.ElementId).Select(p => p.AsElementId()));
            }
            return ids.Where(id => Document != null && Document.GetElement(id) is Material).Distinct().ToList();
        }
        public void Paint(ElementId materialId) { if (!paintedMaterials.Contains(materialId)) paintedMaterials.Add(materialId); }

        public bool IsHidden(View view) { return view.HiddenIds.Contains(Id); }

        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            if (Document == null || CreatedPhaseId == ElementId.InvalidElementId) return ElementOnPhaseStatus.NotApplicable;
            List<ElementId> order = Document.Elements.OfType<Phase>().Select(p => p.Id).ToList();
            int phase = order.IndexOf(phaseId), created = order.IndexOf(CreatedPhaseId);
            int demolished = DemolishedPhaseId == ElementId.InvalidElementId ? int.MaxValue : order.IndexOf(DemolishedPhaseId);
            if (phase < 0) return ElementOnPhaseStatus.None;
            if (phase < created) return ElementOnPhaseStatus.Future;
            if (phase == created) return demolished == phase ? ElementOnPhaseStatus.Temporary : ElementOnPhaseStatus.New;
            if (demolished < phase) return ElementOnPhaseStatus.Past;
            return demolished == phase ? ElementOnPhaseStatus.Demolished : ElementOnPhaseStatus.Existing;
        }

        public bool IsExternalFileReference() { return externalFileReference != null; }
        public ExternalFileReference GetExternalFileReference()
        {
            if (externalFileReference == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element is not an external file reference.");
            return externalFileReference;
        }
        public void SetExternalFileReference(ExternalFileReference reference) { externalFileReference = reference; }

        public Entity GetEntity(Schema schema)
        {
            Entity e;
            return entities.TryGetValue(schema.GUID, out e) ? e.Copy() : new Entity();
        }
        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid()) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            if (Document != null && !Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            entities[entity.Schema.GUID] = entity.Copy();
        }
    }

    public class Definition
    {
        public Definition(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A parameter: a stored value, or one Revit derives from its element.</summary>
    public class Parameter
    {
        object value;
        readonly Func<object> derived;

        public Parameter(string name, StorageType storageType) : this(BuiltInParameter.INVALID, name, storageType) { }
        public Parameter(BuiltInParameter builtInParameter, string name, StorageType storageType)
        {
            BuiltInParameter = builtInParameter;
            Definition = new Definition(name);
            StorageType = storageType;
            if (builtInParameter != BuiltInParameter.INVALID) Id = new ElementId(builtInParameter);
        }
        internal Parameter(BuiltInParameter builtInParameter, string name, StorageType storageType, Func<object> derived) : this(builtInParameter, name, storageType) { this.derived = derived; }

        internal BuiltInParameter BuiltInParameter { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public bool IsShared { get; set; }
        public Element Element { get; internal set; }
        public bool HasValue { get { return Value != null; } }
        object Value { get { return derived != null ? derived() : value; } }

        public string AsString() { return StorageType == StorageType.String ? (string)Value : null; }
        public double AsDouble() { return StorageType == StorageType.Double && Value != null ? (double)Value : 0; }
        public int AsInteger() { return StorageType == StorageType.Integer && Value != null ? (int)Value : 0; }
        public ElementId AsElementId() { return StorageType == StorageType.ElementId && Value != null ? (ElementId)Value : ElementId.InvalidElementId; }
        public string AsValueString()
        {
            if (Value == null) return null;
            switch (StorageType)
            {
                case StorageType.ElementId:
                    Element e = Element == null || Element.Document == null ? null : Element.Document.GetElement(AsElementId());
                    return e == null ? null : e.Name;
                case StorageType.None: return null;
                default: return Value.ToString();
            }
        }

        /// <summary>
        /// These Set overloads store the value even when no transaction is open; Revit throws
        /// ModificationOutsideTransactionException when a parameter is set outside a transaction.
        /// </summary>
        public bool Set(string value) { return Store(StorageType.String, value); }
        public bool Set(double value) { return Store(StorageType.Double, value); }
        public bool Set(int value) { return Store(StorageType.Integer, value); }
        public bool Set(ElementId value) { return Store(StorageType.ElementId, value); }
        bool Store(StorageType type, object newValue)
        {
            if (type != StorageType || derived != null) return false;
            value = newValue;
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> items) { this.items = items.ToList(); }
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class ElementSet : IEnumerable
    {
        readonly List<Element> items = new List<Element>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Element element) { if (items.Contains(element)) return false; items.Add(element); return true; }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class CategorySet : IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        public int Size { get { return items.Count; } }
        public bool Insert(Category category) { if (items.Contains(category)) return false; items.Add(category); return true; }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Category
    {
        internal Category(ElementId id, string name, Category parent) { Id = id; Name = name; Parent = parent; SubCategories = new CategoryNameMap(); }
        public ElementId Id { get; }
        public string Name { get; }
        public Category Parent { get; }
        public CategoryNameMap SubCategories { get; }
        public static Category GetCategory(Document document, BuiltInCategory categoryId) { return document.Settings.Categories.get_Item(categoryId); }
    }

    public class CategoryNameMap : IEnumerable
    {
        internal readonly List<Category> Items = new List<Category>();
        public int Size { get { return Items.Count; } }
        public bool IsEmpty { get { return Items.Count == 0; } }
        public bool Contains(string name) { return Items.Any(c => c.Name == name); }
        public Category get_Item(string name) { return Items.FirstOrDefault(c => c.Name == name); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>A document's categories: every BuiltInCategory above, plus those made in it.</summary>
    public class Categories : CategoryNameMap
    {
        static readonly Dictionary<BuiltInCategory, string> names = new Dictionary<BuiltInCategory, string>
        {
            { BuiltInCategory.OST_IOSModelGroups, "Model Groups" }, { BuiltInCategory.OST_StairsRailing, "Railings" },
            { BuiltInCategory.OST_GenericAnnotation, "Generic Annotations" }, { BuiltInCategory.OST_GenericModel, "Generic Models" },
            { BuiltInCategory.OST_CurtainWallPanels, "Curtain Panels" }, { BuiltInCategory.OST_StructuralFoundation, "Structural Foundations" },
            { BuiltInCategory.OST_SpecialityEquipment, "Specialty Equipment" }, { BuiltInCategory.OST_MEPSpaces, "Spaces" },
            { BuiltInCategory.OST_DuctCurves, "Ducts" }, { BuiltInCategory.OST_PipeCurves, "Pipes" },
            { BuiltInCategory.OST_CableTray, "Cable Trays" }, { BuiltInCategory.OST_Rebar, "Structural Rebar" },
            { BuiltInCategory.OST_DetailComponents, "Detail Items" }, { BuiltInCategory.OST_DuctTerminal, "Air Terminals" }, { BuiltInCategory.OST_Conduit, "Conduits" },
        };
        readonly Document document;

        internal Categories(Document document)
        {
            this.document = document;
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (bic == BuiltInCategory.INVALID) continue;
                string name;
                if (!names.TryGetValue(bic, out name))
                    name = System.Text.RegularExpressions.Regex.Replace(bic.ToString().Substring(4), "(?<=[a-z])(?=[A-Z])", " ");
                Items.Add(new Category(new ElementId(bic), name, null));
            }
        }

        public Category get_Item(BuiltInCategory categoryId) { return Items.FirstOrDefault(c => c.Id.IntegerValue == (int)categoryId); }

        public Category NewSubcategory(Category parentCategory, string name)
        {
            if (parentCategory.Parent != null || parentCategory.SubCategories.Contains(name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("Cannot make subcategory '" + name + "'.");
            Category sub = new Category(document.NewId(), name, parentCategory);
            parentCategory.SubCategories.Items.Add(sub);
            document.Add(new GraphicsStyle { Name = name, GraphicsStyleCategory = sub });
            return sub;
        }

        /// <summary>Stand-in: a top-level category made in the document (as an import makes one), with a positive id.</summary>
        public Category NewCategory(string name)
        {
            Category c = new Category(document.NewId(), name, null);
            Items.Add(c);
            return c;
        }
    }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    public class Document
    {
        readonly List<Element> elements = new List<Element>();
        readonly List<FailureMessage> warnings = new List<FailureMessage>();
        readonly Dictionary<string, ElementId> parameterIds = new Dictionary<string, ElementId>();
        internal readonly List<Workset> Worksets = new List<Workset>();
        internal WorksetId ActiveWorksetId = WorksetId.InvalidWorksetId;
        int lastId;

        public Document(string pathName, Application application = null)
        {
            PathName = pathName;
            Application = application ?? new Application();
            Application.DocumentList.Add(this);
            Settings = new Settings(this);
            AreaVolumeSettings = new AreaVolumeSettings();
            ProjectInformation = Add(new ProjectInfo { Name = "Project Information" }, BuiltInCategory.OST_ProjectInformation);
        }

        public string PathName { get; }
        public string Title { get { return Path.GetFileNameWithoutExtension(PathName); } }
        public bool IsFamilyDocument { get { return string.Equals(Path.GetExtension(PathName), ".rfa", StringComparison.OrdinalIgnoreCase); } }
        public Application Application { get; }
        public Settings Settings { get; }
        public ProjectInfo ProjectInformation { get; }
        public bool IsWorkshared { get; private set; }
        public bool IsModifiable { get { return OpenTransaction != null; } }
        internal Transaction OpenTransaction { get; set; }
        internal AreaVolumeSettings AreaVolumeSettings { get; }
        internal IEnumerable<Element> Elements { get { return elements; } }

        public T Add<T>(T element, BuiltInCategory category = BuiltInCategory.INVALID) where T : Element
        {
            if (element.Document != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The element is already in a document.");
            element.Document = this;
            element.Id = NewId();
            if (category != BuiltInCategory.INVALID) element.Category = Settings.Categories.get_Item(category);
            if (IsWorkshared && element.WorksetId == WorksetId.InvalidWorksetId && !(element is ElementType)) element.WorksetId = ActiveWorksetId;
            foreach (Parameter p in element.StoredParameters) GiveParameterId(p);
            elements.Add(element);
            return element;
        }

        public Element GetElement(ElementId id)
        {
            return id == null || id == ElementId.InvalidElementId ? null : elements.FirstOrDefault(e => e.Id == id);
        }

        public void PostFailure(FailureMessage message) { warnings.Add(message); }
        public IList<FailureMessage> GetWarnings() { return warnings.ToList(); }

        /// <summary>Makes the document workshared: levels and grids go to the first new workset, other
        /// model elements to the second, which becomes the active one.</summary>
        public void EnableWorksharing(string worksetNameGridLevel, string worksetName)
        {
            if (IsWorkshared) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is already workshared.");
            IsWorkshared = true;
            Workset gridLevel = Workset.Create(this, worksetNameGridLevel), user = Workset.Create(this, worksetName);
            ActiveWorksetId = user.Id;
            foreach (Element e in elements.Where(x => !(x is ElementType) && !x.ViewSpecific && !(x is View)))
            {
                bool datum = e.Category != null && (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Levels || e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Grids);
                e.WorksetId = datum ? gridLevel.Id : user.Id;
            }
        }

        /// <summary>
        /// saveModified is ignored and nothing is written to disk; Revit saves the modified
        /// document when it is true.
        /// </summary>
        public bool Close(bool saveModified)
        {
            Application.DocumentList.Remove(this);
            return true;
        }

        internal ElementId NewId() { return new ElementId(++lastId); }

        /// <summary>Parameters of one name share one id in a document (as Revit's project parameters do).</summary>
        internal void GiveParameterId(Parameter p)
        {
            if (p.BuiltInParameter != BuiltInParameter.INVALID) return;
            ElementId id;
            if (!parameterIds.TryGetValue(p.Definition.Name, out id)) parameterIds[p.Definition.Name] = id = NewId();
            p.Id = id;
        }
    }

    public class Transaction : IDisposable
    {
        readonly Document document;
        TransactionStatus status = TransactionStatus.Uninitialized;
        public Transaction(Document document, string name) { this.document = document; Name = name; }
        public string Name { get; }
        public TransactionStatus GetStatus() { return status; }
        public bool HasStarted() { return status == TransactionStatus.Started; }
        public TransactionStatus Start()
        {
            if (document.OpenTransaction != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }
        public TransactionStatus Commit() { return End(TransactionStatus.Committed); }
        /// <summary>Ends the transaction; the stand-in does not undo the changes made in it.</summary>
        public TransactionStatus RollBack() { return End(TransactionStatus.RolledBack); }
        TransactionStatus End(TransactionStatus end)
        {
            if (status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.OpenTransaction = null;
            return status = end;
        }
        public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
    }

    // ---- geometry and locations ----
    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        internal XYZ Minus(XYZ o) { return new XYZ(X - o.X, Y - o.Y, Z - o.Z); }
        internal double Dot(XYZ o) { return X * o.X + Y * o.Y + Z * o.Z; }
        internal XYZ Cross(XYZ o) { return new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X); }
        internal double Length { get { return Math.Sqrt(Dot(this)); } }
        public bool IsAlmostEqualTo(XYZ o) { return Minus(o).Length < 1e-9; }
    }

    public abstract class Curve
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract SetComparisonResult Intersect(Curve curve);
    }

    /// <summary>A bound straight line; Intersect compares two lines as Revit does (Equal, Subset, Superset, Overlap, Disjoint).</summary>
    public class Line : Curve
    {
        const double Tolerance = 1e-9;
        readonly XYZ start, end;
        Line(XYZ start, XYZ end) { this.start = start; this.end = end; }
        /// <summary>
        /// Accepts endpoints at any distance, even equal ones; Revit's CreateBound throws when the
        /// two points are too close together to form a curve.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) { return new Line(endpoint1, endpoint2); }
        public override XYZ GetEndPoint(int index) { return index == 0 ? start : end; }
        public override SetComparisonResult Intersect(Curve curve)
        {
            Line other = curve as Line;
            // Any curve that is not a Line is reported as Disjoint here, while Revit computes the
            // real intersections with arcs and other curve kinds.
            if (other == null) return SetComparisonResult.Disjoint;
            if ((start.IsAlmostEqualTo(other.start) && end.IsAlmostEqualTo(other.end)) || (start.IsAlmostEqualTo(other.end) && end.IsAlmostEqualTo(other.start)))
                return SetComparisonResult.Equal;
            XYZ d1 = end.Minus(start), d2 = other.end.Minus(other.start), w = other.start.Minus(start);
            double len2 = d1.Dot(d1);
            if (d1.Cross(d2).Length < Tolerance * Math.Sqrt(len2) * d2.Length)
            {
                if (d1.Cross(w).Length > Tolerance * Math.Sqrt(len2)) return SetComparisonResult.Disjoint;
                double t0 = w.Dot(d1) / len2, t1 = other.end.Minus(start).Dot(d1) / len2;
                double lo = Math.Min(t0, t1), hi = Math.Max(t0, t1);
                if (hi < -Tolerance || lo > 1 + Tolerance) return SetComparisonResult.Disjoint;
                if (lo >= -Tolerance && hi <= 1 + Tolerance) return SetComparisonResult.Superset;
                if (lo <= Tolerance && hi >= 1 - Tolerance) return SetComparisonResult.Subset;
                return SetComparisonResult.Overlap;
            }
            // closest points of the two lines; they meet when the gap is zero inside both segments
            double a = len2, b = d1.Dot(d2), c = d2.Dot(d2), d = d1.Dot(w), e = d2.Dot(w), den = a * c - b * b;
            double s = (d * c - b * e) / den, t = (b * d - a * e) / den;
            XYZ p = new XYZ(start.X + s * d1.X, start.Y + s * d1.Y, start.Z + s * d1.Z);
            XYZ q = new XYZ(other.start.X + t * d2.X, other.start.Y + t * d2.Y, other.start.Z + t * d2.Z);
            bool inside = s >= -Tolerance && s <= 1 + Tolerance && t >= -Tolerance && t <= 1 + Tolerance;
            return inside && p.Minus(q).Length < 1e-6 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }
    }

    public abstract class Location { }
    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
        public XYZ Point { get; }
        public double Rotation { get; }
    }
    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; }
    }

    // ---- element classes ----
    public class ElementType : Element { }
    public class ProjectInfo : Element { }
    public class Level : Element { public double Elevation { get; set; } }
    public class Phase : Element { }
    public class DesignOption : Element { public bool IsPrimary { get; set; } }
    public class AreaScheme : Element { }
    public class GraphicsStyle : Element { public Category GraphicsStyleCategory { get; set; } }
    public class Group : Element { }
    public class GroupType : ElementType { }
    public class Dimension : Element { }
    public class DimensionType : ElementType { }
    public class TextNote : Element { }
    public class TextNoteType : ElementType { }
    public class FilledRegion : Element { }
    public class FilledRegionType : ElementType { }
    public class HostObject : Element { }
    public class Wall : HostObject { }
    public class Floor : HostObject { }
    public class Ceiling : HostObject { }
    public class WallFoundation : Element { }
    public class WallFoundationType : ElementType { }
    public class CurveElement : Element { }
    public class ModelCurve : CurveElement { }
    public class ModelLine : ModelCurve { }
    public class ModelArc : ModelCurve { }
    public class ModelNurbSpline : ModelCurve { }
    public class ModelEllipse : ModelCurve { }

    public class HostObjAttributes : ElementType
    {
        CompoundStructure structure;
        public CompoundStructure GetCompoundStructure() { return structure; }
        public void SetCompoundStructure(CompoundStructure structure) { this.structure = structure; }
    }
    public class WallType : HostObjAttributes { public WallKind Kind { get; set; } = WallKind.Basic; }
    public class FloorType : HostObjAttributes { }
    public class CeilingType : HostObjAttributes { }
    public class RoofType : HostObjAttributes { }

    public class CompoundStructure
    {
        readonly List<CompoundStructureLayer> layers;
        CompoundStructure(IList<CompoundStructureLayer> layers) { this.layers = layers.ToList(); }
        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers) { return new CompoundStructure(layers); }
        public IList<CompoundStructureLayer> GetLayers() { return layers.ToList(); }
    }
    public class CompoundStructureLayer
    {
        public double Width { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
    }

    public class Material : Element { public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId; }
    public class AppearanceAssetElement : Element
    {
        readonly Autodesk.Revit.Utility.Asset asset;
        public AppearanceAssetElement(Autodesk.Revit.Utility.Asset asset) { this.asset = asset; }
        public Autodesk.Revit.Utility.Asset GetRenderingAsset() { return asset; }
    }

    public class Family : Element
    {
        public bool IsInPlace { get; set; }
        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(Document == null ? new ElementId[0] : Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
        }
    }
    public class FamilySymbol : ElementType { public Family Family { get; set; } }
    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get { return Document == null ? null : Document.GetElement(GetTypeId()) as FamilySymbol; } }
        public Element Host { get; set; }
        public Room Room { get; set; }
        public Space Space { get; set; }
        public StructuralType StructuralType { get; set; } = StructuralType.NonStructural;
        public bool Mirrored { get; set; }
        public bool CanFlipFacing { get; set; }
        public bool FacingFlipped { get; set; }
        public bool CanFlipHand { get; set; }
        public bool HandFlipped { get; set; }
        public bool CanFlipWorkPlane { get; set; }
        public bool IsWorkPlaneFlipped { get; set; }
    }

    // ---- views ----
    public class View : Element
    {
        internal readonly HashSet<ElementId> HiddenIds = new HashSet<ElementId>();
        public string ViewName { get { return Name; } }
        public virtual ViewType ViewType { get; set; } = ViewType.Undefined;
        public bool IsTemplate { get; set; }
        /// <summary>
        /// HideElements and UnhideElements change the view even when no transaction is open; Revit
        /// throws when a view is modified outside a transaction.
        /// </summary>
        public void HideElements(ICollection<ElementId> elementIds) { foreach (ElementId id in elementIds) HiddenIds.Add(id); }
        public void UnhideElements(ICollection<ElementId> elementIds) { foreach (ElementId id in elementIds) HiddenIds.Remove(id); }
    }
    public class View3D : View { public View3D() { ViewType = ViewType.ThreeD; } }
    public class ViewPlan : View { public ViewPlan() { ViewType = ViewType.FloorPlan; } }
    public class ViewSection : View { public ViewSection() { ViewType = ViewType.Section; } }
    public class ViewSchedule : View { public ViewSchedule() { ViewType = ViewType.Schedule; } }
    public class ViewSheet : View
    {
        public ViewSheet() { ViewType = ViewType.DrawingSheet; }
        public string SheetNumber { get; set; }
    }
    public class ViewFamilyType : ElementType { public ViewFamily ViewFamily { get; set; } = ViewFamily.Invalid; }
    public class Viewport : Element
    {
        public ElementId SheetId { get; private set; }
        public ElementId ViewId { get; private set; }
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            if (document.Elements.OfType<Viewport>().Any(v => v.ViewId == viewId))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view is already placed on a sheet.");
            Viewport port = document.Add(new Viewport { SheetId = viewSheetId, ViewId = viewId, OwnerViewId = viewSheetId, Location = new LocationPoint(point) }, BuiltInCategory.OST_Viewports);
            return port;
        }
    }

    // ---- spatial elements ----
    public class SpatialElementBoundaryOptions { }
    public class BoundarySegment
    {
        readonly Curve curve;
        internal BoundarySegment(Curve curve) { this.curve = curve; }
        public Curve GetCurve() { return curve; }
    }
    /// <summary>Rooms and spaces: Name is the name then the number (as Revit shows it); Area comes from the boundary.</summary>
    public class SpatialElement : Element
    {
        readonly List<IList<BoundarySegment>> loops = new List<IList<BoundarySegment>>();
        public string Number { get; set; } = string.Empty;
        public override string Name
        {
            get { return string.IsNullOrEmpty(Number) ? base.Name : (base.Name + " " + Number).Trim(); }
            set { base.Name = value; }
        }
        public double Area
        {
            get
            {
                double area = 0;
                for (int i = 0; i < loops.Count; i++)
                {
                    double twice = 0;
                    foreach (BoundarySegment s in loops[i])
                    {
                        XYZ a = s.GetCurve().GetEndPoint(0), b = s.GetCurve().GetEndPoint(1);
                        twice += a.X * b.Y - b.X * a.Y;
                    }
                    area += (i == 0 ? 1 : -1) * Math.Abs(twice) / 2;
                }
                return area;
            }
        }
        public void AddBoundaryLoop(IList<Curve> loop) { loops.Add(loop.Select(c => new BoundarySegment(c)).ToList()); }
        /// <summary>
        /// The options are ignored and the loops come back as they were added; Revit uses the
        /// options to choose the boundary location, such as finish face or wall center.
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) { return loops.Select(l => (IList<BoundarySegment>)l.ToList()).ToList(); }
    }

    // ---- document settings, warnings, links, worksets ----
    public class AreaVolumeSettings
    {
        public bool ComputeVolumes { get; set; }
        public static AreaVolumeSettings GetAreaVolumeSettings(Document document) { return document.AreaVolumeSettings; }
    }

    public class FailureMessage
    {
        readonly string description;
        ICollection<ElementId> failing = new List<ElementId>();
        public FailureMessage(string description) { this.description = description; }
        public string GetDescriptionText() { return description; }
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { failing = ids.ToList(); return this; }
        public ICollection<ElementId> GetFailingElements() { return failing.ToList(); }
    }

    /// <summary>The stand-in's rules report the document's posted warnings.</summary>
    public class PerformanceAdviser
    {
        static readonly PerformanceAdviser adviser = new PerformanceAdviser();
        public static PerformanceAdviser GetPerformanceAdviser() { return adviser; }
        public IList<FailureMessage> ExecuteAllRules(Document document) { return document.GetWarnings(); }
    }

    public class ModelPath
    {
        internal ModelPath(string path) { UserVisiblePath = path; }
        internal string UserVisiblePath { get; }
    }
    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) { return path.UserVisiblePath; }
        public static ModelPath ConvertUserVisiblePathToModelPath(string path) { return new ModelPath(path); }
    }
    public class ExternalFileReference
    {
        readonly ModelPath path;
        public ExternalFileReference(ExternalFileReferenceType type, ModelPath path) { ExternalFileReferenceType = type; this.path = path; }
        public ExternalFileReferenceType ExternalFileReferenceType { get; }
        public ModelPath GetPath() { return path; }
        /// <summary>The stand-in keeps the path it was given (tests give absolute paths).</summary>
        public ModelPath GetAbsolutePath() { return path; }
    }
    public static class ExternalFileUtils
    {
        public static ICollection<ElementId> GetAllExternalFileReferences(Document document)
        {
            return document.Elements.Where(e => e.IsExternalFileReference()).Select(e => e.Id).ToList();
        }
    }

    public class Workset
    {
        Workset(WorksetId id, string name, WorksetKind kind) { Id = id; Name = name; Kind = kind; }
        public WorksetId Id { get; }
        public string Name { get; }
        public WorksetKind Kind { get; }
        /// <summary>
        /// Always true in this stub; in Revit, a workset that is closed gives false.
        /// </summary>
        public bool IsOpen { get { return true; } }
        public static Workset Create(Document document, string name)
        {
            if (!document.IsWorkshared) throw new Autodesk.Revit.Exceptions.ArgumentException("The document is not workshared.");
            if (document.Worksets.Any(w => w.Name == name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A workset named '" + name + "' exists.");
            Workset w = new Workset(new WorksetId(document.Worksets.Count), name, WorksetKind.UserWorkset);
            document.Worksets.Add(w);
            return w;
        }
    }
}
