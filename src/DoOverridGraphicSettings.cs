/*
 * Changes how one element is drawn in the document's active view only, through per-element graphic
 * overrides. Each setter reads the element's current overrides, changes one property and writes
 * them back, so overrides set earlier survive. Callers must hold an open transaction for the
 * setters, as ElementView does through doc.Invoke. The getter only reads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
namespace RalbeTec
{
    public class DoOverridGraphicSettings
    {
        public static void SetElementLineWeight(Document doc,ElementId Id)
        {
            View view = doc.ActiveView;
            OverrideGraphicSettings settings = view.GetElementOverrides(Id);
            // Revit line weights are pen numbers from 1 to 16, so 10 selects a pen rather than a
            // width in length units.
            settings.SetProjectionLineWeight(10);
            view.SetElementOverrides(Id, settings);
        }

        /// <summary>
        /// 设置指定元素的线颜色
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Id"></param>
        /// <param name="color"></param>
        public static void SetElementColor(Document doc, ElementId Id,Color color)
        {
            View view = doc.ActiveView;
            OverrideGraphicSettings settings = view.GetElementOverrides(Id);
            settings.SetProjectionLineColor(color);
            view.SetElementOverrides(Id, settings);
        }

        /// <summary>
        /// 获取指定元素的线颜色
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static Color GetElementColor(Document doc, ElementId Id)
        {
            View view = doc.ActiveView;

            OverrideGraphicSettings settings = view.GetElementOverrides(Id);
            // Returns the colour set as an override in the active view, not the colour the element
            // gets from its category or material.
            return settings.ProjectionLineColor;
        }

        /// <summary>
        /// 设置指定元素的线样式
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Id"></param>
        /// <param name="linePatternName"></param>
        public static void SetElementLinePattern(Document doc, ElementId Id,string linePatternName)
        {
            View view = doc.ActiveView;
            // The pattern is found by its exact name in doc, and its Id becomes the projection
            // line pattern override.
            LinePatternElement linePattern = LinePatternElement.GetLinePatternElementByName(doc, linePatternName);
            OverrideGraphicSettings settings = view.GetElementOverrides(Id);
            //将指定线的线样式修改为 线样式元素
            settings.SetProjectionLinePatternId(linePattern.Id);
            view.SetElementOverrides(Id, settings);
        }
    }
}
