/*
 * Holds a mouse-hook subclass and the request plumbing that lets UI code queue model edits for a
 * Revit external event. Request keeps one pending request id as an int. Make overwrites that value
 * atomically, and Take reads it and resets it to None, so two Makes before one handling run only
 * the later request. RequestHandler.Execute caches the active UI document and document in fields,
 * takes the pending request, and sends it to a method that edits the model in a transaction or
 * opens a panel. eleId and Positon are public settable state and must be filled before a request
 * that uses them is made.
 */
using Gma.UserActivityMonitor;
using System;
using System.Windows.Forms;

namespace RalbeTec.Hook
{
    /// <summary>
    /// 全局的鼠标钩子，所有地方都可以获取鼠标事件。
    /// </summary>
    public class GlobalMouseHook : MouseHookBase
    {
        /// <summary>
        /// The process id is passed on unchanged to MouseHookBase.
        /// </summary>
        public GlobalMouseHook(IntPtr processId) : base(processId)
        {

        }
    }
    /// <summary>
    /// 鼠标点击响应请求类
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Stored as an int rather than as RequestId because Interlocked.Exchange works on int
        /// fields.
        /// </summary>
        private int m_request = (int)RequestId.None;

        /// <summary>
        /// Returns the pending request and leaves None behind in one atomic step, so a request is
        /// handled at most once.
        /// </summary>
        public RequestId Take()
        {
            return
              (RequestId)System.Threading.Interlocked.Exchange(ref m_request, (int)RequestId.None);
        }

        public void Make(RequestId request)
        {
            // Overwrites any request that has not been taken yet.
            System.Threading.Interlocked.Exchange(ref m_request, (int)request);
        }
    }
    public class RequestHandler : Autodesk.Revit.UI.IExternalEventHandler
    {
        Autodesk.Revit.UI.UIDocument uidoc;
        Autodesk.Revit.DB.Document doc;
        private Request m_request = new Request();  // 响应请求

        public Request Request
        {
            get { return m_request; }
        }

        public string GetName()
        {
            return "RalbeTec Hook External Event";
        }
        public void Execute(Autodesk.Revit.UI.UIApplication uiapp)
        {
            try
            {
                uidoc = uiapp.ActiveUIDocument;
                // Cached in fields because ChangeColor and ChangeModleLine read uidoc and doc
                // instead of taking parameters.
                doc = uidoc.Document;
                // Take has already cleared the slot, so a request whose handler throws is not
                // retried; its error is shown.
                switch (Request.Take())
                {
                    case RequestId.None:
                        return;  // no request at this time
                    case RequestId.ChangeModleLine:
                        ChangeModleLine();
                        break;
                    case RequestId.ChangeColor:
                        ChangeColor();
                        break;
                    case RequestId.DrawCross:
                        DrawCross(uiapp);
                        break;

                }
            }
            catch (Exception ex)
            {
                // Any exception from a handler ends up here and is shown to the user instead of
                // reaching Revit.
                MessageBox.Show(ex.Message);
            }
        }

        private void DrawCross(Autodesk.Revit.UI.UIApplication uiapp)
        {
            Application.thisApp.ShowWPF(uiapp,new UcTest(), UcTest.Tiltle);
        }

        byte co1 = 64;
        int weight = 5;
        private void ChangeColor()
        {
            using (Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(uidoc.Document, "ChangeModleLine"))
            {
                transaction.Start();
                var v = doc.ActiveView;
                // eleId must be set before this request is made; if not, disposal rolls the
                // transaction back. The existing overrides are read and written back, so settings
                // other than colour and weight are kept.
                var g = v.GetElementOverrides(eleId);
                // The colour (red) and the weight (10) are fixed here and are not read from the
                // fields above.
                g.SetProjectionLineColor(new Autodesk.Revit.DB.Color(255, 0, 0));
                g.SetProjectionLineWeight(10);
                v.SetElementOverrides(eleId, g);

                transaction.Commit();
            }
        }

        public Autodesk.Revit.DB.XYZ Positon { get; set; }
        public Autodesk.Revit.DB.ElementId eleId { get; set; }

        /// <summary>
        /// Replaces the model line eleId with a new line that runs from its start point to Positon
        /// on the active view's sketch plane, deletes the old line, and points eleId at the new one
        /// so the next request works on it.
        /// </summary>
        private void ChangeModleLine()
        {
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(uidoc.Document, "ChangeModleLine");
            transaction.Start();
            try
            {
                Autodesk.Revit.DB.ModelLine l = doc.GetElement(eleId) as Autodesk.Revit.DB.ModelLine;
                var p1 = l.GeometryCurve.GetEndPoint(0);
                // Line.CreateBound throws if Positon lies on the start point; the catch below then
                // rolls back.
                var ll = Autodesk.Revit.DB.Line.CreateBound(p1, Positon);
                var l1= doc.Create.NewModelCurve(ll, doc.ActiveView.SketchPlane) as Autodesk.Revit.DB.ModelLine;
                doc.Delete(l.Id);
                eleId = l1.Id;

                transaction.Commit();

            }
            catch
            {
                // Any failure, such as eleId not being a model line or the view having no sketch
                // plane, rolls back every change and leaves eleId as it was.
                transaction.RollBack();
            }

        }
    }
}
