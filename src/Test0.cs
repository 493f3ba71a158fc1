/*
 * Opens Form1 as a modal dialog and returns Succeeded once it closes. The using block disposes the
 * form after ShowDialog returns, whatever the dialog result.
 */
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Test0 : IExternalCommand
    {
        private UIApplication uiApp;
        private UIDocument uiDoc;
        private Document Doc;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {


            using (Form1 f1 = new Form1())
                f1.ShowDialog();
            return Result.Succeeded;
        }



    }
}
