/*
 * A WPF window that shows the id of an element passed to it; its first button hands a delegate to
 * the shared external event helper, and that delegate asks Revit to start placing a pipe type.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;



namespace RalbeTec.ExtEvent
{
    /// <summary>
    /// TestWpf.xaml 的交互逻辑
    /// </summary>
    public partial class TestWpf : Window
    {
        private ElementId _elementId;
        public TestWpf(ElementId elementId)
        {
            InitializeComponent();
            _elementId = elementId;
            // With a null id the label keeps the content set in XAML.
            if (elementId!=null)
            {
                label0.Content = elementId.ToString();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The lambda receives a UIApplication from the helper and does all the Revit API work.
            CmdExternalEvent.Instance.ExternalEventHelper.Invoke((uiapp) =>
            {
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;
                // FirstElement gives null when the document has no pipe types, and the `as` cast
                // also gives null for other element types.
                ElementType elemType = new FilteredElementCollector(doc)
                    .OfCategory(BuiltInCategory.OST_PipeCurves)
                    .OfClass(typeof(ElementType))
                    .FirstElement() as ElementType;
                uidoc.PostRequestForElementTypePlacement(elemType);
            }, "");
         
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }
    } 
}
