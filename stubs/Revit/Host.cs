// Stand-in for the Revit host program: reads an add-in manifest, starts its applications, opens a model file,
// clicks the named commands' ribbon items, runs the external events Revit would run when idle, replays the
// model file's scripted mouse input, answers the add-in's modal windows from the model file's scripted presses
// and prints the result and every element of the document.
// Usage: Revit.exe <manifest.addin> <model file> [command FullClassName]...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Gma.UserActivityMonitor;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RalbeTec.Tests")]

namespace RevitHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Revit.exe <manifest.addin> <model file> [command FullClassName]...");
                return 2;
            }
            // The model is opened before the manifest is read, so applications start with a
            // document already open, whereas Revit runs OnStartup before any model is open.
            var session = Session.Open(File.ReadAllText(args[1]));
            session.LoadManifest(args[0]);
            foreach (string command in args.Skip(2)) session.Click(command);
            // External events raised by the commands run only here, after all the named commands,
            // whereas Revit runs them when it goes idle after each command.
            session.Idle();
            foreach (string line in session.Describe()) Console.WriteLine(line);
            session.ShutDown();
            return 0;
        }
    }

    /// <summary>One Revit session with one open model.</summary>
    internal class Session
    {
        internal static Session Current { get; private set; }
        internal readonly Document Document;
        internal readonly UIApplication UIApplication;
        internal readonly Dictionary<string, Type> Commands = new Dictionary<string, Type>();
        internal readonly Dictionary<string, RibbonItem> Ribbon = new Dictionary<string, RibbonItem>();
        private readonly List<IExternalApplication> applications = new List<IExternalApplication>();
        private readonly List<string[]> mouseInput;
        private readonly Queue<string> presses;
        internal readonly List<string> Dialogs = new List<string>();
        internal Result LastResult;
        internal string LastMessage;

        static Session() { System.Windows.Forms.Application.Idle += AnswerDialogs; }

        private Session(Document document, UIDocument uidoc, List<string[]> mouseInput, Queue<string> presses)
        {
            Document = document;
            UIApplication = new UIApplication(uidoc);
            this.mouseInput = mouseInput;
            this.presses = presses;
            Current = this;
        }

        /// <summary>A modal window gets the next scripted press when that names one of its buttons; else it is closed.</summary>
        private static void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                // Mono draws a message box's text itself and keeps it in this field.
                string text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string
                    ?? string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text));
                var button = form.Controls.OfType<Button>().FirstOrDefault(b => Current.presses.Count > 0 && b.Text == Current.presses.Peek());
                if (button == null) form.Close();
                else
                {
                    Current.presses.Dequeue();
                    button.PerformClick();
                }
                Current.Dialogs.Add(form.Text + ": " + text + " -> " + (button == null ? "closed" : form.DialogResult.ToString()));
                Console.WriteLine("[Window] " + Current.Dialogs.Last());
            }
        }

        internal void LoadManifest(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            foreach (var addIn in XDocument.Load(path).Root.Elements("AddIn"))
            {
                var assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
                string className = (string)addIn.Element("FullClassName");
                if ((string)addIn.Attribute("Type") == "Application") Start(assembly, className);
                else AddCommand(assembly.GetType(className, true), (string)addIn.Element("Text") ?? className);
            }
        }

        /// <summary>An application that cannot start is reported and left out, as Revit does.</summary>
        private void Start(Assembly assembly, string className)
        {
            try
            {
                var application = (IExternalApplication)assembly.CreateInstance(className, false);
                Result result = application.OnStartup(new UIControlledApplication());
                if (result == Result.Succeeded) applications.Add(application);
                Console.WriteLine("Application " + className + ": " + result);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Application " + className + " could not start: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        private void AddCommand(Type type, string text)
        {
            string commandId = "CustomCtrl_%CustomCtrl_%Add-Ins%External Tools%" + text;
            Commands[commandId] = type;
            Ribbon[type.FullName] = new RibbonItem(text, commandId);
        }

        /// <summary>A click on a command's ribbon item.</summary>
        internal void Click(string className)
        {
            if (!Ribbon.TryGetValue(className, out var item))
            {
                Console.WriteLine(className + ": no such command on the ribbon");
                return;
            }
            ComponentManager.OnItemExecuted(item);
            UIFrameworkServices.ExternalCommandHelper.executeExternalCommand(UIFramework.ControlHelper.GetCommandId(item));
            Console.WriteLine(className + ": " + LastResult + (string.IsNullOrEmpty(LastMessage) ? "" : " (" + LastMessage + ")"));
        }

        /// <summary>Runs a command as Revit does: a cancelled pick cancels it, an exception fails it, and a
        /// transaction it leaves open is rolled back.</summary>
        internal void Execute(string commandId)
        {
            string message = "";
            try
            {
                var command = (IExternalCommand)Activator.CreateInstance(Commands[commandId]);
                LastResult = command.Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet());
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                LastResult = Result.Cancelled;
            }
            catch (Exception ex)
            {
                LastResult = Result.Failed;
                message = ex.GetType().Name + ": " + ex.Message;
            }
            Document.OpenTransaction?.RollBack();
            LastMessage = message;
        }

        /// <summary>Revit idle: pending external events run, then the scripted mouse input is replayed outside
        /// any API context, each input followed by the external events it raised.</summary>
        internal void Idle()
        {
            ExternalEvent.RunPending(UIApplication);
            foreach (string[] input in mouseInput)
            {
                int x = int.Parse(input[2]), y = int.Parse(input[3]);
                Document.OutsideApiContext = true;
                if (input[1] == "move") HookManager.SimulateMouseMove(x, y);
                else HookManager.SimulateMouseClick(x, y);
                Document.OutsideApiContext = false;
                ExternalEvent.RunPending(UIApplication);
            }
        }

        internal void ShutDown()
        {
            foreach (var application in applications) application.OnShutdown(new UIControlledApplication());
        }

        internal IEnumerable<string> Describe()
        {
            View view = Document.ActiveView;
            foreach (Element e in Document.Elements.Values)
            {
                var s = new StringBuilder(e.Id + " " + e.GetType().Name);
                if (e.Name != "") s.Append(" \"" + e.Name + "\"");
                if (e.Category != null) s.Append(" [" + e.Category.Name + "]");
                switch (e)
                {
                    case Level l: s.Append(" elevation=" + l.Elevation); break;
                    case View v:
                        s.Append(" level=" + v.GenLevel?.Id + (v == view ? " active" : ""));
                        foreach (var ui in UIApplication.ActiveUIDocument.GetOpenUIViews().Where(u => u.ViewId == v.Id))
                            s.Append(" zoom=" + string.Join("-", ui.GetZoomCorners()));
                        break;
                    case Wall w: s.Append(" width=" + w.Width + " height=" + w.Height); break;
                    case Room r: s.Append(" level=" + r.LevelId + " offsets=" + r.BaseOffset + "," + r.LimitOffset + " corners=" + string.Join(" ", r.Corners)); break;
                    case CurveElement c: s.Append(" " + c.GeometryCurve + (c.LineStyle == null ? "" : " style=" + c.LineStyle.Name)); break;
                    case Grid g: s.Append(" " + g.Curve); break;
                    case FamilySymbol f: s.Append(" family=\"" + f.FamilyName + "\"" + (f.IsActive ? " active" : "")); break;
                    case FamilyInstance f: s.Append(" at " + f.Point + " level=" + f.Level?.Id); break;
                    case Dimension d: s.Append(" view=" + d.View.Id + " " + d.Curve + " refs=[" + string.Join("; ", d.References) + "]"); break;
                    case Autodesk.Revit.DB.Group g: s.Append(" members=" + string.Join(",", g.Members)); break;
                    case IndependentTag t: s.Append(" of " + t.TaggedElementId + " head=" + t.TagHeadPosition); break;
                    case GraphicsStyle g: s.Append(" subcategory colour=" + g.GraphicsStyleCategory.LineColor + " weight=" + g.GraphicsStyleCategory.ProjectionLineWeight); break;
                    case ParameterFilterElement f: s.Append(" in active view:" + view.GetFilterOverrides(f.Id)); break;
                }
                if (e.Location is LocationCurve lc) s.Append(" " + lc.Curve);
                if (e.GetTypeId() != ElementId.InvalidElementId) s.Append(" type=" + e.GetTypeId());
                foreach (Parameter p in e.Parameters) s.Append(" " + p.Definition.Name + "=" + p.Value);
                if (e.GroupId != ElementId.InvalidElementId) s.Append(" group=" + e.GroupId);
                s.Append(view.GetElementOverrides(e.Id));
                if (view.TemporarilyHidden.Contains(e.Id)) s.Append(" hidden");
                yield return s.ToString();
            }
            ElementType posted = UIApplication.ActiveUIDocument.PostedPlacement;
            if (posted != null) yield return "Placement posted for type " + posted.Id + " \"" + posted.Name + "\"";
        }

        /// <summary>Opens a model file: one item a line, elements numbered in file order, then the scripted input.</summary>
        internal static Session Open(string modelText)
        {
            var doc = new Document();
            var uidoc = new UIDocument(doc);
            var mouseInput = new List<string[]>();
            var presses = new Queue<string>();
            var categories = doc.Settings.Categories;
            var open = new Transaction(doc, "Open");
            open.Start();
            foreach (string line in modelText.Split('\n'))
            {
                string[] t = Regex.Matches(line.Split('#')[0], "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
                if (t.Length == 0) continue;
                double D(int i) => double.Parse(t[i], CultureInfo.InvariantCulture);
                XYZ P(int i, double z) => new XYZ(D(i), D(i + 1), z);
                XYZ P3(int i) => P(i, D(i + 2));
                ElementId Id(string s) => new ElementId(int.Parse(s));
                ElementId First<T>() => new FilteredElementCollector(doc).OfClass(typeof(T)).FirstElementId();
                switch (t[0])
                {
                    case "level": doc.Add(new Level { Name = t[1], Elevation = D(2) }); break;
                    case "view":
                        var level = (Level)doc.GetElement(Id(t[2]));
                        var view = doc.Add(new ViewPlan { Name = t[1], GenLevel = level, SketchPlane = new SketchPlane(new Plane(new XYZ(0, 0, level?.Elevation ?? 0))) });
                        if (doc.ActiveView == null) doc.ActiveView = view;
                        break;
                    case "window":
                        View last = doc.Elements.Values.OfType<View>().Last();
                        uidoc.Views.Add(new UIView(last.Id, new Rectangle((int)D(1), (int)D(2), (int)D(3), (int)D(4)), P(5, last.GenLevel?.Elevation ?? 0), P(7, last.GenLevel?.Elevation ?? 0)));
                        break;
                    case "wall": doc.Add(new Wall { Location = new LocationCurve(Line.CreateBound(P(1, 0), P(3, 0))), Width = D(5), Height = D(6) }); break;
                    case "room":
                        var corners = Enumerable.Range(0, (t.Length - 6) / 2).Select(i => P(6 + 2 * i, 0)).ToList();
                        var room = doc.Add(new Room
                        {
                            Category = categories.get_Item(BuiltInCategory.OST_Rooms),
                            LevelId = Id(t[3]), BaseOffset = D(4), LimitOffset = D(5), Corners = corners,
                            Location = corners.Count > 0 ? new Location() : null,
                        });
                        room.AddParameter("Name", t[1], BuiltInParameter.ROOM_NAME);
                        room.AddParameter("Number", t[2], BuiltInParameter.ROOM_NUMBER);
                        break;
                    case "pipetype": doc.Add(new PipeType { Name = t[1], Category = categories.get_Item(BuiltInCategory.OST_PipeCurves) }); break;
                    case "pipingsystem": doc.Add(new PipingSystemType { Name = t[1] }); break;
                    case "pipe": Pipe.Create(doc, First<PipingSystemType>(), First<PipeType>(), doc.ActiveView.GenLevel.Id, P3(1), P3(4)); break;
                    case "family":
                        var category = categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), t[1]));
                        doc.Add(new FamilySymbol { Category = category, FamilyName = t[2], Name = t[3] });
                        break;
                    case "linepattern": LinePatternElement.Create(doc, new LinePattern(t[1])); break;
                    case "filter":
                        var filter = doc.Add(new ParameterFilterElement { Name = t[1] });
                        doc.ActiveView.Filters[filter.Id] = t[2] == "none" ? new OverrideGraphicSettings()
                            : new OverrideGraphicSettings().SetProjectionLineColor(new Color(byte.Parse(t[2]), byte.Parse(t[3]), byte.Parse(t[4])));
                        break;
                    case "grid": doc.Add(new Grid { Name = t[1], Curve = Line.CreateBound(P(2, 0), P(4, 0)) }); break;
                    case "modelline": doc.Create.NewModelCurve(Line.CreateBound(P3(1), P3(4)), doc.ActiveView.SketchPlane); break;
                    case "detailline": doc.Create.NewDetailCurve(doc.ActiveView, Line.CreateBound(P(1, 0), P(3, 0))); break;
                    case "pick": uidoc.Selection.Picks.Enqueue(t.Skip(1).Select(Id).ToArray()); break;
                    case "pickpoint": uidoc.Selection.Points.Enqueue(P3(1)); break;
                    case "select": uidoc.Selection.Selected.AddRange(t.Skip(1).Select(Id)); break;
                    case "mouse": mouseInput.Add(t); break;
                    case "press": presses.Enqueue(t[1]); break;
                    default: throw new FormatException("Unknown model item: " + line);
                }
            }
            open.Commit();
            return new Session(doc, uidoc, mouseInput, presses);
        }
    }
}
