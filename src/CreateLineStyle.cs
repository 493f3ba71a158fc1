/*
 * Adds a line style to the active document: inside one transaction it creates a subcategory named
 * demoTest1 under the Lines category, gives it a red line color and reports success.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CreateLineStyle : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string messages, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;
            Autodesk.Revit.DB.Document doc = uiApp.ActiveUIDocument.Document;

            // The subcategory and its color must be changed between Start and Commit, because
            // Revit rejects document edits made outside an open transaction.
            Transaction tr = new Transaction(doc, "ExComm");
            tr.Start();

            Category lineCat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            Category newLineCat = doc.Settings.Categories.NewSubcategory(lineCat, "demoTest1");

            Color lineColor = new Color(250, 10, 0);
            newLineCat.LineColor = lineColor;

            tr.Commit();

            return Result.Succeeded;
        }

    }
}
