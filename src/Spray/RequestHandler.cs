/*
 * Runs the sprinkler-layout commands behind a Revit external event. Execute takes the pending
 * request and sends it to room picking, reference-line picking or placement, then always calls
 * Application.thisApp.WakeUp. Picking rooms fills SelValue.rooms and draws temporary boundary
 * curves, and picking reference lines fills SelValue.firstLine and SelValue.secondLine and draws
 * temporary model lines. PlaceSpray needs both, then for each room removes old sprinklers,
 * rebuilds the outline, draws offset grid lines, places family instances at their crossings,
 * dimensions them and groups them. The private fields carry one room's state from step to step, so
 * the helpers must run in the order PlaceSpray calls them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace RalbeTec.Spray
{
    /// <summary>
    /// Handler for external event.
    /// </summary>
    public class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// A public property to access the current request value
        /// from outside of this class.
        /// </summary>
        public Request Request
        {
            // Returns m_request, which is created with the handler, so Execute always has a
            // request to take from.
            get { return m_request; }
        }

        /// <summary>
        /// Name of this external event handler: required
        /// by the IExternalEventHandler interface.
        /// </summary>
        public string GetName()
        {
            // Fixed name that this handler reports to Revit.
            return "RalbeTec Spray External Event";
        }

        /// <summary>
        /// The document fields are set again at the start of each Execute, so every helper works on
        /// the document that was active when the event ran.
        /// </summary>
        UIDocument uidoc;
        Document doc;

        /// <summary>
        /// Start points of the current room's boundary segments. SetStartEdge refills the list in
        /// sorted edge order, and GetNormalLine reads it to find the farthest corner.
        /// </summary>
        List<XYZ> ListXYZ;
        /// <summary>
        /// Boundary curves of the current room in the order Revit returns them. GetPolygonClipLine
        /// clips every offset line against these.
        /// </summary>
        List<Curve> ListCurve;
        /// <summary>
        /// Temporary model curves of the sorted room edges. SelectLine reads their geometry and
        /// then deletes them.
        /// </summary>
        List<ModelCurve> ListModelCurve;

        /// <summary>
        /// Room being processed by the PlaceSpray loop, read by DeleteRoomSpary and the RoomOffset
        /// height case.
        /// </summary>
        Room _room;

        /// <summary>
        /// The first sorted room edges that the parallel test matches to the first and second
        /// reference lines. They are the base lines for the offsets and the dimensions.
        /// </summary>
        Line longLine;
        Line shortLine;

        #region 图纸里划分垂直（短）线，水平（长）线
        /// <summary>
        /// Detail copies of the room edges matched to each reference line. They are dimensioned and
        /// hidden along with the offset lines.
        /// </summary>
        List<DetailLine> listlongCurve;
        List<DetailLine> listshortCurve;
        #endregion

        /// <summary>
        /// Ids of everything created for one room, grouped once that room is done. SelectLine
        /// resets it, so it must run before GetSubLine, AddDim and placement add to it.
        /// </summary>
        Collection<ElementId> elementIdCol;

        //长边
        List<DetailCurve> longDetailLineCol;
        //短边
        List<DetailCurve> shortDetailLineCol;

        /// <summary>
        /// Segment from a base line to the farthest room corner. Its direction is the offset
        /// direction and its length is the span passed to SelValue.GetSides.
        /// </summary>
        Line longLine_Norm;
        Line shortLine_Norm;

        // Define graphics Style
        string graphicsStyleName = "喷淋辅助线";
        /// <summary>
        /// Style name and colour given to the room-edge copies and the offset grid lines.
        /// </summary>
        Color graphicsStyleColor = new Color(128, 0, 0);//设定线条颜色

        // Define linePattern
        string referLineStyleName = "绿色粗线";
        /// <summary>
        /// Style for the temporary model lines drawn over the picked reference lines.
        /// </summary>
        Color referLineStyleColor = new Color(0, 255, 0);//设定线条颜色

        /// <summary>
        /// Temporary markers of the picked reference lines. DeleteTempElement removes them, and
        /// SelectReferLine removes them when the two lines are parallel.
        /// </summary>
        ModelCurve firstModelCurve;
        ModelCurve secondModelCurve;

        //需要删除的DetailLine集合
        List<DetailCurve> temp_listDetailCurve = new List<DetailCurve>();

        //设置房间线条颜色
        string roomLineStyleName = "红色粗线";
        /// <summary>
        /// Style for the temporary outline drawn around each picked room.
        /// </summary>
        Color roomLineStyleColor = new Color(255, 0, 0);//设定线条颜色




        /// <summary>
        /// Set once PlaceSpray has finished every selected room, and cleared when rooms are picked
        /// again. It stops the same selection from being laid out twice.
        /// </summary>
        bool completed = false;


        /// <summary>
        /// Execute the external event: 
        /// this method is called as a result of the external event
        /// being raised.	
        /// </summary>
        public void Execute(UIApplication uiapp)
        {
            // The finally block means WakeUp runs on every path, including the early return for
            // None and any exception a handler lets through.
            try
            {
                // The active document is read on each run and not cached between events.
                uidoc = uiapp.ActiveUIDocument;
                doc = uidoc.Document;

                // The request is read once through Take. Ids not listed fall to default and do
                // nothing.
                switch (Request.Take())
                {
                    case RequestId.None:
                        {
                            return;
                        }
                    case RequestId.SelectRooms:
                        {
                            SelectRooms();
                            break;
                        }
                    case RequestId.SelectReferLine:
                        {
                            SelectReferLine();
                            break;
                        }
                    case RequestId.PlaceSpray:
                        {
                            PlaceSpray();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            finally
            {
                // Runs after the chosen handler returns or throws.
                Application.thisApp.WakeUp();
            }
        }

        //删除房间里的喷淋线
        private void DeleteRoomSpary()
        {
            // Sprinklers are matched to the current room by its id, so a room sharing its name
            // keeps its sprinklers.
            if (SelValue.DeleteRoomSpary)
            {
                // The collector scans the whole document, not just the active view, so sprinklers
                // of the room are found wherever they are visible.
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                ElementFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Sprinklers);
                collector.WherePasses(filter);

                IList<Element> ElementCol = collector.ToElements();
                if (ElementCol.Count > 0)
                {
                    foreach (Element e in collector.ToElements())
                    {
                        FamilyInstance fi = e as FamilyInstance;

                        // Instances whose Room is null, such as those outside any room, are left
                        // alone.
                        if (fi != null && fi.Room != null && fi.Room.Id == _room.Id)
                        {
                            // A grouped member is first released by ungrouping its whole group,
                            // which leaves the group's other members as loose elements, and is
                            // then deleted.
                            if (fi.GroupId != null && doc.GetElement(fi.GroupId) != null)
                            {
                                Group g = doc.GetElement(fi.GroupId) as Group;
                                g.UngroupMembers();
                            }
                            doc.Delete(fi.Id);
                        }
                    }
                }
            }
        }


        //标注尺寸
        private void AddDim()
        {
            if (SelValue.AddDim)
            {
                // The dimension line starts 1500 mm (about 4.921 ft) beyond the far end of
                // longLine along its direction and runs 100 mm along the normal. This keeps the
                // dimension outside the run of lines it measures.
                XYZ pt_LN_end = GeoMath.linetopdN(longLine.GetEndPoint(1), longLine.Direction, MMtoFeet(1500));
                XYZ pt_LN_end_ref = GeoMath.linetopdN(pt_LN_end, longLine_Norm.Direction, MMtoFeet(100));
                Line lineDim_LN = Line.CreateBound(pt_LN_end, pt_LN_end_ref);
                // The references are the offset lines plus the room edges parallel to the same
                // reference line, so the dimension measures every spacing including the edge gaps.
                ReferenceArray referArra_LN = new ReferenceArray();
                foreach (DetailCurve curveLN in longDetailLineCol)
                {
                    referArra_LN.Append(curveLN.GeometryCurve.Reference);
                }
                foreach (DetailLine curveLN in listlongCurve)
                {
                    referArra_LN.Append(curveLN.GeometryCurve.Reference);
                }
                // Dimensions are view-specific and are created in the active view. Their ids join
                // the room's group.
                Dimension dim_LN = doc.Create.NewDimension(doc.ActiveView, lineDim_LN, referArra_LN);
                elementIdCol.Add(dim_LN.Id);
                // Same construction as the long side, using shortLine and its normal.
                XYZ pt_SH_end = GeoMath.linetopdN(shortLine.GetEndPoint(1), shortLine.Direction, MMtoFeet(1500));
                XYZ pt_SH_end_ref = GeoMath.linetopdN(pt_SH_end, shortLine_Norm.Direction, MMtoFeet(100));
                Line lineDim_SH = Line.CreateBound(pt_SH_end, pt_SH_end_ref);
                ReferenceArray referArra_SH = new ReferenceArray();
                foreach (DetailCurve curveSH in shortDetailLineCol)
                {
                    referArra_SH.Append(curveSH.GeometryCurve.Reference);
                }
                foreach (DetailLine curveSH in listshortCurve)
                {
                    referArra_SH.Append(curveSH.GeometryCurve.Reference);
                }
                Dimension dim_SH = doc.Create.NewDimension(doc.ActiveView, lineDim_SH, referArra_SH);
                elementIdCol.Add(dim_SH.Id);
            }
        }

        //隐藏辅助线
        private void HideSubLine()
        {
            // Temporary hiding affects only the active view. The lines stay in the document and in
            // the group.
            if (SelValue.HideSubLine)
            {
                View _view = doc.ActiveView;
                List<ElementId> listId = new List<ElementId>();
                foreach (DetailCurve curve in longDetailLineCol)
                {
                    listId.Add(curve.Id);
                }
                foreach (DetailCurve curve in shortDetailLineCol)
                {
                    listId.Add(curve.Id);
                }
                foreach (DetailLine curve in listlongCurve)
                {
                    listId.Add(curve.Id);
                }
                foreach (DetailLine curve in listshortCurve)
                {
                    listId.Add(curve.Id);
                }
                // All four lists must already be filled, which SelectLine and GetSubLine do
                // earlier in the same room pass.
                _view.HideElementsTemporary(listId);
            }
        }

        //布置喷淋
        private void PlaceSpray()
        {
            // Once a selection has been laid out, a new room pick is required before placing
            // again.
            if (completed)
            {
                MessageBox.Show("所选择的房间或多边形已执行应用！");
            }
            else
            {
                // Only null is rejected here. An empty list from a cancelled pick passes and the
                // loop simply does nothing.
                if (SelValue.rooms == null)
                {
                    MessageBox.Show("请选择布置喷头的房间或多边形！");
                }
                else
                {
                    // Both reference lines come from SelectReferLine.
                    if (SelValue.firstLine == null || SelValue.secondLine == null)
                    {
                        MessageBox.Show("请选择或创建辅助线！");
                    }
                    else
                    {
                        // One Transaction object is reused. Each room gets two start/commit pairs,
                        // the first creating the geometry and the second creating the group from
                        // the committed ids.
                        Transaction trans = new Transaction(doc, "PlaceSpray");
                        try
                        {
                            foreach (Room curRoom in SelValue.rooms)
                            {
                                // Later helpers read the room from this field, not from a
                                // parameter.
                                _room = curRoom;

                                // The calls inside depend on their order. SelectRoom builds
                                // ListCurve and ListModelCurve, SelectLine consumes ListModelCurve
                                // and sets the base lines and elementIdCol, and GetSubLine, AddDim
                                // and HideSubLine use what those two produced.
                                trans.Start();
                                //删除房间里的喷淋线
                                DeleteRoomSpary();

                                //选择房间的轮廓边线
                                SelectRoom();
                                //选择两条服务辅助线
                                SelectLine();

                                //获取布局线
                                GetSubLine();

                                //标注总体尺寸
                                AddDim();
                                //隐藏子参照辅助线
                                HideSubLine();

                                // The first commit keeps the room's lines, instances and
                                // dimensions before the group is made.
                                trans.Commit();
                                trans.Start();
                                //Create Group
                                Group group = doc.Create.NewGroup(elementIdCol);
                                trans.Commit();
                            }

                            //删除某些临时元素
                            DeleteTempElement(true, true);

                            // Set only when every room finished without an exception.
                            completed = true;
                        }
                        catch (Exception ex)
                        {
                            // RollBack undoes only the open transaction. Rooms whose transactions
                            // already committed keep their layout.
                            trans.RollBack();
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除某些临时元素
        /// </summary>
        private void DeleteTempElement(bool haveCurve, bool hasDetailCurve)
        {
            // Every deletion runs in one transaction, so a failure rolls back all of them
            // together.
            Transaction transDelTemp = new Transaction(doc, "DeleteTempElement");
            try
            {
                transDelTemp.Start();
                if (haveCurve)
                {
                    // Each flag selects a set. SelectReferLine clears only the reference markers,
                    // SelectRooms clears only the room outlines, and PlaceSpray clears both.
                    if (firstModelCurve != null) doc.Delete(firstModelCurve.Id);
                    if (secondModelCurve != null) doc.Delete(secondModelCurve.Id);

                    // The fields are nulled so a later call does not try to delete the same ids
                    // again.
                    firstModelCurve = null;
                    secondModelCurve = null;
                }
                if (hasDetailCurve)
                {
                    if (temp_listDetailCurve.Count > 0)
                    {
                        foreach (DetailCurve curve in temp_listDetailCurve)
                        {
                            if (curve != null)
                            {
                                doc.Delete(curve.Id);
                            }
                        }
                    }
                    // A fresh list replaces the old one, so deleted curves are not visited again.
                    temp_listDetailCurve = new List<DetailCurve>();
                }
                transDelTemp.Commit();
            }
            catch (Exception ex)
            {
                transDelTemp.RollBack();
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 得到房间的角点
        /// </summary>
        private void SelectRoom()
        {
            // These lists the points and the designers model curves
            ListXYZ = new List<XYZ>();
            // The lists are rebuilt for each room so no edges carry over from the previous one.
            ListModelCurve = new List<ModelCurve>();
            ListCurve = new List<Curve>();

            // We will need a room bounding rule 
            SpatialElementBoundaryOptions SEBoptions = new SpatialElementBoundaryOptions();
            // Only the first loop returned for the room is used. Any further loops are ignored.
            IList<BoundarySegment> bs = _room.GetBoundarySegments(SEBoptions).First();

            // if we find a boundary, we reconstruct the outline with modelCurves
            if (null != bs)
            {
                foreach (BoundarySegment item in bs)
                {
                    // 获取线段边界
                    Curve curve = item.GetCurve();

                    ListCurve.Add(curve);
                    // For a closed loop, the start points of all the segments are exactly the
                    // polygon's corners.
                    ListXYZ.Add(curve.GetEndPoint(0));
                }
                // Sorting and the creation of the temporary model curves happen in SetStartEdge.
                SetStartEdge(ListCurve);
            }
        }

        /// <summary>
        /// 按与最小角点的距离排序房间多边形的各边
        /// </summary>
        private void SetStartEdge(List<Curve> listCurve)
        {
            // The minimum corner of all the points: corners (5,3) and (9,7) give pt0 = (5,3,0).
            double dX = double.MaxValue;
            // The minimum corner may not be a room vertex. For an L-shaped room it can lie outside
            // the polygon.
            double dY = double.MaxValue;
            double dZ = double.MaxValue;
            foreach (XYZ pt in ListXYZ)
            {
                if (pt.X < dX) dX = pt.X;
                if (pt.Y < dY) dY = pt.Y;
                if (pt.Z < dZ) dZ = pt.Z;
            }

            // pt0 is the reference point used to rank the edges.
            XYZ pt0 = new XYZ(dX, dY, dZ);

            // Cleared here and refilled below with the start points in sorted edge order.
            ListXYZ.Clear();

            // Edges are ranked by the sum of their endpoint distances to pt0. For rectangle
            // (0,0),(10,0),(10,5),(0,5) the sums are left 5, bottom 10, top 16.18 and right 21.18.
            // Since listCurve is reassigned locally, the ListCurve field keeps its boundary order.
            listCurve = listCurve.OrderBy(t => pt0.DistanceTo(t.GetEndPoint(0)) + pt0.DistanceTo(t.GetEndPoint(1))).ToList();

            foreach (Curve that in listCurve)
            {
                // A model curve needs a sketch plane, and the active view's plane is used. These
                // curves exist only until SelectLine deletes them.
                ModelCurve modelCurve = doc.Create.NewModelCurve(that, doc.ActiveView.SketchPlane);
                ListModelCurve.Add(modelCurve);

                ListXYZ.Add(that.GetEndPoint(0));
            }
        }

        /// <summary>
        /// 选择两条服务辅助线
        /// </summary>
        private void SelectLine()
        {
            // All per-room collections are reset here, which is why SelectLine must run before
            // GetSubLine and AddDim.
            elementIdCol = new Collection<ElementId>();
            longLine = null;
            shortLine = null;
            #region 图纸里划分垂直（短）线，水平（长）线
            listlongCurve = new List<DetailLine>();
            listshortCurve = new List<DetailLine>();
            #endregion
            // Only the endpoints are passed to the parallel test against each room edge.
            XYZ ptFline0 = SelValue.firstLine.GetEndPoint(0);
            XYZ ptFline1 = SelValue.firstLine.GetEndPoint(1);
            XYZ ptSline0 = SelValue.secondLine.GetEndPoint(0);
            XYZ ptSline1 = SelValue.secondLine.GetEndPoint(1);
            // Every edge that passes the parallel test against the first reference line is copied
            // as a detail line. Because the edges are sorted, the base line is the matching edge
            // nearest the minimum corner.
            foreach (ModelCurve mc in ListModelCurve)
            {
                Curve curve = mc.GeometryCurve;
                XYZ pt0 = curve.GetEndPoint(0);
                XYZ pt1 = curve.GetEndPoint(1);
                if (GeoMath.parallel(ptFline0, ptFline1, pt0, pt1))
                {
                    DetailLine detailLine = doc.Create.NewDetailCurve(doc.ActiveView, curve) as DetailLine;
                    DoLineStyle.SetLineStyle(doc, detailLine, graphicsStyleName, graphicsStyleColor, 1);
                    #region 图纸里划分垂直（短）线，水平（长）线
                    listlongCurve.Add(detailLine);
                    #endregion
                    ElementId eid = detailLine.Id;

                    // The line pattern is overridden in the active view only; the detail line's
                    // style set just above is unchanged.
                    SetElementLinePattern(eid, "Grid Line");
                    elementIdCol.Add(eid);
                    // Only the first match becomes the base line. Later parallel edges are just
                    // drawn and dimensioned.
                    if (longLine == null) longLine = curve as Line;
                }
            }
            // Same pass for the second reference line, which fills the short-side list and
            // shortLine.
            foreach (ModelCurve mc in ListModelCurve)
            {
                Curve curve = mc.GeometryCurve;

                XYZ pt0 = curve.GetEndPoint(0);
                XYZ pt1 = curve.GetEndPoint(1);
                if (GeoMath.parallel(ptSline0, ptSline1, pt0, pt1))
                {
                    DetailLine detailLine = doc.Create.NewDetailCurve(doc.ActiveView, curve) as DetailLine;
                    DoLineStyle.SetLineStyle(doc, detailLine, graphicsStyleName, graphicsStyleColor, 1);
                    #region 图纸里划分垂直（短）线，水平（长）线
                    listshortCurve.Add(detailLine);
                    #endregion
                    ElementId eid = detailLine.Id;

                    SetElementLinePattern(eid, "Grid Line");
                    elementIdCol.Add(eid);
                    if (shortLine == null) shortLine = curve as Line;
                }
            }

            // The model curves only supplied geometry for matching, so they are removed before the
            // transaction commits.
            foreach (ModelCurve mc in ListModelCurve)
            {
                doc.Delete(mc.Id);
            }
        }

        /// <summary>
        /// 获取布局线
        /// </summary>
        private void GetSubLine()
        {
            longDetailLineCol = new List<DetailCurve>();
            shortDetailLineCol = new List<DetailCurve>();

            // Each normal runs from its base line to the room corner farthest from it, so its
            // length is the room's depth across that base.
            longLine_Norm = GetNormalLine(ListXYZ, longLine);
            shortLine_Norm = GetNormalLine(ListXYZ, shortLine);

            // The span is passed in millimetres. GetOffsetLines converts the returned values with
            // MMtoFeet, so they are treated as millimetre offsets from the base line.
            var longSideSides = SelValue.GetSides(FeettoMM(longLine_Norm.Length));
            var shortSideSides = SelValue.GetSides(FeettoMM(shortLine_Norm.Length));

            View thisview = doc.ActiveView;

            // Each offset line has already been clipped to the room outline. Offsets that cross
            // the outline fewer than two times produce no line.
            foreach (Line curLine in GetOffsetLines(longLine, longLine_Norm, longSideSides))
            {
                DetailLine detailLine = doc.Create.NewDetailCurve(thisview, curLine) as DetailLine;
                DoLineStyle.SetLineStyle(doc, detailLine, graphicsStyleName, graphicsStyleColor, 1);
                ElementId eid = detailLine.Id;
                SetElementLinePattern(eid, "Grid Line");
                elementIdCol.Add(eid);
                longDetailLineCol.Add(detailLine);
            }

            foreach (Line curLine in GetOffsetLines(shortLine, shortLine_Norm, shortSideSides))
            {
                DetailLine detailLine = doc.Create.NewDetailCurve(thisview, curLine) as DetailLine;
                DoLineStyle.SetLineStyle(doc, detailLine, graphicsStyleName, graphicsStyleColor, 1);
                ElementId eid = detailLine.Id;
                SetElementLinePattern(eid, "Grid Line");
                elementIdCol.Add(eid);
                shortDetailLineCol.Add(detailLine);
            }

            //获取并载入族
            FamilySymbol familySymbol = DoFamily.GetFamilySymbol(doc, SelValue.builtInCategory, SelValue.familySymbolName);
            // When the family symbol is not found, no instances are placed, but the grid lines and
            // dimensions are still created.
            if (familySymbol != null)
            {
                //创建族
                CreatFamilyInstance(familySymbol);
            }

        }

        //创建族
        private void CreatFamilyInstance(FamilySymbol familySymbol)
        {
            // Every long and short offset pair is intersected, so 3 long and 4 short lines give up
            // to 12 instances. Only the long line is checked to contain the crossing.
            foreach (DetailLine curveLong in longDetailLineCol)
            {
                Line lineLong = curveLong.GeometryCurve as Line;
                foreach (DetailLine curveShort in shortDetailLineCol)
                {
                    Line lineShort = curveShort.GeometryCurve as Line;
                    if (!GeoMath.parallel(lineLong, lineShort))
                    {
                        // Parallel pairs are skipped before this point because they have no single
                        // crossing.
                        XYZ pt = GeoMath.intersection(lineLong, lineShort);
                        if (GeoMath.dot_online(pt, lineLong))
                        {
                            CreatFamilyInstance(familySymbol, pt);//创建族
                        }
                    }
                }
            }
        }

        //创建族
        private void CreatFamilyInstance(FamilySymbol familySymbol, XYZ pt)
        {
            // If selHeightWay matches no case, the level stays null and the height stays 0.
            Level level = null;
            double height = 0;

            switch (SelValue.selHeightWay)
            {
                case SelHeightWay.LevelHeight:
                    {
                        level = doc.ActiveView.GenLevel;
                        // LevelHeight uses the active view's level and the height from
                        // SelValue.height.
                        height = SelValue.height;
                        break;
                    }
                case SelHeightWay.RoomOffset:
                    {
                        level = doc.GetElement(_room.LevelId) as Level;
                        // RoomOffset uses the room's level. A room with base offset 0 and limit
                        // offset 3.0 ft gives a height of 3.0 ft.
                        height = _room.LimitOffset - _room.BaseOffset;
                        break;
                    }
                case SelHeightWay.SkePlan:
                    {
                        ViewPlan vPlan = doc.ActiveView as ViewPlan;
                        SketchPlane ske = vPlan.SketchPlane;
                        level = vPlan.GenLevel;
                        // SkePlan measures from the level to the sketch plane. A plane at 13 ft
                        // over a level at 10 ft gives 3 ft.
                        height = ske.GetPlane().Origin.Z - level.Elevation;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }



            // X and Y come from the crossing, and Z is replaced by the height chosen above.
            XYZ pt_a = new XYZ(pt.X, pt.Y, height);

            FamilyInstance instance = doc.Create.NewFamilyInstance(pt_a, familySymbol, level, level, StructuralType.NonStructural);


            // The instance joins the room's group.
            elementIdCol.Add(instance.Id);
        }

        /// <summary>
        /// 这个图元的图形覆盖语义在活动视图中设置线型
        /// </summary>
        /// <param name="Id">这个元素的唯一标识</param>
        /// <param name="linePatternName">线型图案名称</param>
        private void SetElementLinePattern(ElementId Id, string linePatternName)
        {
            // The override applies to the active view only.
            View view = doc.ActiveView;

            // new GraphicOverrideSettings
            LinePatternElement linePattern = LinePatternElement.GetLinePatternElementByName(doc, linePatternName);
            // The element's existing overrides are read first, so only the projection line pattern
            // changes.
            OverrideGraphicSettings ogs = view.GetElementOverrides(Id);
            ogs.SetProjectionLinePatternId(linePattern.Id);

            view.SetElementOverrides(Id, ogs);
        }

        private double MMtoFeet(double mm)
        {
            // 304.8 mm make one foot, so 1500 mm give about 4.921 ft in Revit's internal units.
            return mm / 304.8;
        }

        private double FeettoMM(double feet)
        {
            // The inverse of MMtoFeet: 4.921 gives about 1500 mm.
            return feet * 304.8;
        }

        private Line GetNormalLine(IList<XYZ> xyz, Line line)
        {
            // Among the points that dot_online does not place on the line, the one with the
            // largest distance to its foot wins. Ties keep the earlier point because the
            // comparison is strict.
            double maxdis = 0;

            double dis;
            XYZ pt_pt = null;
            XYZ pt_line = null;

            foreach (XYZ pt in xyz)
            {
                if (!GeoMath.dot_online(pt, line))
                {
                    XYZ ptfoot = GeoMath.dot_line_foot(pt, line);
                    dis = GeoMath.distance(ptfoot, pt);
                    if (dis > maxdis)
                    {
                        maxdis = dis;
                        pt_line = ptfoot;
                        pt_pt = pt;
                    }
                }
            }
            // The segment runs from the foot on the line to the far point. For a base along y=0 in
            // a 10 by 5 ft rectangle, it is 5 ft long and points into the room.
            return Line.CreateBound(pt_line, pt_pt);
        }

        private List<Line> GetOffsetLines(Line line, Line line0, List<double> Sides)
        {
            List<Line> lines = new List<Line>();

            // Every offset moves along the normal's direction, so offsets go from the base edge
            // toward the far side.
            XYZ dir = line0.Direction;

            XYZ pt0 = line.GetEndPoint(0);
            XYZ pt1 = line.GetEndPoint(1);
            foreach (double side in Sides)
            {
                XYZ pt0a = GeoMath.linetopdN(pt0, dir, MMtoFeet(side));
                XYZ pt1a = GeoMath.linetopdN(pt1, dir, MMtoFeet(side));
                Line line1 = Line.CreateBound(pt0a, pt1a);

                // The shifted segment is replaced by its chord across the room outline, so its
                // length follows the room, not the base edge.
                Line lineClip = GetPolygonClipLine(ListCurve, line1);
                if (lineClip != null) lines.Add(lineClip);
            }
            return lines;
        }

        private Line GetPolygonClipLine(List<Curve> listCurve, Line line)
        {
            XYZ pt0 = null;
            XYZ pt1 = null;
            foreach (Curve curve in listCurve)
            {
                Line line0 = curve as Line;
                // Only the first two edge crossings found in edge order are used as the segment
                // ends; arc segments are skipped.
                if (line0 != null && !GeoMath.parallel(line0, line))
                {
                    // Both lines are intersected as infinite lines, and only the room edge is
                    // checked to contain the point. This lets the result extend beyond the shifted
                    // segment.
                    XYZ pt = GeoMath.intersection(line0, line);
                    if (GeoMath.dot_online(pt, line0))
                    {
                        if (pt0 == null) pt0 = pt;
                        else if (pt1 == null) pt1 = pt;
                        else break;
                    }
                }
            }
            // Fewer than two crossings, for example an offset beyond the room, give null, and the
            // caller drops that offset.
            if (pt0 != null && pt1 != null) return Line.CreateBound(pt0, pt1);
            else return null;
        }

        /// <summary>
        /// 选择参照辅助线
        /// </summary>
        private void SelectReferLine()
        {
            // Only the old reference markers are removed here. Any room outlines stay visible
            // while the lines are picked.
            DeleteTempElement(true, false);
            // One transaction spans the whole picking loop, so markers from rejected picks are
            // deleted inside it and the final pair is committed.
            Transaction trans = new Transaction(doc, "SelectReferLine");
            trans.Start();
            try
            {
                // The loop repeats until the parallel test passes for the two picked lines.
                while (true)
                {
                    // Pressing Esc makes PickObject throw, which the catch block turns into a
                    // rollback and a message.
                    Reference reference = uidoc.Selection.PickObject(ObjectType.Element, new LineSelectionFilter(), "选择第一条参照辅助线");
                    if (reference != null)
                    {
                        Element element_line = doc.GetElement(reference);
                        // The picked element is reduced to a straight line between its curve's
                        // endpoints.
                        SelValue.firstLine = GetLineFromRefer(element_line);

                        //临时元素
                        firstModelCurve = doc.Create.NewModelCurve(SelValue.firstLine, doc.ActiveView.SketchPlane) as ModelLine;
                        // The marker gets its own style and the Long dash pattern so it stands
                        // apart from the grid lines.
                        DoLineStyle.SetLineStyle(doc, firstModelCurve, referLineStyleName, referLineStyleColor, 12);
                        SetElementLinePattern(firstModelCurve.Id, "Long dash");
                    }
                    Reference reference_second = uidoc.Selection.PickObject(ObjectType.Element, new LineSelectionFilter(), "选择第二条参照辅助线");
                    if (reference_second != null)
                    {
                        Element element_line_second = doc.GetElement(reference_second);
                        SelValue.secondLine = GetLineFromRefer(element_line_second);

                        //临时元素
                        secondModelCurve = doc.Create.NewModelCurve(SelValue.secondLine, doc.ActiveView.SketchPlane) as ModelLine;
                        DoLineStyle.SetLineStyle(doc, secondModelCurve, referLineStyleName, referLineStyleColor, 12);
                        SetElementLinePattern(secondModelCurve.Id, "Long dash");
                    }
                    // The two directions must differ, because CreatFamilyInstance places instances
                    // at crossings of lines parallel to them.
                    if (!GeoMath.parallel(SelValue.firstLine, SelValue.secondLine))
                    {
                        break;
                    }
                    else
                    {
                        TaskDialog.Show("问题", "注意:\n两条参照辅助线不能平行！");
                        // The parallel pair is removed before the lines are picked again.
                        doc.Delete(firstModelCurve.Id);
                        doc.Delete(secondModelCurve.Id);
                    }
                }
                // Committing keeps the two markers until DeleteTempElement removes them.
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.RollBack();
                // The rollback removed the curves drawn in this transaction.
                firstModelCurve = null;
                secondModelCurve = null;
                MessageBox.Show(ex.Message);
            }
        }

        private Line GetLineFromRefer(Element element)
        {
            Curve curve = null;
            // Types are compared exactly, so subclasses of the four listed types fall through with
            // curve still null.
            Type type = element.GetType();
            if (type == typeof(Wall))
            {
                Wall theWall = element as Wall;

                LocationCurve theLocation = theWall.Location as LocationCurve;

                curve = theLocation.Curve;
            }
            else if (type == typeof(ModelLine))
            {
                ModelLine modelLine = element as ModelLine;

                curve = modelLine.GeometryCurve;
            }
            else if (type == typeof(DetailLine))
            {
                DetailLine detailLine = element as DetailLine;

                curve = detailLine.GeometryCurve;
            }
            else if (type == typeof(Grid))
            {
                Grid grid = element as Grid;

                curve = grid.Curve;
            }
            // Only the endpoints are kept, so a curved wall or line becomes its straight chord.
            XYZ pt0 = curve.GetEndPoint(0);
            XYZ pt1 = curve.GetEndPoint(1);
            return Line.CreateBound(pt0, pt1);
        }

        /// <summary>
        /// 选择房间
        /// </summary>
        private void SelectRooms()
        {
            try
            {
                // Outlines from an earlier room pick are removed. The reference line markers are
                // kept.
                DeleteTempElement(false, true);//删除临时元素
                // The list is replaced before picking, so a cancelled pick leaves an empty list,
                // not the previous rooms.
                SelValue.rooms = new List<Room>();
                // Esc throws here and is reported by the catch block.
                IList<Reference> references = uidoc.Selection.PickObjects(ObjectType.Element, new RoomSelectionFilter(), "选择房间");
                if (references != null)
                {
                    Room room;
                    foreach(Reference reference in references)
                    {
                        room = doc.GetElement(reference) as Room;
                        SelValue.rooms.Add(room);
                        // Each room is outlined in its own transaction, so a failure on one room
                        // keeps the others' outlines.
                        SetRoomLineStyle(room);
                    }
                    // A new selection can be placed again.
                    completed = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //设置房间的图线样式
        private void SetRoomLineStyle(Room temp_room)
        {
            Transaction transSetRoomLine = new Transaction(doc, "SetRoomLineStyle");
            try
            {
                transSetRoomLine.Start();
                // We will need a room bounding rule 
                SpatialElementBoundaryOptions SEBoptions = new SpatialElementBoundaryOptions();
                // As in SelectRoom, only the first boundary loop is drawn.
                IList<BoundarySegment> bs = temp_room.GetBoundarySegments(SEBoptions).First();

                // if we find a boundary, we reconstruct the outline with detailCurves
                if (null != bs)
                {
                    foreach (BoundarySegment item in bs)
                    {
                        // We get the curve element
                        Curve curve = item.GetCurve();
                        //创建detailcurve
                        DetailCurve detailCurve = doc.Create.NewDetailCurve(doc.ActiveView, curve);
                        DoLineStyle.SetLineStyle(doc, detailCurve, roomLineStyleName, roomLineStyleColor, 10);
                        SetElementLinePattern(detailCurve.Id, "Center");
                        // Every outline curve is recorded so DeleteTempElement can remove it
                        // later.
                        temp_listDetailCurve.Add(detailCurve);
                    }
                }
                transSetRoomLine.Commit();
            }
            catch (Exception ex)
            {
                transSetRoomLine.RollBack();
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The request queued for the next Execute, read through the Request property.
        /// </summary>
        private Request m_request = new Request();
    }
}
