// Stand-in for Revit's UI API (RevitAPIUI.dll) and for the ribbon internals of Revit's AdWindows, UIFramework
// and UIFrameworkServices: Revit cannot be had here. Picks come from the model file's scripted input.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// This stub's TransactionMode has only Manual, unlike Revit's, which also has ReadOnly.
    /// </summary>
    public enum TransactionMode { Manual }
    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The mode is dropped here, while Revit reads it from the command class before running the
        /// command.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal Application() { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// This stub derives from System.OperationCanceledException, unlike Revit, where this exception
    /// derives from Autodesk.Revit.Exceptions.ApplicationException, so a catch of the system type
    /// catches it here but not in Revit.
    /// </summary>
    public class OperationCanceledException : System.OperationCanceledException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The values differ from Revit's, where Failed is -1, Succeeded 0 and Cancelled 1.
    /// </summary>
    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class UIControlledApplication
    {
        internal UIControlledApplication() { }
    }

    public class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        internal UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
            Application = new ApplicationServices.Application();
        }
        public UIDocument ActiveUIDocument { get; }
        public ApplicationServices.Application Application { get; }
        /// <summary>
        /// Nothing in this stub raises ViewActivated, unlike Revit, which raises it when a view
        /// becomes active.
        /// </summary>
        public event EventHandler<Events.ViewActivatedEventArgs> ViewActivated;
    }

    public class UIDocument
    {
        internal readonly List<UIView> Views = new List<UIView>();

        internal UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
        internal ElementType PostedPlacement { get; private set; }

        public IList<UIView> GetOpenUIViews() => Views.ToList();

        /// <summary>Revit brings the element into view; this host draws no views, so nothing changes.</summary>
        public void ShowElements(Element element) { }

        /// <summary>Revit starts placing the type after the current API call returns.</summary>
        public void PostRequestForElementTypePlacement(ElementType elementType) =>
            PostedPlacement = elementType ?? throw new ArgumentNullException(nameof(elementType));
    }

    public class Rectangle
    {
        internal Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class UIView
    {
        private readonly Rectangle rectangle;
        private XYZ corner1, corner2;

        internal UIView(ElementId viewId, Rectangle rectangle, XYZ corner1, XYZ corner2)
        {
            ViewId = viewId;
            this.rectangle = rectangle;
            this.corner1 = corner1;
            this.corner2 = corner2;
        }

        public ElementId ViewId { get; }
        public Rectangle GetWindowRectangle() => rectangle;
        public IList<XYZ> GetZoomCorners() => new List<XYZ> { corner1, corner2 };

        /// <summary>Zooming in by two moves each corner halfway towards the centre.</summary>
        internal void ZoomIn()
        {
            XYZ centre = new XYZ((corner1.X + corner2.X) / 2, (corner1.Y + corner2.Y) / 2, (corner1.Z + corner2.Z) / 2);
            corner1 = new XYZ((corner1.X + centre.X) / 2, (corner1.Y + centre.Y) / 2, (corner1.Z + centre.Z) / 2);
            corner2 = new XYZ((corner2.X + centre.X) / 2, (corner2.Y + centre.Y) / 2, (corner2.Z + centre.Z) / 2);
        }
    }

    public class ExternalEvent
    {
        internal static readonly List<ExternalEvent> Pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;
        private bool disposed;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        /// <summary>Queues the handler for Revit to run when it is idle; a raise while one is pending adds nothing.</summary>
        public void Raise()
        {
            if (!disposed && !Pending.Contains(this)) Pending.Add(this);
        }

        public void Dispose()
        {
            disposed = true;
            Pending.Remove(this);
        }

        /// <summary>What Revit does when idle: runs each raised handler once, in the order raised.</summary>
        internal static void RunPending(UIApplication app)
        {
            while (Pending.Count > 0)
            {
                var next = Pending[0];
                Pending.RemoveAt(0);
                try { next.handler.Execute(app); }
                catch (Exception ex) { Console.WriteLine("External event " + next.handler.GetName() + " failed: " + ex.Message); }
            }
        }
    }

    public static class TaskDialog
    {
        /// <summary>
        /// This stub only writes a line to the console and returns nothing, unlike Revit, which
        /// shows a modal dialog and returns a TaskDialogResult.
        /// </summary>
        public static void Show(string title, string mainInstruction) => Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
    }
}

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// Only Element exists here, unlike Revit, which also has Face, Edge, PointOnElement and
    /// others.
    /// </summary>
    public enum ObjectType { Element }

    [Flags]
    public enum ObjectSnapTypes { None = 0, Endpoints = 1, Nearest = 2, Intersections = 4 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>Each pick is answered by the next scripted answer; a refused or missing one cancels the pick, as Escape does.</summary>
    public class Selection
    {
        private readonly Document document;
        internal readonly Queue<ElementId[]> Picks = new Queue<ElementId[]>();
        internal readonly Queue<XYZ> Points = new Queue<XYZ>();
        internal readonly List<ElementId> Selected = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, null, null);
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => PickObject(objectType, selectionFilter, null);
        /// <summary>
        /// The object type and the status prompt are ignored here, while Revit uses the first to
        /// choose what can be picked and shows the second.
        /// </summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => Pick(selectionFilter).First();
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => Pick(selectionFilter);

        public XYZ PickPoint(string statusPrompt) => PickPoint(ObjectSnapTypes.None, statusPrompt);

        /// <summary>
        /// The snap settings and the prompt are ignored here, while Revit snaps the picked point by
        /// them.
        /// </summary>
        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt) =>
            Points.Count > 0 ? Points.Dequeue() : throw Cancelled();

        public ICollection<ElementId> GetElementIds() => Selected.ToList();

        private IList<Reference> Pick(ISelectionFilter filter)
        {
            if (Picks.Count == 0) throw Cancelled();
            var references = new List<Reference>();
            foreach (var id in Picks.Dequeue())
            {
                var element = document.GetElement(id);
                if (element == null || (filter != null && !filter.AllowElement(element))) throw Cancelled();
                references.Add(new Reference(element));
            }
            return references;
        }

        private static Exception Cancelled() => new Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }
}

namespace Autodesk.Internal.Windows
{
    public class RibbonItemExecutedEventArgs : EventArgs
    {
        internal RibbonItemExecutedEventArgs(Autodesk.Windows.RibbonItem item) { Item = item; }
        public Autodesk.Windows.RibbonItem Item { get; }
    }
}

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        internal RibbonItem(string text, string commandId) { Text = text; CommandId = commandId; }
        public string Text { get; }
        internal string CommandId { get; }
    }

    public static class ComponentManager
    {
        public static event EventHandler<Autodesk.Internal.Windows.RibbonItemExecutedEventArgs> ItemExecuted;

        /// <summary>The handle of Revit's main window; this host has none.</summary>
        public static IntPtr ApplicationWindow => IntPtr.Zero;

        internal static void OnItemExecuted(RibbonItem item) =>
            ItemExecuted?.Invoke(null, new Autodesk.Internal.Windows.RibbonItemExecutedEventArgs(item));
    }
}

namespace UIFramework
{
    public static class ControlHelper
    {
        public static string GetCommandId(Autodesk.Windows.RibbonItem item) => item.CommandId;
    }
}

namespace UIFrameworkServices
{
    using RevitHost;

    /// <summary>Runs the external commands that the manifest put on the ribbon.</summary>
    public static class ExternalCommandHelper
    {
        public static bool CanExecute(string commandId) => Session.Current.Commands.ContainsKey(commandId);
        public static void executeExternalCommand(string commandId) => Session.Current.Execute(commandId);
    }

    /// <summary>Runs Revit's own commands by id.</summary>
    public static class CommandHandlerService
    {
        private static readonly Dictionary<string, Action<Autodesk.Revit.UI.UIApplication>> handlers =
            new Dictionary<string, Action<Autodesk.Revit.UI.UIApplication>>
            {
                ["ID_ZOOM_IN"] = app => app.ActiveUIDocument.GetOpenUIViews()
                    .First(v => v.ViewId == app.ActiveUIDocument.Document.ActiveView.Id).ZoomIn(),
            };

        public static bool canExecute(string commandId) => handlers.ContainsKey(commandId);
        public static void invokeCommandHandler(string commandId) => handlers[commandId](Session.Current.UIApplication);
    }
}
