using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RalbeTec.Hook
{
    /// <summary>
    /// Watches the mouse on Revit's UI thread and reports the element that a left double-click
    /// lands on. Revit selects the element under the cursor on the first click, so the element
    /// reported is the one the active document has selected.
    /// </summary>
    public class ElementMonitor
    {
        private static ElementMonitor m_Instance;
        public static ElementMonitor Instance { get { return m_Instance; } }

        private readonly UIApplication m_uiApp;
        private readonly MouseHook m_mouseHook;

        public event HookHandler<DoubleClickElementEventArgs> DoubleClickElement;

        private ElementMonitor(UIApplication uiApp)
        {
            m_uiApp = uiApp;
            // Register is called from a command, so the hook goes on Revit's UI thread.
            m_mouseHook = new MouseHook();
            m_mouseHook.MouseDoubleClick += OnMouseDoubleClick;
            m_mouseHook.Install();
        }

        public static void Register(UIApplication uiApp)
        {
            if (m_Instance == null) m_Instance = new ElementMonitor(uiApp);
        }

        private int OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            var handler = DoubleClickElement;
            UIDocument uidoc = m_uiApp.ActiveUIDocument;
            if (handler == null || uidoc == null) return 0;
            ElementId id = uidoc.Selection.GetElementIds().FirstOrDefault();
            return handler(this, new DoubleClickElementEventArgs(id == null ? null : uidoc.Document.GetElement(id)));
        }
    }
}
