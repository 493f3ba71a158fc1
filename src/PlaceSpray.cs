/*
 * Lays out sprinkler heads in a room. The user picks a room, whose first boundary loop is drawn as
 * model curves, and then picks a long edge and an adjacent short edge among them. A dialog
 * supplies distances from each edge, and lines parallel to each edge at those distances are
 * clipped to the room outline. A chosen family type is placed where long-side and short-side lines
 * cross. All created curves become styled detail curves and are grouped with the instances; the
 * steps share state through fields and must run in the order Execute calls them.
 */
using System;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Windows;
using Autodesk.Revit.UI.Selection;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace RalbeTec
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PlaceSpray : IExternalCommand
    {
        string graphicsStyleName = "喷淋辅助线";
        Color graphicsStyleColor = new Color(128, 0, 0);

        UIApplication uiApp;
        Autodesk.Revit.ApplicationServices.Application App;
        UIDocument uidoc;
        Document doc;

        List<XYZ> ListXYZ;
        List<Curve> ListCurve;
        List<ModelCurve> ListModelCurve;
        Room room;
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiApp = commandData.Application;
            App = uiApp.Application;
            uidoc = uiApp.ActiveUIDocument;
            doc = uidoc.Document;
            // The work is split into three commits on the same Transaction object: the temporary
            // boundary model curves must exist in the document before the user can pick them as
            // edges. The transaction group undoes every commit if a later step fails.
            TransactionGroup transactionGroup = new TransactionGroup(doc, "PlaceSpray");
            transactionGroup.Start();
            Transaction transaction = new Transaction(doc, "PlaceSpray");
            transaction.Start();
            try
            {
                SelectRoom();
                transaction.Commit();
                transaction.Start();
                SelectLine();
                GetSubLine();
                SetDetailCurve();
                transaction.Commit();
                transaction.Start();
                // elementIdCol now holds the detail curves that replaced the boundary and offset
                // model curves, plus any placed instances, so they all become one group.
                Group group = doc.Create.NewGroup(elementIdCol);
                transaction.Commit();
                // Assimilate merges the three committed transactions into a single undo entry.
                transactionGroup.Assimilate();
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Cancelling a pick also raises an exception in Revit and lands here; rolling back
                // the group discards the curves already committed by earlier steps.
                MessageBox.Show(ex.Message);
                transaction.RollBack();
                transactionGroup.RollBack();
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        /// <summary>
        /// Runs after GetSubLine because CreatFamilyInstance reads the geometry of the model curves
        /// deleted here. Each model curve is redrawn in the active view as a detail curve with the
        /// same geometry and the field's style name and color, and then the model curve is deleted.
        /// Other ids, such as family instances, pass through unchanged, and the rebuilt collection
        /// keeps the original order.
        /// </summary>
        private void SetDetailCurve()
        {
            Collection<ElementId> col = new Collection<ElementId>();
            foreach (ElementId id in elementIdCol)
            {
                if (doc.GetElement(id) is ModelCurve modelCurve)
                {
                    DetailCurve detailCurve = doc.Create.NewDetailCurve(doc.ActiveView, modelCurve.GeometryCurve);
                    DoLineStyle.SetLineStyle(doc, detailCurve, graphicsStyleName, graphicsStyleColor, 1);
                    doc.Delete(id);
                    col.Add(detailCurve.Id);
                }
                else
                {
                    col.Add(id);
                }
            }
            elementIdCol = col;
        }
        private void SelectRoom()
        {
            ListXYZ = new List<XYZ>();
            ListCurve = new List<Curve>();
            ListModelCurve = new List<ModelCurve>();
            var rf = uidoc.Selection.PickObject(ObjectType.Element, new RoomSelectionFilter());
            if (rf == null) return;
            room = doc.GetElement(rf) as Room;
            // Only the first loop returned is used. Each segment is kept three ways, in the same
            // order: its curve in ListCurve for clipping, a model curve for picking, and its start
            // point in ListXYZ for measuring depth.
            var boundarySegments = room.GetBoundarySegments(new SpatialElementBoundaryOptions()).First();
            if (boundarySegments != null)
            {
                foreach (var boundarySegment in boundarySegments)
                {
                    Curve curve = boundarySegment.GetCurve();
                    ListCurve.Add(curve);
                    ModelCurve mCurve = doc.Create.NewModelCurve(curve, doc.ActiveView.SketchPlane);
                    ListModelCurve.Add(mCurve);
                    ListXYZ.Add(curve.GetEndPoint(0));
                }
            }
        }

        Line longLine, shortLine;
        Collection<ElementId> elementIdCol;
        List<ModelCurve> longModelLineCol;
        List<ModelCurve> shortModelLineCol;

        private void SelectLine()
        {
            elementIdCol = new Collection<ElementId>();
            // Only the boundary model curves are pickable, because the filter's Ids is this same
            // collection.
            foreach (ModelCurve m in ListModelCurve) elementIdCol.Add(m.Id);
            IdsSelectionFilter idsSelectionFilter = new IdsSelectionFilter();
            idsSelectionFilter.Ids = elementIdCol;
            var longCurve = uidoc.Selection.PickObject(ObjectType.Element, idsSelectionFilter, "请选择参照长边");

            ModelCurve longModelCurve = doc.GetElement(longCurve) as ModelCurve;

            longLine = longModelCurve.GeometryCurve as Line;

            var shortCurve = uidoc.Selection.PickObject(ObjectType.Element, idsSelectionFilter, "请选择参照相邻短边");

            ModelCurve shortModelCurve = doc.GetElement(shortCurve) as ModelCurve;
            shortLine = shortModelCurve.GeometryCurve as Line;

            // Filled by GetSubLine and read by CreatFamilyInstance, which pairs long-side lines
            // with short-side lines.
            longModelLineCol = new List<ModelCurve>();

            shortModelLineCol = new List<ModelCurve>();

        }

        private void GetSubLine()
        {
            // LL0 runs from the long edge to the boundary vertex farthest from it, so its length
            // is the room's depth across that edge. Example: in a 6000 by 4000 mm rectangle with
            // the 6000 mm edge picked, LL0 is 4000 mm and LL2 is 6000 mm; these millimetre values
            // are passed to the dialog.
            Line LL0 = GetNormalLine(ListXYZ, longLine);
            Line LL2 = GetNormalLine(ListXYZ, shortLine);
            SprayCtrl wpfSpray = new SprayCtrl(uidoc, FeettoMM(LL0.Length), FeettoMM(LL2.Length));
            WPFDialog wPFDialog = new WPFDialog(wpfSpray, true);
            wPFDialog.Title.Content = SprayCtrl.Tiltle;
            wPFDialog.ShowDialog();
            if (wPFDialog.IsReturn)
            {

                // Long-side lines are offset along LL0's direction by each distance in LongSides;
                // short-side lines use LL2 and ShortSides in the same way.
                foreach (var l in GetOffsetLines(longLine, LL0, wpfSpray.LongSides))
                {
                    ModelCurve modelCurve = doc.Create.NewModelCurve(l, doc.ActiveView.SketchPlane);
                    elementIdCol.Add(modelCurve.Id);
                    longModelLineCol.Add(modelCurve);
                }
                foreach (var l in GetOffsetLines(shortLine, LL2, wpfSpray.ShortSides))
                {
                    ModelCurve modelCurve = doc.Create.NewModelCurve(l, doc.ActiveView.SketchPlane);
                    elementIdCol.Add(modelCurve.Id);
                    shortModelLineCol.Add(modelCurve);
                }
                var familySymbol = wpfSpray.familySymbol;
                if (familySymbol != null)
                {
                    CreatFamilyInstance(familySymbol);
                }
            }

        }
        private void CreatFamilyInstance(FamilySymbol familySymbol)
        {


            // Every instance takes this difference of the room's limit and base offsets as its Z,
            // in place of the intersection point's Z.
            double offset = room.LimitOffset - room.BaseOffset;
            foreach (ModelLine modelLine0 in longModelLineCol)
            {
                Line line0 = modelLine0.GeometryCurve as Line;
                foreach (ModelLine modelLine2 in shortModelLineCol)
                {
                    Line line2 = modelLine2.GeometryCurve as Line;
                    // Each long-side and short-side pair that is not parallel gives one candidate
                    // point, which is kept only if it lies on the long-side line. Example: three
                    // long-side and two short-side lines give at most six instances.
                    if (!GeoMath.parallel(line0, line2))
                    {
                        XYZ xyz = GeoMath.intersection(line0, line2);
                        if (GeoMath.dot_online(xyz, line0))
                        {
                            XYZ xyz1 = new XYZ(xyz.X, xyz.Y, offset);
                            FamilyInstance familyInstance = DoFamily.CreatFamilyInstance(doc, familySymbol, xyz1);
                            elementIdCol.Add(familyInstance.Id);
                        }
                    }
                }
            }

        }
        private void SetElementColor(ElementId Id)
        {
            View view = doc.ActiveView;
            // Reads the element's current overrides in the view so that only the projection line
            // color changes and its other settings are kept.
            OverrideGraphicSettings overrideGraphicSettings = view.GetElementOverrides(Id);
            overrideGraphicSettings.SetProjectionLineColor(new Color(64, 128, 128));
            view.SetElementOverrides(Id, overrideGraphicSettings);
        }

        /// <summary>
        /// Revit's internal length unit is the foot, which equals 304.8 mm. Example: 3048 mm
        /// becomes 10.
        /// </summary>
        private double MMtoFeet(double mm)
        {
            return mm / 304.8;
        }
        private double FeettoMM(double feet)
        {
            return feet * 304.8;
        }
        /// <summary>
        /// For each point not on the line, takes the foot of its perpendicular and keeps the
        /// farthest point. The result runs from that foot to the point, so its Direction points
        /// away from the line. Points on the line itself, such as the picked edge's own endpoints,
        /// are skipped.
        /// </summary>
        private Line GetNormalLine(IList<XYZ> xyz, Line line)
        {
            double distance3 = 0;
            double distance1;
            XYZ xyz1 = null;
            XYZ xyz3 = null;
            foreach (var p in xyz)
            {
                if (!GeoMath.dot_online(p, line))
                {

                    XYZ xyz2 = GeoMath.dot_line_foot(p, line);
                    distance1 = GeoMath.distance(xyz2, p);
                    if (distance1 > distance3)
                    {
                        distance3 = distance1;
                        xyz1 = xyz2;
                        xyz3 = p;
                    }
                }
            }
            return Line.CreateBound(xyz1, xyz3);
        }

        private List<Line> GetOffsetLines(Line line, Line line0, List<double> Sides)
        {
            List<Line> a = new List<Line>();

            XYZ xyzline = line0.Direction;

            XYZ xyz00 = line.GetEndPoint(0);
            XYZ xyz01 = line.GetEndPoint(1);
            foreach (var s in Sides)
            {
                // Both endpoints go through GeoMath.linetopdN with the same direction and the same
                // distance, converted from millimetres to feet; example: 1200 mm becomes about
                // 3.937 feet.
                XYZ xyz10 = GeoMath.linetopdN(xyz00, xyzline, MMtoFeet(s));
                XYZ xyz11 = GeoMath.linetopdN(xyz01, xyzline, MMtoFeet(s));
                Line line1 = Line.CreateBound(xyz10, xyz11);


                // The offset copy is replaced by its chord across the room outline, so a distance
                // that yields fewer than two boundary hits adds no line.
                Line line11 = GetPolygonClipLine(ListCurve, line1);
                if (line11 != null) a.Add(line11);
            }

            return a;
        }
        /// <summary>
        /// Keeps the first two boundary hits only, so this is correct for convex rooms; a concave
        /// outline can yield a chord that leaves the room. Arc segments are skipped.
        /// </summary>
        private Line GetPolygonClipLine(List<Curve> listCurve, Line line)
        {
            XYZ xyzcross = null;
            XYZ xyzcross0 = null;

            foreach (Curve c in listCurve)
            {
                Line line0 = c as Line;
                if (line0 != null && !GeoMath.parallel(line0, line))
                {
                    XYZ xyz = GeoMath.intersection(line0, line);
                    // A hit is checked only against the boundary segment, not the offset line, so
                    // the chord can run longer than the original edge.
                    if (GeoMath.dot_online(xyz, line0))
                    {
                        if (xyzcross == null) xyzcross = xyz;
                        else if (xyzcross0 == null) xyzcross0 = xyz;
                        else break;
                    }
                }
            }

            // With fewer than two hits no chord is returned, and GetOffsetLines skips the null.
            if (xyzcross != null && xyzcross0 != null)
                return Line.CreateBound(xyzcross, xyzcross0);
            else
                return null;
        }
    }
}
