using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Windows.Interop;
using System.Windows.Forms;
using Gma.UserActivityMonitor;
using RalbeTec.ExtEvent;
using Point = System.Drawing.Point;
namespace RalbeTec
{
    ///<summary>
    /// Modal command.
    ///</summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class DragElement : IExternalCommand
    {
        private UIApplication uiApp;
        private Autodesk.Revit.ApplicationServices.Application App;
        private UIDocument uidoc;
        private Document doc;

        /// <summary>
        /// pt0 stays fixed at the picked point, and pt1 follows the mouse.
        /// </summary>
        private XYZ pt0 = null;
        private XYZ pt1 = null;
        private Line line = null;
        private ModelLine modelLine = null;
        private ExternalEventHelper helper;
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message,
            Autodesk.Revit.DB.ElementSet elements)
        {
            uiApp = commandData.Application; 
            App = uiApp.Application; 
            uidoc = uiApp.ActiveUIDocument;
            doc = uidoc.Document;
            pt0 = uidoc.Selection.PickPoint("选择第一点");
            // The first line is 1 unit long along X, because Line.CreateBound rejects lines that
            // are too short.
            pt1 = new XYZ(pt0.X + 1, pt0.Y, pt0.Z);
            Transaction tr = new Transaction(doc, "DragElement");
            tr.Start();
            line = Line.CreateBound(pt0, pt1);
            modelLine = doc.Create.NewModelCurve(line, doc.ActiveView.SketchPlane) as ModelLine;
            tr.Commit();
            // The handlers outlive Execute, so the drag goes on after the command has returned,
            // and each move reaches the model through an external event.
            helper = new ExternalEventHelper(uiApp);
            try
            {
                HookManager.MouseMove += new MouseEventHandler(HookManager_MouseMove);
                HookManager.MouseClick += new MouseEventHandler(HookManager_MouseClick);
            }
            catch
            { }
            return Result.Succeeded;
        }


        private void HookManager_MouseClick(object sender, MouseEventArgs e)
        {
            // The first click removes both handlers and ends the drag; the last line drawn stays.
            // A new delegate removes the old one because delegates compare by target and method.
            HookManager.MouseMove -= new MouseEventHandler(HookManager_MouseMove);
            HookManager.MouseClick -= new MouseEventHandler(HookManager_MouseClick);
        }
        private void HookManager_MouseMove(object sender, MouseEventArgs e)
        {
            // The hook calls this outside any Revit API context, so the change waits for Revit to
            // run the external event. Every move deletes the line and builds a new one in its own
            // committed transaction, so each move is a separate undo step.
            helper.Invoke(app =>
            {
                Transaction tr = new Transaction(doc, "DragElement");
                tr.Start();
                doc.Delete(modelLine.Id);
                pt1 = PointToXYZ(e.Location);
                line = Line.CreateBound(pt0, pt1);
                modelLine = doc.Create.NewModelCurve(line, doc.ActiveView.SketchPlane) as ModelLine;
                doc.Regenerate();
                tr.Commit();
            }, "DragElement");
        }

        /// <summary>
        /// Maps a screen point to model X and Y by linear scaling between the view's window
        /// rectangle and its zoom corners. For example, with Left 100, Right 500 and point.X 300
        /// the scale is 0.5; with corner X values 0 and 40 the result is 20.
        /// </summary>
        private XYZ PointToXYZ(Point point)
        {
            Autodesk.Revit.DB.View av = doc.ActiveView;
            UIView uiview = null;
            IList<UIView> uiViews = uidoc.GetOpenUIViews();

            foreach (UIView uv in uiViews)
            {
                // The rectangle and zoom corners must come from the UIView that shows the active
                // view.
                if (uv.ViewId.Equals(av.Id))
                {
                    uiview = uv;
                    break;
                }
            }
            Autodesk.Revit.UI.Rectangle rect = uiview.GetWindowRectangle();
            double x_uiRange = rect.Right - rect.Left;
            double y_uiRange = rect.Bottom - rect.Top;

            double x_scale = (point.X - rect.Left) / x_uiRange;
            // Screen Y grows downward but model Y grows upward, so the scale is measured from the
            // bottom edge.
            double y_scale = (rect.Bottom - point.Y) / y_uiRange;


            IList<XYZ> corners = uiview.GetZoomCorners();
            XYZ p1 = corners[0];
            XYZ p2 = corners[1];
            double x_docRange = p2.X - p1.X;
            double y_docRange = p2.Y - p1.Y;
            double x_delta = x_docRange * x_scale;
            double y_delta = y_docRange * y_scale;
            // Z is the picked point's, so a view with no level works too. The mapping holds only
            // when the screen axes are model X and Y, as in a plan view.
            XYZ docPoint = new XYZ(p1.X + x_delta, p1.Y + y_delta, pt0.Z);
            return docPoint;
        }
    }
}
