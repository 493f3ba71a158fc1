/*
 * Asks the user to pick two points in the active view, snapping to endpoints and intersections.
 * Each point's coordinates are shown in a message box right after it is picked. Execute stores the
 * application and document objects in fields before GetPoint uses them.
 */
using System;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SelPoint : IExternalCommand
    {
        private UIApplication uiApp;
        private Autodesk.Revit.ApplicationServices.Application App;
        private UIDocument uidoc;
        private Document doc;
        /// <summary>
        /// pt1 is assigned only if the first pick completes.
        /// </summary>
        private XYZ pt0, pt1;
        
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiApp = commandData.Application;
            App = uiApp.Application;
            uidoc = uiApp.ActiveUIDocument;
            doc = uidoc.Document;
            // Any exception, including the one thrown when the user cancels a pick, is shown as a
            // message and the command returns Failed.
            try
            {
                GetPoint();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return Result.Failed;
        }
        private void GetPoint()
        {
            ObjectSnapTypes snapTypes = ObjectSnapTypes.Endpoints |
                ObjectSnapTypes.Intersections;
            // The prompt asks for the first point. Execution waits here until the user picks one.
            pt0 = uidoc.Selection.PickPoint(snapTypes, "选择第一点");
            MessageBox.Show(pt0.ToString());
            pt1 = uidoc.Selection.PickPoint(snapTypes, "选择第二点");
            MessageBox.Show(pt1.ToString());
        }
    }
}
