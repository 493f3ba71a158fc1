/*
 * A Revit command that registers an element monitor once and subscribes its double-click handler.
 * When a pipe is double-clicked, that handler opens a WPF panel hosting TestUc, with Revit's main
 * window as its owner. Static members expose the latest command instance, its external event
 * helper, a shared position and a Click flag. The event argument types carry an element, a point,
 * or a point with a click flag.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using Gma.UserActivityMonitor;
using RalbeTec.ExtEvent;
namespace RalbeTec.Hook
{
    [Transaction(TransactionMode.Manual)]
    public class MouseHookTest : IExternalCommand
    {
        /// <summary>
        /// These fields are reassigned on every run of the command.
        /// </summary>
        UIApplication uiApp;
        UIDocument uidoc;
        Document doc;
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                uiApp = commandData.Application;
                uidoc = uiApp.ActiveUIDocument;
                doc = uidoc.Document;


                // The lines below dereference Instance, so Register is expected to set it.
                if (ElementMonitor.Instance == null)
                {
                    ElementMonitor.Register(uiApp);
                }
                // The previous run's subscription is replaced, so one double-click opens one panel.
                if (m_Instance != null) ElementMonitor.Instance.DoubleClickElement -= m_Instance.OnRaiseDoubleClickElement;
                ElementMonitor.Instance.DoubleClickElement += OnRaiseDoubleClickElement;
                // Each run replaces the stored instance and helper, so Instance and
                // ExternalEventHelper reflect the latest run.
                m_Instance = this;
                m_ExternalEventHelper = new ExternalEventHelper(uiApp);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user, and the command still returns Succeeded.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return Result.Succeeded;
        }

        private static MouseHookTest m_Instance;
        public static MouseHookTest Instance { get { return m_Instance; } }

        ExternalEventHelper m_ExternalEventHelper;
        public ExternalEventHelper ExternalEventHelper { get { return m_ExternalEventHelper; } }

        

        /// <summary>
        /// Returns 0 for a null element. Returns 1 in every other case, including non-pipe elements
        /// and caught exceptions.
        /// </summary>
        private int OnRaiseDoubleClickElement(object sender, DoubleClickElementEventArgs e)
        {
            try
            {
                    if (e.Element == null)
                        return 0;

                    // The exact type match means subclasses of Pipe do not open a panel.
                    if ( e.Element.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) )
                    {
                        // The element comes from the document it was double-clicked in.
                        uc = new TestUc(e.Element);
                        // Each pipe double-click creates a new window and overwrites the uc field.
                        WPF wpf=new WPF(uc);
                        wpf.Title.Content = TestUc.Tiltle;
                        // Making Revit's main window the owner keeps the panel above Revit. The
                        // helper object itself is not kept.
                        new System.Windows.Interop.WindowInteropHelper(wpf) {Owner =Autodesk.Windows.ComponentManager.ApplicationWindow};
                        wpf.Show();
                    }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {

            }

            return 1;
        }

        /// <summary>
        /// Non-null once a pipe panel has been opened. The mouse handlers below check it.
        /// </summary>
        TestUc uc = null;
        /// <summary>
        /// A static property, so all instances read and write the same position.
        /// </summary>
        public static XYZ Positon { get; private set; }
        public static bool Click { get; set; }

        private int OnRaiseMoveMouse(object sender, MovePointEventArgs e)
        {
            // Moves are followed only once a panel has been created and while Click is set.
            if (uc == null||!Click)
                return 0;

            XYZ _point = e.Positon;
            if (_point != Positon)
            {
                Positon = _point;
            }

            return 1;
        }

        private int OnRaiseUpClickElement(object sender, ClickPointEventArgs e)
        {
            // Uses the same gate as the move handler. When the gate passes, the point is stored
            // even if it has not changed.
            if (uc == null||!Click)
                return 0;

            Positon = e.Positon;

            return 1;
        }

    }


    /// <summary>
    /// Carries the double-clicked element. It may be null, and the handler checks for that.
    /// </summary>
    public class DoubleClickElementEventArgs : EventArgs
    {
        public DoubleClickElementEventArgs(Element elem)
        {
            Element = elem;
        }

        public Element Element { get; private set; }

    }
    public class MovePointEventArgs : EventArgs
    {
        public MovePointEventArgs(XYZ positon)
        {
            Positon = positon;
        }

        public XYZ Positon { get; private set; }
    }
    /// <summary>
    /// Carries a click flag as well as the point.
    /// </summary>
    public class ClickPointEventArgs : EventArgs
    {
        public ClickPointEventArgs(XYZ positon, bool _click)
        {
            Positon = positon;
            Click = _click;
        }

        public XYZ Positon { get; private set; }
        public bool Click { get; private set; }
    }
}
