// Stand-in for Revit's API (RevitAPI.dll, Autodesk.Revit.DB and its sub-namespaces): Revit cannot be had
// here. It holds the types and members that RalbeTec uses and keeps the model in memory, plainly, as Revit does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public override bool Equals(object obj) => obj is ElementId other && other.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public enum BuiltInCategory
    {
        OST_Lines = -2000051,
        OST_PipeCurves = -2008044,
        OST_PipeTags = -2008045,
        OST_Sprinklers = -2008099,
        OST_Rooms = -2000160,
        OST_RoomSeparationLines = -2000066,
    }

    public enum BuiltInParameter { ROOM_NAME, ROOM_NUMBER }
    public enum GraphicsStyleType { Projection, Cut }
    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack }
    public enum ViewDetailLevel { Coarse, Medium, Fine }
    public enum LinePatternSegmentType { Dash, Space, Dot }
    public enum LeaderEndCondition { Attached, Free }
    public enum TagMode { TM_ADDBY_CATEGORY }
    public enum TagOrientation { Horizontal }

    public class Document
    {
        internal readonly SortedDictionary<int, Element> Elements = new SortedDictionary<int, Element>();
        internal Transaction OpenTransaction;
        internal TransactionGroup OpenGroup;
        /// <summary>Set while Revit is idle and no add-in call is running, as when mouse hooks fire.</summary>
        internal bool OutsideApiContext;
        private int nextId = 1;

        internal Document()
        {
            Settings = new Settings(this);
            Create = new Creation.ItemFactoryBase(this);
            FamilyCreate = new Creation.FamilyItemFactory(this);
        }

        public View ActiveView { get; internal set; }
        public Settings Settings { get; }
        public Creation.ItemFactoryBase Create { get; }
        public Creation.FamilyItemFactory FamilyCreate { get; }

        public Element GetElement(ElementId id) => id != null && Elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(Reference reference) => GetElement(reference.ElementId);

        /// <summary>
        /// Revit also deletes the elements that depend on the given one and returns all of their
        /// ids; this stub removes only that element and returns just its id.
        /// </summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            CheckModifiable();
            var element = GetElement(elementId) ?? throw new ArgumentException("The element " + elementId + " does not exist in the document.");
            Elements.Remove(elementId.IntegerValue);
            OpenTransaction.Undo.Add(() => Elements[elementId.IntegerValue] = element);
            return new List<ElementId> { elementId };
        }

        /// <summary>
        /// Nothing is recomputed here; the stub only requires an open transaction, as Revit does.
        /// </summary>
        public void Regenerate() => CheckModifiable();

        internal T Add<T>(T element) where T : Element
        {
            CheckModifiable();
            int id = nextId++;
            element.Id = new ElementId(id);
            element.Document = this;
            Elements[id] = element;
            OpenTransaction.Undo.Add(() => Elements.Remove(id));
            return element;
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null)
                throw new InvalidOperationException("Attempt to modify the model outside of transaction.");
        }
    }

    public class ElementSet { }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    public class Categories
    {
        private readonly Document document;
        private readonly Dictionary<BuiltInCategory, Category> builtIn = new Dictionary<BuiltInCategory, Category>();
        internal Categories(Document document) { this.document = document; }

        public Category get_Item(BuiltInCategory category)
        {
            if (!builtIn.TryGetValue(category, out var c))
                builtIn[category] = c = new Category(new ElementId((int)category), category.ToString().Substring(4), null);
            return c;
        }

        /// <summary>A subcategory lives as long as its graphics style element, so undo removes both.</summary>
        public Category NewSubcategory(Category parentCategory, string name)
        {
            if (document.Elements.Values.OfType<GraphicsStyle>().Any(s => s.Category == parentCategory && s.Name == name))
                throw new ArgumentException("The name '" + name + "' is already in use.");
            var style = document.Add(new GraphicsStyle { Name = name, Category = parentCategory });
            style.GraphicsStyleCategory = new Category(style.Id, name, parentCategory);
            style.AddParameter("End Segment Pattern", ElementId.InvalidElementId);
            return style.GraphicsStyleCategory;
        }
    }

    public class Category
    {
        internal Category(ElementId id, string name, Category parent) { Id = id; Name = name; Parent = parent; }
        public ElementId Id { get; }
        internal string Name { get; }
        internal Category Parent { get; }
        internal int ProjectionLineWeight { get; private set; } = 1;

        public Color LineColor { get; set; } = new Color(0, 0, 0);

        /// <summary>
        /// A Cut weight is ignored in this stub; Revit keeps a separate cut line weight for the
        /// category.
        /// </summary>
        public void SetLineWeight(int lineWeight, GraphicsStyleType graphicsStyleType)
        {
            if (graphicsStyleType == GraphicsStyleType.Projection) ProjectionLineWeight = lineWeight;
        }
    }

    public class Color
    {
        internal Color() { }
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsValid { get; }
        public override string ToString() => IsValid ? "(" + Red + "," + Green + "," + Blue + ")" : "none";
    }

    public class Transaction : IDisposable
    {
        private readonly Document document;
        private string name;
        internal List<Action> Undo;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name) { this.document = document; this.name = name; }

        public TransactionStatus Start() => Start(name);

        public TransactionStatus Start(string transactionName)
        {
            if (document.OpenTransaction != null)
                throw new InvalidOperationException("Starting a new transaction is not permitted while another one is open.");
            if (document.OutsideApiContext)
                throw new InvalidOperationException("Starting a transaction from an external application running outside of API context is not allowed.");
            name = transactionName;
            Undo = new List<Action>();
            document.OpenTransaction = this;
            return Status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            var undo = Undo;
            var status = Close(TransactionStatus.Committed);
            document.OpenGroup?.Undo.AddRange(undo);
            return status;
        }

        public TransactionStatus RollBack()
        {
            for (int i = Undo?.Count - 1 ?? -1; i >= 0; i--) Undo[i]();
            return Close(TransactionStatus.RolledBack);
        }

        public TransactionStatus GetStatus() => Status;

        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }

        private TransactionStatus Status { get; set; } = TransactionStatus.Uninitialized;

        private TransactionStatus Close(TransactionStatus status)
        {
            if (Status != TransactionStatus.Started)
                throw new InvalidOperationException("The transaction has not been started.");
            document.OpenTransaction = null;
            Undo = null;
            return Status = status;
        }
    }

    /// <summary>Transactions committed while the group is open are undone together by its RollBack.</summary>
    public class TransactionGroup
    {
        private readonly Document document;
        internal readonly List<Action> Undo = new List<Action>();

        /// <summary>
        /// The group name is ignored in this stub.
        /// </summary>
        public TransactionGroup(Document document, string name) { this.document = document; }

        public TransactionStatus Start()
        {
            document.OpenGroup = this;
            return TransactionStatus.Started;
        }

        /// <summary>
        /// This stub only closes the group and keeps no merged undo step; in Revit, Assimilate
        /// merges the group's transactions into a single undo item.
        /// </summary>
        public TransactionStatus Assimilate()
        {
            document.OpenGroup = null;
            return TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            for (int i = Undo.Count - 1; i >= 0; i--) Undo[i]();
            document.OpenGroup = null;
            return TransactionStatus.RolledBack;
        }
    }

    public class SubTransaction
    {
        private readonly Document document;
        public SubTransaction(Document document) { this.document = document; }
        public TransactionStatus Start()
        {
            document.CheckModifiable();
            return TransactionStatus.Started;
        }
        /// <summary>
        /// This stub always reports Committed, with no check that Start was called, and a
        /// sub-transaction cannot be rolled back on its own; Revit checks the sub-transaction's
        /// status and also offers a RollBack.
        /// </summary>
        public TransactionStatus Commit() => TransactionStatus.Committed;
    }

    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        internal XYZ Scale(double s) => new XYZ(X * s, Y * s, Z * s);
        internal double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DistanceTo(XYZ source) => (this - source).Length;
        public bool IsAlmostEqualTo(XYZ source) => DistanceTo(source) < 1e-9;
        public override string ToString() => FormattableString.Invariant($"({X:0.######}, {Y:0.######}, {Z:0.######})");
    }

    public class UV
    {
        public UV() { }
    }

    public class Plane
    {
        internal Plane(XYZ origin) { Origin = origin; }
        public XYZ Origin { get; }
        /// <summary>
        /// The plane's axes are always the global X and Y in this stub; a Revit plane can have
        /// other axes.
        /// </summary>
        public XYZ XVec { get; } = new XYZ(1, 0, 0);
        public XYZ YVec { get; } = new XYZ(0, 1, 0);
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        private readonly XYZ[] ends;
        internal Curve(XYZ start, XYZ end) { ends = new[] { start, end }; }
        public XYZ GetEndPoint(int index) => ends[index];
        public double Length => ends[0].DistanceTo(ends[1]);
        public Reference Reference { get; internal set; }
        internal abstract Curve WithReference(Reference reference);
        public override string ToString() => ends[0] + "-" + ends[1];
    }

    public class Line : Curve
    {
        private Line(XYZ start, XYZ end) : base(start, end) { }

        /// <summary>Revit refuses a line shorter than its short-curve tolerance.</summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < 0.0025)
                throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, endpoint2);
        }

        public XYZ Direction => (GetEndPoint(1) - GetEndPoint(0)).Scale(1 / Length);
        internal override Curve WithReference(Reference reference) => new Line(GetEndPoint(0), GetEndPoint(1)) { Reference = reference };
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
    }

    public class GeometryElement : IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;
        internal GeometryElement(params GeometryObject[] objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Solid : GeometryObject
    {
        internal Solid(IList<Face> faces) { Faces = faces; }
        public IList<Face> Faces { get; }
    }

    public abstract class Face : GeometryObject
    {
        public abstract XYZ ComputeNormal(UV point);
        public Reference Reference { get; internal set; }
    }

    public class PlanarFace : Face
    {
        private readonly XYZ normal;
        internal PlanarFace(XYZ origin, XYZ normal) { Origin = origin; this.normal = normal; }
        public XYZ Origin { get; }
        public override XYZ ComputeNormal(UV point) => normal;
    }

    public class Reference
    {
        private readonly Element element;
        internal Reference(Element element, GeometryObject geometryObject = null) { this.element = element; GeometryObject = geometryObject; }
        public ElementId ElementId => element.Id;
        internal GeometryObject GeometryObject { get; }
        public override string ToString() => ElementId + (GeometryObject is PlanarFace f ? " face " + f.ComputeNormal(null) : "");
    }

    public class ReferenceArray : IEnumerable<Reference>
    {
        private readonly List<Reference> references = new List<Reference>();
        public void Append(Reference reference) => references.Add(reference);
        internal int Size => references.Count;
        public IEnumerator<Reference> GetEnumerator() => references.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public class Parameter
    {
        private readonly Element element;
        internal Parameter(Element element, string name, object value, BuiltInParameter? id)
        {
            this.element = element;
            Definition = new Definition(name);
            Value = value;
            Id = id;
        }
        public Definition Definition { get; }
        internal object Value { get; private set; }
        internal BuiltInParameter? Id { get; }
        public string AsString() => Value as string;

        /// <summary>
        /// This stub stores any ElementId and always returns true; Revit checks the parameter's
        /// storage type and whether it is read-only before setting it.
        /// </summary>
        public bool Set(ElementId value)
        {
            element.Document.CheckModifiable();
            Value = value;
            return true;
        }
    }

    public class Location { }

    public class LocationCurve : Location
    {
        internal LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; }
    }

    public class Element
    {
        private readonly List<Parameter> parameters = new List<Parameter>();
        private ElementId typeId = ElementId.InvalidElementId;
        private bool pinned;

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        internal Document Document { get; set; }
        public virtual string Name { get; internal set; } = "";
        public Category Category { get; internal set; }
        public Location Location { get; internal set; }
        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;
        public IEnumerable<Parameter> Parameters => parameters;

        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Id == parameterId);

        internal void AddParameter(string name, object value, BuiltInParameter? id = null) => parameters.Add(new Parameter(this, name, value, id));

        public ElementId GetTypeId() => typeId;

        public void ChangeTypeId(ElementId typeId)
        {
            Document.CheckModifiable();
            this.typeId = typeId;
        }

        public bool Pinned
        {
            get => pinned;
            set { Document.CheckModifiable(); pinned = value; }
        }

        public GeometryElement get_Geometry(Options options) => Geometry(options ?? new Options());
        internal virtual GeometryElement Geometry(Options options) => null;

        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference.ElementId == Id ? reference.GeometryObject : null;
    }

    public class ElementType : Element
    {
        /// <summary>
        /// This stub returns a blank bitmap of the requested size; Revit renders a preview of the
        /// type.
        /// </summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) => new System.Drawing.Bitmap(size.Width, size.Height);
    }

    public class Level : Element
    {
        public double Elevation { get; internal set; }
    }

    public class SketchPlane : Element
    {
        private readonly Plane plane;
        internal SketchPlane(Plane plane) { this.plane = plane; }
        public Plane GetPlane() => plane;
    }

    public class GraphicsStyle : Element
    {
        internal Category GraphicsStyleCategory { get; set; }
    }

    public class ParameterFilterElement : Element { }

    public class LinePattern
    {
        public LinePattern(string name) { Name = name; }
        internal string Name { get; }
        internal IList<LinePatternSegment> Segments { get; private set; } = new List<LinePatternSegment>();
        public void SetSegments(IList<LinePatternSegment> segments) => Segments = segments.ToList();
    }

    public class LinePatternSegment
    {
        public LinePatternSegment(LinePatternSegmentType type, double length) { Type = type; Length = length; }
        internal LinePatternSegmentType Type { get; }
        internal double Length { get; }
    }

    public class LinePatternElement : Element
    {
        public static LinePatternElement GetLinePatternElementByName(Document document, string name) =>
            document.Elements.Values.OfType<LinePatternElement>().FirstOrDefault(p => p.Name == name);

        public static LinePatternElement Create(Document document, LinePattern linePattern) =>
            document.Add(new LinePatternElement { Name = linePattern.Name });
    }

    public class OverrideGraphicSettings
    {
        internal OverrideGraphicSettings() { }
        internal OverrideGraphicSettings(OverrideGraphicSettings other)
        {
            ProjectionLineColor = other.ProjectionLineColor;
            ProjectionLineWeight = other.ProjectionLineWeight;
            ProjectionLinePatternId = other.ProjectionLinePatternId;
        }
        public Color ProjectionLineColor { get; private set; } = new Color();
        internal int ProjectionLineWeight { get; private set; } = -1;
        internal ElementId ProjectionLinePatternId { get; private set; } = ElementId.InvalidElementId;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetProjectionLineWeight(int weight) { ProjectionLineWeight = weight; return this; }
        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId linePatternId) { ProjectionLinePatternId = linePatternId; return this; }

        public override string ToString() =>
            (ProjectionLineColor.IsValid ? " colour=" + ProjectionLineColor : "")
            + (ProjectionLineWeight > 0 ? " weight=" + ProjectionLineWeight : "")
            + (ProjectionLinePatternId.IntegerValue > 0 ? " pattern=" + ProjectionLinePatternId : "");
    }

    public class View : Element
    {
        private readonly Dictionary<ElementId, OverrideGraphicSettings> elementOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> categoryOverrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly Dictionary<ElementId, OverrideGraphicSettings> Filters = new Dictionary<ElementId, OverrideGraphicSettings>();
        internal readonly HashSet<ElementId> TemporarilyHidden = new HashSet<ElementId>();

        public Level GenLevel { get; internal set; }
        public SketchPlane SketchPlane { get; internal set; }

        public ICollection<ElementId> GetFilters() => Filters.Keys.ToList();
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => Copy(Filters, filterElementId);
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => Copy(categoryOverrides, categoryId);
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => Copy(elementOverrides, elementId);

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            Document.CheckModifiable();
            elementOverrides[elementId] = new OverrideGraphicSettings(overrideGraphicSettings);
        }

        public void HideElementsTemporary(ICollection<ElementId> elementIds) => TemporarilyHidden.UnionWith(elementIds);

        private static OverrideGraphicSettings Copy(Dictionary<ElementId, OverrideGraphicSettings> overrides, ElementId id) =>
            overrides.TryGetValue(id, out var o) ? new OverrideGraphicSettings(o) : new OverrideGraphicSettings();
    }

    public class ViewPlan : View { }

    public class CurveElement : Element
    {
        private Curve curve;
        private Element lineStyle;

        public Curve GeometryCurve
        {
            get => curve;
            internal set => curve = value.WithReference(new Reference(this));
        }

        public Element LineStyle
        {
            get => lineStyle;
            set { Document.CheckModifiable(); lineStyle = value; }
        }
    }

    public class ModelCurve : CurveElement { }
    public class ModelLine : ModelCurve { }
    public class DetailCurve : CurveElement { }
    public class DetailLine : DetailCurve { }

    public class Grid : Element
    {
        public Curve Curve { get; internal set; }
    }

    /// <summary>A wall's geometry is one box: its location line, its width across and its height up.</summary>
    public class Wall : Element
    {
        internal double Width { get; set; }
        internal double Height { get; set; }

        internal override GeometryElement Geometry(Options options)
        {
            var line = (Line)((LocationCurve)Location).Curve;
            XYZ start = line.GetEndPoint(0), end = line.GetEndPoint(1), along = line.Direction;
            XYZ across = new XYZ(-along.Y, along.X, 0), up = new XYZ(0, 0, 1);
            XYZ middle = (start + end).Scale(0.5) + up.Scale(Height / 2);
            var faces = new List<Face>
            {
                new PlanarFace(start + up.Scale(Height / 2), -along),
                new PlanarFace(end + up.Scale(Height / 2), along),
                new PlanarFace(middle + across.Scale(Width / 2), across),
                new PlanarFace(middle - across.Scale(Width / 2), -across),
                new PlanarFace(middle + up.Scale(Height / 2), up),
                new PlanarFace(middle - up.Scale(Height / 2), -up),
            };
            if (options.ComputeReferences)
                foreach (var face in faces) face.Reference = new Reference(this, face);
            return new GeometryElement(new Solid(faces));
        }
    }

    public class FamilySymbol : ElementType
    {
        private bool isActive;
        public string FamilyName { get; internal set; }
        public bool IsActive => isActive;

        public void Activate()
        {
            Document.CheckModifiable();
            isActive = true;
        }
    }

    public class FamilyInstance : Element
    {
        internal XYZ Point { get; set; }
        internal Level Level { get; set; }

        /// <summary>The room whose outline holds the instance's point in plan.</summary>
        public Architecture.Room Room =>
            Document.Elements.Values.OfType<Architecture.Room>().FirstOrDefault(r => r.Contains(Point));
    }

    public class Group : Element
    {
        internal List<ElementId> Members { get; set; }

        public ICollection<ElementId> UngroupMembers()
        {
            Document.Delete(Id);
            foreach (var id in Members) Document.GetElement(id).GroupId = ElementId.InvalidElementId;
            return Members;
        }
    }

    public class Dimension : Element
    {
        internal View View { get; set; }
        internal Line Curve { get; set; }
        internal ReferenceArray References { get; set; }
    }

    public class IndependentTag : Element
    {
        internal ElementId TaggedElementId { get; set; }
        public LeaderEndCondition LeaderEndCondition { get; set; }
        public XYZ LeaderElbow { get; set; }
        public XYZ TagHeadPosition { get; set; }
        public XYZ LeaderEnd { get; set; }
    }

    public class ReferencePlane : Element
    {
        public XYZ FreeEnd { get; internal set; }
        public Reference GetReference() => new Reference(this);
    }

    public class MEPCurve : Element { }

    public class SpatialElementBoundaryOptions { }

    public class BoundarySegment
    {
        private readonly Curve curve;
        internal BoundarySegment(Curve curve) { this.curve = curve; }
        public Curve GetCurve() => curve;
    }

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
        internal override bool Passes(Element element) => element.Category?.Id.IntegerValue == (int)category;
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<ElementFilter> filters = new List<ElementFilter>();
        public FilteredElementCollector(Document document) { this.document = document; }

        public FilteredElementCollector WherePasses(ElementFilter filter) { filters.Add(filter); return this; }
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public IList<Element> ToElements() => this.ToList();
        public Element FirstElement() => this.FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id ?? ElementId.InvalidElementId;

        /// <summary>
        /// This stub yields every element when no filter has been applied; Revit throws on a
        /// collector that has no filter.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() =>
            document.Elements.Values.Where(e => filters.All(f => f.Passes(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : Element
    {
        internal List<XYZ> Corners { get; set; }
        public override string Name => AsString(BuiltInParameter.ROOM_NAME) + " " + AsString(BuiltInParameter.ROOM_NUMBER);
        public ElementId LevelId { get; internal set; }
        public double BaseOffset { get; internal set; }
        public double LimitOffset { get; internal set; }

        private string AsString(BuiltInParameter id) => get_Parameter(id).AsString();

        /// <summary>
        /// The options are ignored in this stub, and it always returns one outer loop built from
        /// the corners, with no inner boundaries; Revit returns every boundary loop of the room.
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            var loop = Corners.Select((c, i) => new BoundarySegment(Line.CreateBound(c, Corners[(i + 1) % Corners.Count]))).ToList();
            return new List<IList<BoundarySegment>> { loop };
        }

        /// <summary>Even-odd test of the point against the outline, in plan.</summary>
        internal bool Contains(XYZ point)
        {
            bool inside = false;
            for (int i = 0, j = Corners.Count - 1; i < Corners.Count; j = i++)
            {
                XYZ a = Corners[i], b = Corners[j];
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : ElementType { }
    public class PipingSystemType : ElementType { }

    public class Pipe : MEPCurve
    {
        public static Pipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint)
        {
            var type = document.GetElement(pipeTypeId) as PipeType ?? throw new ArgumentException("pipeTypeId is not a pipe type.");
            if (!(document.GetElement(systemTypeId) is PipingSystemType)) throw new ArgumentException("systemTypeId is not a piping system type.");
            if (!(document.GetElement(levelId) is Level)) throw new ArgumentException("levelId is not a level.");
            var pipe = document.Add(new Pipe
            {
                Name = type.Name,
                Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_PipeCurves),
                Location = new LocationCurve(Line.CreateBound(startPoint, endPoint)),
                LevelId = levelId,
            });
            pipe.ChangeTypeId(pipeTypeId);
            return pipe;
        }

        internal ElementId LevelId { get; set; }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    public class ItemFactoryBase
    {
        internal readonly Document Document;
        internal ItemFactoryBase(Document document) { Document = document; }

        /// <summary>
        /// The sketch plane is ignored in this stub; Revit rejects a curve that does not lie in the
        /// given plane.
        /// </summary>
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane) =>
            Document.Add(new ModelLine { GeometryCurve = geometryCurve, Category = Lines });

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve) =>
            Document.Add(new DetailLine { GeometryCurve = geometryCurve, Category = Lines });

        public Dimension NewDimension(View view, Line line, ReferenceArray references)
        {
            if (references.Size < 2) throw new ArgumentException("A dimension needs at least two references.");
            return Document.Add(new Dimension { View = view, Curve = line, References = references });
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) =>
            NewFamilyInstance(location, symbol, null, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            if (!symbol.IsActive) throw new ArgumentException("The symbol is not active.");
            var instance = Document.Add(new FamilyInstance { Name = symbol.Name, Category = symbol.Category, Point = location, Level = level });
            instance.ChangeTypeId(symbol.Id);
            return instance;
        }

        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            var group = Document.Add(new Group { Members = elementIds.ToList() });
            foreach (var id in elementIds) Document.GetElement(id).GroupId = group.Id;
            return group;
        }

        /// <summary>
        /// This stub ignores the leader, tag mode and orientation arguments, and it keeps only the
        /// tagged element and the head point; Revit applies all of them when it places the tag.
        /// </summary>
        public IndependentTag NewTag(View view, Element elemToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt) =>
            Document.Add(new IndependentTag { TaggedElementId = elemToTag.Id, TagHeadPosition = pnt });

        private Category Lines => Document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
    }

    public class FamilyItemFactory : ItemFactoryBase
    {
        internal FamilyItemFactory(Document document) : base(document) { }
    }
}

// Types that RalbeTec names without using them, and namespaces that it imports without taking a type from
// them; each namespace holds one of Revit's types.
namespace Autodesk.Revit.DB { public class ElementLevelFilter { } }
namespace Autodesk.Revit.DB.Analysis { public class SpatialFieldManager : Element { } }
namespace Autodesk.Revit.DB.Events { public class DocumentChangedEventArgs : EventArgs { } }
namespace Autodesk.Revit.DB.ExtensibleStorage { public class Schema { } }
namespace Autodesk.Revit.DB.IFC { public class ExporterIFC { } }
namespace Autodesk.Revit.DB.Lighting { public class LightType { } }
namespace Autodesk.Revit.DB.Mechanical { public class Duct : MEPCurve { } }
