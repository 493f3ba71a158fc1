/*
 * WPF user control whose layout is loaded from its XAML by InitializeComponent. It exposes a
 * static title string and a settable property of type WPF for a host to assign.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalbeTec
{
    /// <summary>
    /// UcTest.xaml 的交互逻辑
    /// </summary>
    public partial class UcTest : UserControl
    {
        public static string Tiltle = "测试";
        public WPF wpf { get; set; }
        public UcTest()
        {
            InitializeComponent();
        }
        private void button0_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
