/*
 * WPF panel for one element that changes its override colour and line weight or places tags beside
 * it. Each button queues a closure through the ExternalEventHelper taken from
 * MouseHookTest.Instance, so the Revit edits run later through that helper and not directly in the
 * click handler. Inside the closure, model changes are wrapped in doc.Invoke with the name
 * "INVOKE". Each new tag takes the element's override colour. Button4 keeps rebuilding one tag at
 * MouseHookTest.Positon while MouseHookTest.Click stays true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalbeTec.ExtEvent;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTec.Hook
{
    /// <summary>
    /// TestUc.xaml 的交互逻辑
    /// </summary>
    public partial class TestUc : UserControl
    {
        Autodesk.Revit.DB.Element _element;
        ExternalEventHelper helper;
        public static string Tiltle = "鼠标双击测试";
        public TestUc(Autodesk.Revit.DB.Element element)
        {
            this.InitializeComponent();
            // The helper is read once at construction, so MouseHookTest.Instance must exist before
            // this panel is created.
            helper = MouseHookTest.Instance.ExternalEventHelper;
            this._element = element;
        }

        private void Button0_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog pickerUI = new System.Windows.Forms.ColorDialog();
            // If the dialog is cancelled, the element's colour is left as it was.
            System.Drawing.Color color = new System.Drawing.Color();
            if (pickerUI.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The closure below captures this colour. Only R, G and B reach the Revit Color,
                // so alpha is dropped.
                color = pickerUI.Color;
            }
            else return;
            // The handler returns at once; the closure runs later when the helper raises its
            // event.
            helper.Invoke(m =>
            {
                var uidoc = m.ActiveUIDocument;
                var doc = uidoc.Document;
                doc.Invoke(x =>
                {
                    DoOverridGraphicSettings.SetElementColor(doc, _element.Id, new Color(color.R,color.G,color.B));

                }, "INVOKE");
            }, "");
        }
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            helper.Invoke(m =>
            {
                var uidoc = m.ActiveUIDocument;
                var doc = uidoc.Document;
                doc.Invoke(x =>
                {
                    DoOverridGraphicSettings.SetElementLineWeight(doc, _element.Id);
                }, "INVOKE");
            }, "");
        }
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            helper.Invoke(m =>
            {
                var uiDoc = m.ActiveUIDocument;
                var doc = uiDoc.Document;
                doc.Invoke(x =>
                {
                    // The tag type is found by name, so a family symbol with that name must be
                    // loaded, or tag.Id below throws.
                    var tag = DoTag.GetTag(doc, "管道线型标记") as Autodesk.Revit.DB.FamilySymbol;

                    // The user picks a point inside the doc.Invoke block, snapping to endpoints,
                    // nearest points or intersections.
                    XYZ p = uiDoc.Selection.PickPoint(Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections, "选择点");

                    // _element must be an MEP curve whose location is a straight line; otherwise
                    // mep or l is null and the next steps throw.
                    var mep = _element as Autodesk.Revit.DB.MEPCurve;
                    var l = (mep.Location as Autodesk.Revit.DB.LocationCurve).Curve as Autodesk.Revit.DB.Line;
                    // pt0, computed from the picked point and the element's line, becomes the
                    // point the tag is placed at.
                    XYZ pt0 = GeoMath.dot_line_foot(p, l);
        
                    var id = DoTag.GetTag(doc, _element,false,pt0);
                    id.ChangeTypeId(tag.Id);
                    // The new tag is pinned so it cannot be dragged away from pt0.
                    id.Pinned = true;
                    // The tag takes the element's override colour so the two look alike in the
                    // view.
                    Autodesk.Revit.DB.Color color = DoOverridGraphicSettings.GetElementColor(doc, _element.Id);
                  DoOverridGraphicSettings.SetElementColor(doc, id.Id, color);
                }, "INVOKE");
            }, "");
        }
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            helper.Invoke(m =>
            {
                var uiDoc = m.ActiveUIDocument;
                var doc = uiDoc.Document;
                doc.Invoke(x =>
                {
                    var tag = DoTag.GetTag(doc, "立管标记") as Autodesk.Revit.DB.FamilySymbol;

                    XYZ p = uiDoc.Selection.PickPoint(Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections, "选择点");

                    var mep = _element as Autodesk.Revit.DB.MEPCurve;
                    var l = (mep.Location as Autodesk.Revit.DB.LocationCurve).Curve as Autodesk.Revit.DB.Line;
                    XYZ pt0 = GeoMath.dot_line_foot(p, l);

                    var id = DoTag.GetTag(doc, _element, true, pt0);
                    id.ChangeTypeId(tag.Id);
                    id.LeaderEndCondition = Autodesk.Revit.DB.LeaderEndCondition.Free;
                    //定义一个距离点pt0的点pt1
                    XYZ pt1 = pt0 + new XYZ(0, 3, 0);
                    // In internal feet, pt0 = (10, 5, 0) gives an elbow at (10, 8, 0) and a head
                    // at (11, 8, 0), so the leader runs 3 ft up and then 1 ft right.
                    XYZ pt2 = pt0 + new XYZ(1, 3, 0);
                    id.LeaderElbow = pt1;//指引头偏移量
                    id.TagHeadPosition = pt2;
                    id.LeaderEnd = pt0;//指引头位置

                    Autodesk.Revit.DB.Color color = DoOverridGraphicSettings.GetElementColor(doc, _element.Id);
                    DoOverridGraphicSettings.SetElementColor(doc, id.Id, color);
                }, "INVOKE");
            }, "");
        }
        private void Button4_Click(object sender, RoutedEventArgs e)
        {
            helper.Invoke(m =>
            {
                var uidoc = m.ActiveUIDocument;
                var doc = uidoc.Document;
                // Unlike Button3, the tag type, the line and the picked point are read before any
                // doc.Invoke block, so picking happens outside the change wrapper.
                var tag = DoTag.GetTag(doc, "立管标记") as Autodesk.Revit.DB.FamilySymbol;
                var mep = _element as Autodesk.Revit.DB.MEPCurve;
                var l = (mep.Location as Autodesk.Revit.DB.LocationCurve).Curve as Autodesk.Revit.DB.Line;
                var osnMask = Autodesk.Revit.UI.Selection.ObjectSnapTypes.Endpoints | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Nearest | Autodesk.Revit.UI.Selection.ObjectSnapTypes.Intersections;

                XYZ p0 = uidoc.Selection.PickPoint(osnMask, "选择点");
                XYZ pt0 = GeoMath.dot_line_foot(p0, l);
                IndependentTag id = null;
                XYZ pt1 = null, pt2 = null;

                doc.Invoke(x =>
                {
                    id = DoTag.GetTag(doc, _element, true, pt0);
                    id.ChangeTypeId(tag.Id);
                    id.LeaderEndCondition = LeaderEndCondition.Free;
                    pt1 = pt0 + new XYZ(0, 3, 0);
                    pt2 = pt1 + new XYZ(1, 0, 0);
                    id.LeaderElbow = pt1;//指引头偏移量
                    id.TagHeadPosition = pt2;
                    id.LeaderEnd = pt0;//指引头位置
                    Autodesk.Revit.DB.Color color = DoOverridGraphicSettings.GetElementColor(doc, _element.Id);
                    DoOverridGraphicSettings.SetElementColor(doc, id.Id, color);


                }, "INVOKE");
                // Nothing in this method clears Click. The loop keeps running, inside the queued
                // closure, until some other code sets it false.
                MouseHookTest.Click = true;
                while (MouseHookTest.Click)
                {
                    doc.Invoke(x =>
                    {
                        // The tag is deleted and created again on each pass instead of being
                        // moved; id is reassigned so the next pass deletes the newest tag.
                        doc.Delete(id.Id);
                        //重新添加
                        id = DoTag.GetTag(doc, _element, true, pt0);
                        id.ChangeTypeId(tag.Id);
                        id.LeaderEndCondition = LeaderEndCondition.Free;

                        // The elbow follows MouseHookTest.Positon, once the mouse has given one, and
                        // the head stays 1 ft to the right of it.
                        pt1 = MouseHookTest.Positon ?? pt1;
                        pt2 = pt1 + new XYZ(1, 0, 0);
                        id.LeaderElbow = pt1;
                        id.TagHeadPosition = pt2;
                        id.LeaderEnd = pt0;//指引头位置
                        // The colour is copied again because every pass makes a new tag without
                        // overrides.
                        Autodesk.Revit.DB.Color color = DoOverridGraphicSettings.GetElementColor(doc, _element.Id);
                        DoOverridGraphicSettings.SetElementColor(doc, id.Id, color);
                    }, "INVOKE");
                }

            }, "");
        }

    }
}
