/*
 * Opens a modeless WPF window owned by the Revit main window. It publishes this command object
 * through a static Instance so that window code can reach the ExternalEventHelper built here.
 * Execute returns right after Show, so the window stays open and must send model changes through
 * that helper.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalbeTec;


namespace RalbeTec.ExtEvent
{
    [Transaction( TransactionMode.Manual )]
    public class CmdExternalEvent : IExternalCommand
    {
        static CmdExternalEvent m_Instance;
        public static CmdExternalEvent Instance
        {
            get
            {
                return m_Instance;
            }
        }
        ExternalEventHelper m_ExternalEventHelper;
        public ExternalEventHelper ExternalEventHelper
        {
            get { return m_ExternalEventHelper; }
        }
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Each run replaces both the static instance and its helper, so readers of Instance
            // get the latest ones.
            m_Instance = this;
            m_ExternalEventHelper = new ExternalEventHelper( commandData.Application );
            TestWpf wpf = new TestWpf(null);
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(wpf);
            wih.Owner = Autodesk.Windows.ComponentManager.ApplicationWindow;
            wpf.Show();
            return Result.Succeeded;
        }
    }
}
