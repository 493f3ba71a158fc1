using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Revit.UI;
using RalbeTec.Spray;
using RalbeTec.Hook;

namespace RalbeTec
{
    /// <summary>
    /// WPF.xaml 的交互逻辑
    /// </summary>
    public partial class WPF : Window
    {
        public ExternalEvent myExEvent;
        public Object myHandler;
        UIElement uc = null;
        public WPF(UIElement UC)
        {
            this.InitializeComponent();
            this.grid.Children.Add(UC);
        }

        /// <summary>
        /// The UI element must expose a public settable property named "wpf" that accepts this
        /// window, or GetProperty returns null and SetValue throws.
        /// </summary>
        public WPF(ExternalEvent exEvent,Object handler,UIElement UC)
        {
            this.InitializeComponent();
            this.myHandler = handler;
            this.myExEvent = exEvent;
            this.grid.Children.Add(UC);
            this.uc = UC;
            Type type = uc.GetType();
            PropertyInfo propertyInfo = type.GetProperty("wpf");
            propertyInfo.SetValue(this.uc,this,null);
        }
        /// <summary>
        /// Disposing the external event when the window closes stops any further Raise calls from
        /// reaching the handler.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (myExEvent != null)
            {
                this.myExEvent.Dispose();
                this.myExEvent = null;
                this.myHandler = null;
            }
            base.OnClosed(e);
        }
        /// <summary>
        /// Only the content and the buttons are disabled, not the whole window, whose disabled
        /// state the close button would inherit, so the dialog stays closable while busy.
        /// </summary>
        private void EnableCommands(bool status)
        {
            this.grid.IsEnabled = this.grid2.IsEnabled = status;
            if (status == false) this.closeGrid.IsEnabled = true;
        }

        /// <summary>
        /// The int is cast to whichever RequestId enum matches the handler's exact type; a handler
        /// of any other type gets no request, but the event is still raised. A window made without
        /// an external event makes no request.
        /// </summary>
        public void MakeRequest(int request)
        {
            if (myExEvent == null) return;
            if (myHandler.GetType() == typeof(RalbeTec.Spray.RequestHandler))
            {
                ((RalbeTec.Spray.RequestHandler)myHandler).Request.Make((RalbeTec.Spray.RequestId)request);
            }
            else if (myHandler.GetType() == typeof(RalbeTec.Hook.RequestHandler))
            {
                ((RalbeTec.Hook.RequestHandler)myHandler).Request.Make((RalbeTec.Hook.RequestId)request);
            }
            // Raise only queues the handler for Revit to run later, so the window disables itself
            // until WakeUp is called.
            this.myExEvent.Raise();
            DozeOff();
        }

        private void DozeOff()
        {
            this.EnableCommands(false);
        }

        public void WakeUp()
        {
            this.EnableCommands(true);
        }

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            // Request code 3 is passed straight through as the RequestId value.
            MakeRequest(3);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void closeGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            this.boder0.Background = new SolidColorBrush(Colors.Transparent);
            this.closePath.Stroke = new SolidColorBrush(Colors.White);
        }

        private void closeGrid_MouseMove(object sender, MouseEventArgs e)
        {
            this.boder0.Background = new SolidColorBrush(Colors.LightCoral);
            this.closePath.Stroke = new SolidColorBrush(Colors.White);
        }

        private void closeGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
