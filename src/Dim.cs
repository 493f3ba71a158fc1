/*
 * Puts a dimension on a picked straight wall. It reads the wall's solid geometry with references
 * turned on. It keeps each planar face whose normal is parallel to the wall's location line, which
 * are the wall's end faces. It then creates a dimension along that line in the active view, inside
 * its own transaction.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Dim : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            // Anything other than a wall is ignored, and the command still reports success. A
            // curved wall, whose location curve is not a Line, is ignored the same way.
            var wall = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element)) as Wall;
            if (wall != null && (wall.Location as LocationCurve).Curve is Line)
            {
                ReferenceArray arr = new ReferenceArray();
                Line l = (wall.Location as LocationCurve).Curve as Line;
                XYZ xyz = l.Direction;
                Options option = new Options();
                // Without ComputeReferences, face.Reference would not be usable as a dimension
                // reference.
                option.ComputeReferences = true;
                option.DetailLevel = ViewDetailLevel.Fine;
                GeometryElement ge = wall.get_Geometry(option);
                foreach (GeometryObject obj in ge)
                {

                    if (obj is Solid)
                    {
                        Solid solid = obj as Solid;
                        foreach (Face face in solid.Faces)
                        {
                            if (face is PlanarFace)
                            {
                                // A planar face has the same normal everywhere, so the default UV
                                // point (0,0) is enough.
                                XYZ planeNormal=face.ComputeNormal(new UV());
                                // Both signs are tested because the two end faces point in
                                // opposite directions. With direction (1,0,0), faces with normals
                                // (1,0,0) and (-1,0,0) are kept. Side faces with normals (0,±1,0)
                                // and top or bottom faces are skipped.
                                if (planeNormal.IsAlmostEqualTo(xyz) || planeNormal.IsAlmostEqualTo(-xyz))
                                {
                                    arr.Append(face.Reference);
                                }
                            }

                        }
                    }
                }
                // NewDimension changes the document, so under manual transaction mode it must run
                // inside a started transaction.
                Transaction tr = new Transaction(doc, "trans");
                tr.Start();
                doc.Create.NewDimension(doc.ActiveView, l, arr);
                tr.Commit();
            }
            return Result.Succeeded;
        }
    }
}
