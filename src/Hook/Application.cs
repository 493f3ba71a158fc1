/*
 * A Revit external application that holds one modeless WPF panel at a time. OnStartup stores the
 * instance in a static field so other code can reach it. ShowWPF builds a panel with its own
 * request handler and external event, but only when no panel is visible. WakeUp forwards to the
 * panel, and OnShutdown closes it if it is still showing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;

namespace RalbeTec.Hook
{
    public class Application : IExternalApplication
    {
        private WPF wpf;
        /// <summary>
        /// Null until Revit calls OnStartup.
        /// </summary>
        internal static Application thisApp = null;

        public Result OnShutdown(UIControlledApplication application)
        {
            if (wpf != null && wpf.IsVisible)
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

        public void ShowWPF(UIApplication uiapp, UIElement uc, string title)
        {
            // A visible panel is kept as it is, with its old title. A closed or hidden one is
            // replaced.
            if (wpf == null || !wpf.IsVisible)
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
}
