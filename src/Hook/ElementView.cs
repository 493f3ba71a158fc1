/*
 * A WPF window that recolours or thickens the element it was given. Its button handlers never
 * touch the model directly. They queue work through the ExternalEventHelper taken from
 * MouseHookTest.Instance, and inside that callback doc.Invoke wraps the override call in a
 * transaction. MouseHookTest must have run first so that Instance is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using Gma.UserActivityMonitor;
using System.Windows.Forms;
using RalbeTec.ExtEvent;
namespace RalbeTec.Hook
{
    /// <summary>
    /// Interaction logic for ElementView.xaml
    /// </summary>
    public partial class ElementView : Window
    {
        Element _element = null;
        RalbeTec.ExtEvent.ExternalEventHelper helper = null;
        public ElementView(Element element)
        {
            InitializeComponent();
            // The helper is read once here, so a later change to Instance does not affect this
            // window.
            helper=MouseHookTest.Instance.ExternalEventHelper;
            _element = element;
        }

        private void Button0_Click(object sender,RoutedEventArgs e)
        {
            helper.Invoke(uiapp =>
            {
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc=uidoc.Document;
                doc.Invoke(x=> {
                    // The blue override lands in whichever view is active when the external event
                    // runs. That can differ from the view that was open when the button was
                    // clicked.
                    DoOverridGraphicSettings.SetElementColor(doc, _element.Id, new Autodesk.Revit.DB.Color(0, 0, 255));
                });
            });
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            helper.Invoke(uiapp =>
            {
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;
                doc.Invoke(x => {
                    DoOverridGraphicSettings.SetElementLineWeight(doc, _element.Id);
                });
            });
        }
    }
}
