/*
 * Lists the filters applied to the active view. It first shows how many there are, then shows one
 * message that gives, for each filter with a valid projection line color override, its name,
 * element id and RGB values. Filters without such a color are left out of the message.
 */
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    class Command : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;

            View view = doc.ActiveView;
            // Starts as null. C# string concatenation treats null as empty, so the first append in
            // the loop gives a normal string.
            string str = null;
            var props2 = new FilteredElementCollector(doc);
            props2.OfClass(typeof(ParameterFilterElement));
            
            var fids = view.GetFilters();
            var color = new Autodesk.Revit.DB.Color(255, 255, 255);
            MessageBox.Show(fids.Count.ToString());
            foreach (var fid in fids)
            {
                Element pfe = doc.GetElement(fid);
                OverrideGraphicSettings ogs = view.GetFilterOverrides(fid);
                OverrideGraphicSettings ogsCurrent = doc.ActiveView.GetCategoryOverrides(fid);
                color = ogs.ProjectionLineColor;
                if (color.IsValid)
                {
                    // Each entry sits between line breaks. For example, a filter named Walls with
                    // a red override adds "\nWalls  <id>(255,0,0)\n".
                    str += "\n" + pfe.Name + "  " + fid.ToString() + "(" + color.Red + "," + color.Green + "," + color.Blue + ")\n";
                }
            }
            MessageBox.Show(str);
            return Result.Succeeded;
        }
    }
}
