/*
 * A WPF user control whose constructor only loads its layout defined in XAML.
 */
using System.Windows.Controls;

namespace RalbeTec
{
    /// <summary>
    /// UserControl1.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
