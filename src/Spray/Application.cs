/*
 * Hosts one modeless window for the add-in. OnStartup publishes the instance through thisApp.
 * ShowWPF opens the window with a fresh ExternalEvent and handler only when none is visible, and
 * OnShutdown closes it. Request is a thread-safe one-slot mailbox for request ids.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
namespace RalbeTec.Spray
{
    public class Application : IExternalApplication
    {
        internal static Application thisApp = null;

        private WPF wpf = null;

        public Result OnShutdown(UIControlledApplication application)
        {
            if ((wpf != null) && wpf.IsVisible)
            {
                wpf.Close();
            }

            return Result.Succeeded;
        }

        public Result OnStartup(UIControlledApplication application)
        {
            wpf = null;

            thisApp = this;

            return Result.Succeeded;

        }

        public void ShowWPF(UIApplication uiapp, System.Windows.UIElement uc, string title)
        {
            if ((wpf == null) || (!wpf.IsVisible))
            {
                RequestHandler handler = new RequestHandler();
                ExternalEvent exEvent = ExternalEvent.Create(handler);

                wpf = new WPF(exEvent, handler, uc);
                wpf.Title.Content = title;

                wpf.Show();
            }
        }

        public void WakeUp()
        {
            if (wpf != null)
            {
                wpf.WakeUp();
            }
        }
    }

    public class Request
    {
        private int m_request = (int)RequestId.None;
        public RequestId Take()
        {
            // Atomically reads the pending id and resets it to None, so each request is taken
            // once; Make overwrites any id not yet taken.
            return (RequestId)System.Threading.Interlocked.Exchange(ref m_request, (int)RequestId.None);
        }
        public void Make(RequestId request)
        {
            System.Threading.Interlocked.Exchange(ref m_request, (int)request);
        }
    }
}
