/*
 * Creates one pipe 10 feet long along the X axis from the origin, on the active view's level. It
 * uses the first pipe type and the first piping system type the document yields, all inside one
 * manual transaction.
 */
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    public class CreatePipe2014 : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string messages, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            Document doc = uiapp.ActiveUIDocument.Document;
            // A view with no level, such as a 3D view, gives the pipe no level to sit on.
            if (doc.ActiveView.GenLevel == null)
            {
                messages = "当前视图没有标高";
                return Result.Failed;
            }
            // The transaction has to be started before Pipe.Create, because the document can only
            // be changed inside one. The two collectors only read.
            Transaction ts = new Transaction(doc);
            ts.Start("createPipe");
            FilteredElementCollector f = new FilteredElementCollector(doc);
            f.OfClass(typeof(PipeType));
            PipeType pt = f.FirstElement() as PipeType;
            FilteredElementCollector f1 = new FilteredElementCollector(doc);
            f1.OfClass(typeof(PipingSystemType));
            // No name or property filter is applied, so collector order alone decides which system
            // type and pipe type are used.
            ElementId pipeSys = f1.FirstElementId();
            var pipe = Pipe.Create(doc, pipeSys, pt.Id, doc.ActiveView.GenLevel.Id, new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            ts.Commit();
            return Result.Succeeded;
        }
    }
}
