/*
 * Checks the helper classes that the commands use, each against a small model from Model.Open or
 * against plain geometry. The checks cover GeoMath line and plane tests, head spacing from
 * SelValue, family, line style, override, room and tag lookups, and the selection filters. They
 * also cover the Document.Invoke transaction wrapper, the request slots and Hook handler that
 * external events consume, and running commands by id. Element ids asserted here follow from the
 * base model taking ids 1 to 5 and each scripted element taking the next id in the order written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using DotNet.Revit.InvokeCommand;
using RalbeTec.ExtEvent;
using RalbeTec.Spray;
using Xunit;

namespace RalbeTec.Tests
{
    /// <summary>The rules that the commands and the sprinkler layout rest on.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// A two-foot segment on the x axis from the origin. Several checks below rely on points
        /// lying past its end at x = 2.
        /// </summary>
        private static readonly Line AlongX = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(2, 0, 0));

        /// <summary>
        /// The crossing line meets AlongX at (1,0,0), and a line running the other way still counts
        /// as parallel. dot_online counts the end point (2,0,0) but rejects a point past the end or
        /// 0.1 off the line.
        /// </summary>
        [Fact]
        public void GeoMath_IntersectionParallelAndPointOnSegment()
        {
            var across = Line.CreateBound(new XYZ(1, -1, 0), new XYZ(1, 1, 0));
            Assert.Equal("(1, 0, 0)", GeoMath.intersection(AlongX, across).ToString());
            Assert.True(GeoMath.parallel(AlongX, Line.CreateBound(new XYZ(5, 1, 0), new XYZ(0, 1, 0))));
            Assert.False(GeoMath.parallel(AlongX, across));
            Assert.True(GeoMath.dot_online(new XYZ(2, 0, 0), AlongX));
            Assert.False(GeoMath.dot_online(new XYZ(3, 0, 0), AlongX));
            Assert.False(GeoMath.dot_online(new XYZ(1, 0.1, 0), AlongX));
        }

        /// <summary>
        /// dot_line_foot and ptoline treat AlongX as unbounded: (3,4,0) lies past the end at x = 2,
        /// yet its foot is (3,0,0) at distance 4. linetopdN moves (1,2,0) three units along (0,0,2)
        /// to (1,2,3), so the direction's length does not scale the offset. A point on the line is
        /// on neither side. The plane through (0,0,5) has normal (0,0,1), so (3,4,9) is 9 - 5 = 4
        /// from it.
        /// </summary>
        [Fact]
        public void GeoMath_FootDistanceOffsetAndSides()
        {
            Assert.Equal("(3, 0, 0)", GeoMath.dot_line_foot(new XYZ(3, 4, 0), AlongX).ToString());
            Assert.Equal(4, GeoMath.ptoline(new XYZ(3, 4, 0), AlongX), 9);
            Assert.Equal("(1, 2, 3)", GeoMath.linetopdN(new XYZ(1, 2, 0), new XYZ(0, 0, 2), 3).ToString());
            Assert.True(GeoMath.same_side(new XYZ(0, 1, 0), new XYZ(5, 3, 0), AlongX));
            Assert.False(GeoMath.same_side(new XYZ(0, 1, 0), new XYZ(5, -3, 0), AlongX));
            Assert.True(GeoMath.opposite_side(new XYZ(0, 1, 0), new XYZ(5, -3, 0), AlongX));
            Assert.False(GeoMath.opposite_side(new XYZ(1, 0, 0), new XYZ(5, -3, 0), AlongX));
            var raised = new Plane(new XYZ(0, 0, 5));
            Assert.Equal("(0, 0, 1)", GeoMath.pvec(raised).ToString());
            Assert.Equal(4, GeoMath.ptoplane(new XYZ(3, 4, 9), raised), 9);
        }

        /// <summary>
        /// A 10000 side gets three heads 3300 apart with 1700 left at each end. A 3060 side gets a
        /// single head at 1550.
        /// </summary>
        [Fact]
        public void SelValue_GetSidesSpacesHeadsAlongASide()
        {
            Assert.Equal(new[] { 1700.0, 5000, 8300 }, SelValue.GetSides(10000));
            Assert.Equal(new[] { 1550.0 }, SelValue.GetSides(3060));
        }

        /// <summary>
        /// The name list holds each sprinkler family once and leaves out the pipe-tag family. Two
        /// symbols are named 15mm, and the lookup must return id 6, the Pendent one added first,
        /// and make it active. That is why the lookup and placement run inside a transaction.
        /// Standard is the base model's pipe type, id 3, while Copper is absent from this model and
        /// gives null.
        /// </summary>
        [Fact]
        public void DoFamily_ListsFindsActivatesPlacesAndPreviewsTypes()
        {
            var s = Model.Open("family OST_Sprinklers \"Pendent\" \"15mm\"\nfamily OST_Sprinklers \"Pendent\" \"20mm\"\n"
                + "family OST_Sprinklers \"Upright\" \"15mm\"\nfamily OST_PipeTags \"Tag\" \"Size\"\n");
            Document doc = s.Document;
            Assert.Equal(new[] { "Pendent", "Upright" }, DoFamily.GetFamilyNameList(doc, BuiltInCategory.OST_Sprinklers));
            Assert.Equal(new[] { "15mm", "20mm" }, DoFamily.GetFamilySymbolNameList(doc, BuiltInCategory.OST_Sprinklers, "Pendent"));
            doc.Invoke(t =>
            {
                FamilySymbol symbol = DoFamily.GetFamilySymbol(doc, BuiltInCategory.OST_Sprinklers, "15mm");
                Assert.Equal(6, symbol.Id.IntegerValue);
                Assert.True(symbol.IsActive);
                Assert.Equal(symbol.Id, DoFamily.CreatFamilyInstance(doc, symbol, new XYZ(1, 2, 3)).GetTypeId());
            });
            Assert.Equal(new System.Drawing.Size(300, 300), DoFamily.GetFamilyImage(doc, BuiltInCategory.OST_Sprinklers, "20mm").Size);
            Assert.Equal(3, DoFamily.FindSystemFamilyType(doc, typeof(PipeType), "Standard", BuiltInCategory.OST_PipeCurves).Id.IntegerValue);
            Assert.Null(DoFamily.FindSystemFamilyType(doc, typeof(PipeType), "Copper", BuiltInCategory.OST_PipeCurves));
        }

        /// <summary>
        /// Both lines ask for a style named Red. The first call creates it with red at weight 10.
        /// The second finds it by name and reuses it unchanged, so the blue colour and weight 1 are
        /// not applied. The end segment pattern is id 5, the base model's Center pattern.
        /// </summary>
        [Fact]
        public void DoLineStyle_CreatesAStyleOnceThenFindsIt()
        {
            var s = Model.Open("modelline 0 0 0 10 0 0\nmodelline 0 5 0 10 5 0\n");
            Document doc = s.Document;
            var lines = s.All<ModelLine>();
            doc.Invoke(t =>
            {
                DoLineStyle.SetLineStyle(doc, lines[0], "Red", new Color(255, 0, 0), 10);
                DoLineStyle.SetLineStyle(doc, lines[1], "Red", new Color(0, 0, 255), 1);
            });
            var style = Assert.Single(s.All<GraphicsStyle>());
            Assert.All(lines, l => Assert.Same(style, l.LineStyle));
            Assert.Equal("(255,0,0)", style.GraphicsStyleCategory.LineColor.ToString());
            Assert.Equal(10, style.GraphicsStyleCategory.ProjectionLineWeight);
            Assert.Equal(new ElementId(5), style.Parameters.Single(p => p.Definition.Name == "End Segment Pattern").Value);

            // A document with no "Center" line pattern still gets the style.
            var bare = Model.Open("modelline 0 0 0 10 0 0\n", "level \"Level 1\" 0\nview \"Level 1\" 1\n");
            var line = bare.All<ModelLine>()[0];
            bare.Document.Invoke(t => DoLineStyle.SetLineStyle(bare.Document, line, "Red", new Color(255, 0, 0), 10));
            Assert.Same(Assert.Single(bare.All<GraphicsStyle>()), line.LineStyle);
        }

        /// <summary>
        /// The pipe is element 6 and Dash is element 7. With no override set, the colour reads as
        /// invalid. After the three calls, colour, weight 10 and pattern 7 are all present, so no
        /// setter clears what another one set.
        /// </summary>
        [Fact]
        public void DoOverridGraphicSettings_EachSettingKeepsTheOthers()
        {
            var s = Model.Open("pipe 0 0 0 10 0 0\nlinepattern \"Dash\"\n");
            Document doc = s.Document;
            var pipe = new ElementId(6);
            Assert.False(DoOverridGraphicSettings.GetElementColor(doc, pipe).IsValid);
            doc.Invoke(t =>
            {
                DoOverridGraphicSettings.SetElementColor(doc, pipe, new Color(0, 0, 255));
                DoOverridGraphicSettings.SetElementLineWeight(doc, pipe);
                DoOverridGraphicSettings.SetElementLinePattern(doc, pipe, "Dash");
            });
            Assert.Equal("(0,0,255)", DoOverridGraphicSettings.GetElementColor(doc, pipe).ToString());
            Assert.Equal(" colour=(0,0,255) weight=10 pattern=7", doc.ActiveView.GetElementOverrides(pipe).ToString());
        }

        /// <summary>
        /// Level 2 is element 6, and the rooms follow as Office 7, Store 8 and Lab 9, which matches
        /// the id asserted for Lab. Rooms are keyed by name and number joined with a space. Store
        /// is written with no corner points and Lab sits on Level 2, so only Office is listed for
        /// Level 1. The tooltip gives the name and number on two labelled lines.
        /// </summary>
        [Fact]
        public void DoRoom_FindsPlacedRoomsByLevelAndName()
        {
            var s = Model.Open("level \"Level 2\" 10\nroom \"Office\" \"101\" 1 0 10 0 0 10 0 10 10 0 10\n"
                + "room \"Store\" \"102\" 1 0 10\nroom \"Lab\" \"201\" 6 0 10 0 0 5 0 5 5\n");
            Document doc = s.Document;
            Assert.Equal(new[] { "Office 101" }, DoRoom.GetLevelRoom(doc, (Level)doc.GetElement(new ElementId(1))));
            Assert.Equal(9, DoRoom.GetRoomFromName(doc, "Lab 201").Id.IntegerValue);
            Assert.Null(DoRoom.GetRoomFromName(doc, "Hall 301"));
            Assert.True(DoRoom.HaRoom(s.All<Room>(), "Store 102"));
            Assert.False(DoRoom.HaRoom(new List<Room>(), "Store 102"));
            Assert.Equal("名称:Office\n编号:101", DoRoom.RoomToolTip(doc, "Office 101"));
        }

        /// <summary>
        /// The tag type Size is element 7, after the pipe at 6. An unknown name throws
        /// InvalidOperationException rather than returning null. The tag is made inside a
        /// transaction on element 6, with its head at the given point.
        /// </summary>
        [Fact]
        public void DoTag_FindsATagTypeByName_AndTagsAnElement()
        {
            var s = Model.Open("pipe 0 0 0 10 0 0\nfamily OST_PipeTags \"Tag\" \"Size\"\n");
            Document doc = s.Document;
            Assert.Equal(7, DoTag.GetTag(doc, "Size").Id.IntegerValue);
            Assert.Throws<InvalidOperationException>(() => DoTag.GetTag(doc, "Slope"));
            doc.Invoke(t => DoTag.GetTag(doc, doc.GetElement(new ElementId(6)), true, new XYZ(5, 0, 0)));
            var tag = Assert.Single(s.All<IndependentTag>());
            Assert.Equal(6, tag.TaggedElementId.IntegerValue);
            Assert.Equal("(5, 0, 0)", tag.TagHeadPosition.ToString());
        }

        /// <summary>
        /// Elements 6 to 11 are, in order, the wall, model line, detail line, grid, room and pipe.
        /// The line filter lets through the wall and grid as well as both lines, and the Ids filter
        /// admits only the listed ids. The wall filter accepts a reference to one of the wall's
        /// faces but not a reference to the whole wall.
        /// </summary>
        [Fact]
        public void SelectionFilters_AllowOnlyTheirKinds()
        {
            var s = Model.Open("wall 0 0 10 0 0.5 3\nmodelline 0 1 0 5 1 0\ndetailline 0 2 5 2\ngrid \"A\" 0 3 5 3\n"
                + "room \"Office\" \"101\" 1 0 10 0 0 5 0 5 5\npipe 0 0 0 10 0 0\n");
            // Ids below 6 belong to the base model and are left out.
            var all = s.Document.Elements.Values.Where(e => e.Id.IntegerValue >= 6).ToList();
            Assert.Equal(new[] { 6, 7, 8, 9 }, Allowed(new LineSelectionFilter(), all));
            Assert.Equal(new[] { 10 }, Allowed(new RoomSelectionFilter(), all));
            Assert.Equal(new[] { 11 }, Allowed(new MepSelectionFilter(), all));
            Assert.Equal(new[] { 7 }, Allowed(new IdsSelectionFilter { Ids = new System.Collections.ObjectModel.Collection<ElementId> { new ElementId(7) } }, all));

            var wall = all[0];
            var face = wall.get_Geometry(new Options { ComputeReferences = true }).OfType<Solid>().Single().Faces[0];
            Assert.True(new WallFaceFilter(s.Document).AllowReference(face.Reference, null));
            Assert.False(new WallFaceFilter(s.Document).AllowReference(new Reference(wall), null));
            Assert.True(new PlanarFaceFilter(s.Document).AllowReference(face.Reference, null));
        }

        /// <summary>
        /// Ids come back in the order of the element list, which the expected arrays follow.
        /// </summary>
        private static IEnumerable<int> Allowed(Autodesk.Revit.UI.Selection.ISelectionFilter filter, List<Element> elements) =>
            elements.Where(filter.AllowElement).Select(e => e.Id.IntegerValue);

        /// <summary>
        /// The three calls use the same line. The first commits. The second throws, so its line is
        /// discarded and the exception reaches the caller. The third rolls back inside the action.
        /// One line remains and no transaction is left open, so Invoke closes its transaction on
        /// each of these paths.
        /// </summary>
        [Fact]
        public void DocumentExtension_InvokeCommits_AndAnActionThatThrowsLeavesNothing()
        {
            var s = Model.Open();
            Document doc = s.Document;
            Line line = Line.CreateBound(new XYZ(0, 0, 0), new XYZ(5, 0, 0));
            doc.Invoke(t => doc.Create.NewModelCurve(line, doc.ActiveView.SketchPlane));
            Assert.Throws<InvalidOperationException>(() => doc.Invoke(t =>
            {
                doc.Create.NewModelCurve(line, doc.ActiveView.SketchPlane);
                throw new InvalidOperationException();
            }));
            doc.Invoke(t =>
            {
                doc.Create.NewModelCurve(line, doc.ActiveView.SketchPlane);
                t.RollBack();
            });
            Assert.Single(s.All<ModelLine>());
            Assert.Null(doc.OpenTransaction);
        }

        /// <summary>
        /// ChangeColor overrides the line to red at weight 10. ChangeModleLine replaces the line
        /// with one from its start to Positon, (0,0,0)-(3,4,0), and stores the new line's id in
        /// eleId so later requests act on it.
        /// </summary>
        [Fact]
        public void HookRequestHandler_ChangesColourAndRedrawsTheLine()
        {
            var s = Model.Open("modelline 0 0 0 10 0 0\n");
            var handler = new Hook.RequestHandler { eleId = new ElementId(6), Positon = new XYZ(3, 4, 0) };
            // The handler reads its Request only when the event runs. Each Make therefore comes
            // before Raise, and Idle is what runs the handler.
            var externalEvent = ExternalEvent.Create(handler);

            handler.Request.Make(Hook.RequestId.ChangeColor);
            externalEvent.Raise();
            s.Idle();
            Assert.Equal(" colour=(255,0,0) weight=10", s.Document.ActiveView.GetElementOverrides(new ElementId(6)).ToString());

            handler.Request.Make(Hook.RequestId.ChangeModleLine);
            externalEvent.Raise();
            s.Idle();
            var line = Assert.Single(s.All<ModelLine>());
            Assert.Equal("(0, 0, 0)-(3, 4, 0)", line.GeometryCurve.ToString());
            Assert.Equal(line.Id, handler.eleId);

            // A line too short to draw is rolled back, and the line before it stays.
            handler.Positon = new XYZ(0, 0, 0);
            handler.Request.Make(Hook.RequestId.ChangeModleLine);
            externalEvent.Raise();
            s.Idle();
            // Assert.Same shows that the earlier element itself, not a replacement, is still in
            // the document.
            Assert.Same(line, Assert.Single(s.All<ModelLine>()));
        }

        /// <summary>
        /// Each request object holds one pending id. Make overwrites it, so SelectRooms is lost,
        /// and Take returns the id and resets it to None.
        /// </summary>
        [Fact]
        public void Requests_AreTakenOnce_AndALaterMakeReplacesAPendingOne()
        {
            var spray = new Spray.Request();
            spray.Make(Spray.RequestId.SelectRooms);
            spray.Make(Spray.RequestId.PlaceSpray);
            Assert.Equal(Spray.RequestId.PlaceSpray, spray.Take());
            Assert.Equal(Spray.RequestId.None, spray.Take());

            var hook = new Hook.Request();
            hook.Make(Hook.RequestId.ChangeColor);
            Assert.Equal(Hook.RequestId.ChangeColor, hook.Take());
            Assert.Equal(Hook.RequestId.None, hook.Take());
        }

        /// <summary>
        /// An unknown id returns false. A ribbon item's command id runs the external command, which
        /// adds a pipe. ID_ZOOM_IN runs the built-in zoom, which moves the lower corner from (0,0)
        /// to (10,7.5).
        /// </summary>
        [Fact]
        public void InvokeHelper_RunsExternalThenBuiltInCommands()
        {
            var s = Model.Open();
            Assert.False(InvokeHelper.Invoke("ID_NOT_A_COMMAND"));
            Assert.True(InvokeHelper.Invoke(UIFramework.ControlHelper.GetCommandId(s.Ribbon["RalbeTec.CreatePipe2014"])));
            Assert.Single(s.All<Pipe>());
            Assert.True(InvokeHelper.Invoke("ID_ZOOM_IN"));
            Assert.Equal("(10, 7.5, 0)", s.UIApplication.ActiveUIDocument.GetOpenUIViews().Single().GetZoomCorners()[0].ToString());
        }
    }
}
