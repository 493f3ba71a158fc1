/*
 * A window that hosts a supplied UI element in its grid and adds a drag area, a close button and
 * confirm and cancel buttons. IsReturn records whether the dialog was confirmed. On confirm it
 * looks up a public Appload method on the hosted element by reflection and calls it before
 * closing. The constructor that takes an external event also keeps a request handler, so
 * MakeRequest can queue work and disable the window until WakeUp; OnClosed disposes that event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalbeTec.Spray;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalbeTec
{
    /// <summary>
    /// WPFDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WPFDialog : System.Windows.Window
    {
        private RequestHandler m_Handler;

        private ExternalEvent m_ExEvent;
        UIElement uc = null;
        public bool IsReturn=false;
        public WPFDialog(ExternalEvent exEvent, RequestHandler handler, UIElement UC)
        {
            InitializeComponent();
            m_Handler = handler;
            m_ExEvent = exEvent;
            uc = UC;
            grid.Children.Add(uc);
            // grid2 is always hidden with this constructor.
            grid2.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Releases the external event and handler when the window closes; MakeRequest cannot run
        /// afterwards because both fields are null.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (m_ExEvent != null)
                m_ExEvent.Dispose();
            m_ExEvent = null;
            m_Handler = null;
            base.OnClosed(e);
        }
        /// <summary>
        /// When the window is disabled, closeGrid is explicitly set enabled.
        /// </summary>
        private void EnableCommands(bool status)
        {
            this.IsEnabled = status;

            if (!status)
            {
                closeGrid.IsEnabled = true;
            }
        }
        private void MakeRequest(RequestId request)
        {
            m_Handler.Request.Make(request);
            m_ExEvent.Raise();
            DozeOff();
        }
        private void DozeOff()
        {
            EnableCommands(false);
        }
        public void WakeUp()
        {
            EnableCommands(true);
        }
        /// <summary>
        /// No external event or handler is kept here, so MakeRequest must not be used with this
        /// constructor; grid2 shows only when HasValue is true.
        /// </summary>
        public WPFDialog(UIElement UC, bool HasValue)
        {
            InitializeComponent();
            uc = UC;
            grid.Children.Add(uc);
            if (!HasValue) 
            grid2.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// If the hosted element has no public method named Appload, the dialog just closes with
        /// IsReturn set.
        /// </summary>
        private void button0_Click(object sender, RoutedEventArgs e)
        {
            IsReturn = true;
            if (uc != null)
            {
                Type type = uc.GetType();
                MethodInfo method = type.GetMethod("Appload");
                if (method != null)
                    method.Invoke(uc, null);
            }
            Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            IsReturn = false;
            Close();
        }

        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void closeGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            boder0.Background = new SolidColorBrush(Colors.Transparent);
            closePath.Stroke = new SolidColorBrush(Colors.White);
        }

        private void closeGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            boder0.Background = new SolidColorBrush(Colors.LightCoral);
            closePath.Stroke = new SolidColorBrush(Colors.White);
        }

        private void closeGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsReturn = false;
            Close();
        }
    }
}
