/*
 * Drives each add-in command through a session from Model.Open, clicks its ribbon item, and then
 * checks the elements, result, dialogs or view it leaves. Scripted input such as picks, mouse
 * moves and button presses is written into the model text before the click. Idle runs whatever the
 * command left queued for Revit's idle time, so a test that checks queued work must call it after
 * the click.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using RalbeTec.ExtEvent;
using Xunit;

namespace RalbeTec.Tests
{
    /// <summary>Each command started as Revit starts it: a click on its ribbon item.</summary>
    public class CommandTests
    {
        /// <summary>
        /// The style is checked through its category: a subcategory of Lines named demoTest1 with
        /// colour (250,10,0). The second click must fail and add no second style, so the name can
        /// be created only once per document.
        /// </summary>
        [Fact]
        public void CreateLineStyle_AddsDemoTest1UnderLines_AndASecondRunFails()
        {
            var s = Model.Open();
            s.Click("RalbeTec.CreateLineStyle");
            Assert.Equal(Result.Succeeded, s.LastResult);
            var style = Assert.Single(s.All<GraphicsStyle>());
            Assert.Equal("demoTest1", style.GraphicsStyleCategory.Name);
            Assert.Equal("Lines", style.GraphicsStyleCategory.Parent.Name);
            Assert.Equal("(250,10,0)", style.GraphicsStyleCategory.LineColor.ToString());

            s.Click("RalbeTec.CreateLineStyle");
            Assert.Equal(Result.Failed, s.LastResult);
            Assert.Single(s.All<GraphicsStyle>());
        }

        /// <summary>
        /// Copper is added after the base model's Standard type, which is id 3. The pipe must take
        /// id 3, the first pipe type in the document, not the last one added, and sit on the active
        /// view's level.
        /// </summary>
        [Fact]
        public void CreatePipe2014_AddsAPipeOfTheFirstTypeOnTheActiveLevel()
        {
            var s = Model.Open("pipetype \"Copper\"\n");
            s.Click("RalbeTec.CreatePipe2014");
            var pipe = Assert.Single(s.All<Pipe>());
            Assert.Equal("(0, 0, 0)-(10, 0, 0)", ((LocationCurve)pipe.Location).Curve.ToString());
            Assert.Equal(s.Document.ActiveView.GenLevel.Id, pipe.LevelId);
            Assert.Equal(3, pipe.GetTypeId().IntegerValue);
        }

        /// <summary>
        /// The wall is the first added element, so it is id 6 and the pick selects it. It runs 40
        /// feet along x from the origin, and the dimension must reference its two end faces, whose
        /// normals point along -x and +x.
        /// </summary>
        [Fact]
        public void Dim_DimensionsThePickedWallBetweenItsEndFaces()
        {
            var s = Model.Open("wall 0 0 40 0 0.5 10\npick 6\n");
            s.Click("RalbeTec.Dim");
            var dimension = Assert.Single(s.All<Dimension>());
            Assert.Same(s.Document.ActiveView, dimension.View);
            Assert.Equal("(0, 0, 0)-(40, 0, 0)", dimension.Curve.ToString());
            Assert.Equal(new[] { "6 face (-1, 0, 0)", "6 face (1, 0, 0)" }, dimension.References.Select(r => r.ToString()));
        }

        /// <summary>
        /// The picked element 6 is a grid, not a wall. The command must still succeed while adding
        /// nothing, which the unchanged element count shows.
        /// </summary>
        [Fact]
        public void Dim_DoesNothingForAPickThatIsNotAWall()
        {
            var s = Model.Open("grid \"A\" 0 0 10 0\npick 6\n");
            int count = s.Document.Elements.Count;
            s.Click("RalbeTec.Dim");
            Assert.Equal(Result.Succeeded, s.LastResult);
            Assert.Equal(count, s.Document.Elements.Count);
        }

        /// <summary>
        /// The window maps pixels 100..500 by 100..400 onto 0..40 by 0..30 feet, so the mouse at
        /// (300,250) is ((300-100)/400*40, (250-100)/300*30) = (20, 15). Before Idle the line is
        /// only a one-foot start from the picked point. Idle moves its end to the mouse, and the
        /// click ends the drag, so the later move to (400,100) leaves the end at (20, 15).
        /// </summary>
        [Fact]
        public void DragElement_LineFollowsTheMouseUntilAClick()
        {
            var s = Model.Open("pickpoint 10 10 0\nmouse move 300 250\nmouse click 300 250\nmouse move 400 100\n");
            s.Click("RalbeTec.DragElement");
            Assert.Equal("(10, 10, 0)-(11, 10, 0)", Assert.Single(s.All<ModelLine>()).GeometryCurve.ToString());
            s.Idle();
            Assert.Equal("(10, 10, 0)-(20, 15, 0)", Assert.Single(s.All<ModelLine>()).GeometryCurve.ToString());

            // A view with no level, such as a 3D view with a work plane.
            s = Model.Open("pickpoint 10 10 0\nmouse move 300 250\n", "view \"3D\" 0\nwindow 100 100 500 400 0 0 40 30\n");
            // This session swaps the plan view for a 3D view with no level. The line must still
            // follow the mouse to the same point.
            s.Click("RalbeTec.DragElement");
            s.Idle();
            Assert.Equal("(10, 10, 0)-(20, 15, 0)", Assert.Single(s.All<ModelLine>()).GeometryCurve.ToString());
        }

        /// <summary>
        /// The queued press on button1 must close Form1 with OK, and the command then succeeds.
        /// </summary>
        [Fact]
        public void Test0_Form1ButtonClosesTheDialogWithOk()
        {
            var s = Model.Open("press \"button1\"\n");
            s.Click("RalbeTec.Test0");
            Assert.Equal(Result.Succeeded, s.LastResult);
            Assert.Contains("Form1: label1 button1 -> OK", s.Dialogs);
        }

        /// <summary>
        /// Zooming in halves the visible 40 by 30 feet around the centre (20, 15), which gives
        /// corners (10, 7.5) and (30, 22.5). The command must still succeed when one of the
        /// commands it tries cannot run.
        /// </summary>
        [Fact]
        public void CmdInvoke_ZoomsInAndSkipsACommandThatCannotRun()
        {
            var s = Model.Open();
            s.Click("DotNet.Revit.InvokeCommand.CmdInvoke");
            Assert.Equal(Result.Succeeded, s.LastResult);
            var corners = s.UIApplication.ActiveUIDocument.GetOpenUIViews().Single().GetZoomCorners();
            Assert.Equal("(10, 7.5, 0) (30, 22.5, 0)", string.Join(" ", corners));
        }

        /// <summary>
        /// Running the command shows no dialog of its own. Only the later click on CreatePipe2014
        /// shows that ribbon item's text and ID, and the queued OK press closes it.
        /// </summary>
        [Fact]
        public void CmdInvokeTest_ALaterRibbonClickShowsItsTextAndId()
        {
            var s = Model.Open("press \"OK\"\n");
            s.Click("DotNet.Revit.InvokeCommand.CmdInvokeTest");
            Assert.Empty(s.Dialogs);
            s.Click("RalbeTec.CreatePipe2014");
            Assert.Contains(": Text: CreatePipe2014   ID: CustomCtrl_%CustomCtrl_%Add-Ins%External Tools%CreatePipe2014 -> OK", s.Dialogs);
        }

        /// <summary>
        /// Each action is queued by Invoke and runs only when Revit raises the event at idle time.
        /// So names is empty before Idle and afterwards holds both entries in queue order, with
        /// both lines drawn.
        /// </summary>
        [Fact]
        public void ExternalEventHelper_RunsEveryQueuedActionInOrderWhenRevitRunsTheEvent()
        {
            var s = Model.Open();
            var helper = new ExternalEventHelper(s.UIApplication);
            var names = new List<string>();
            for (int i = 1; i <= 2; i++)
            {
                // Without this copy both closures would share i, which is 3 by the time they run,
                // so the lines would not sit at y = 1 and y = 2.
                int y = i;
                helper.Invoke(app =>
                {
                    Document doc = app.ActiveUIDocument.Document;
                    doc.Invoke(t => doc.Create.NewModelCurve(Line.CreateBound(new XYZ(0, y, 0), new XYZ(5, y, 0)), doc.ActiveView.SketchPlane));
                    names.Add("line " + y);
                }, "line " + y);
            }
            Assert.Empty(names);
            s.Idle();
            Assert.Equal(new[] { "line 1", "line 2" }, names);
            Assert.Equal(2, s.All<ModelLine>().Count);
        }
    }
}
