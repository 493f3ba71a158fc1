/*
 * Window that shows the id of the element it was opened for in label0. Its two button handlers do
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTec.Hook
{
    /// <summary>
    /// TestWPF.xaml 的交互逻辑
    /// </summary>
    public partial class TestWPF : Window
    {
        private Autodesk.Revit.DB.ElementId _elementId;
        public TestWPF(Autodesk.Revit.DB.ElementId elementId)
        {
            InitializeComponent();
            _elementId = elementId;
            // With a null id, label0 keeps the content it got from XAML.
            if (elementId != null) this.label0.Content = elementId.ToString();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
          
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
