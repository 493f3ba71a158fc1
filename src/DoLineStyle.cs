/*
 * Finds or creates named line styles and assigns them to curve elements. SetLineStyle calls
 * GetGraphicsStyle, which searches every GraphicsStyle by name. On a miss, CreateLineStyle adds a
 * subcategory of Lines with the given color and projection weight, then repeats the name search to
 * get its style. GetAllElements is the shared collector for the lookup. The creation path edits
 * the document, so callers need an open transaction.
 */
namespace RalbeTec
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using System.Linq;

    public class DoLineStyle
    {

        public static void SetLineStyle(Document document, CurveElement element, string graphicsStyleName, Color color, int lineWeight)
        {
            GraphicsStyle graphics = DoLineStyle.GetGraphicsStyle(document, graphicsStyleName, color, lineWeight);
            if (graphics != null)
            {
                // When no style could be found or made, this is skipped and the element's style
                // stays unchanged.
                element.LineStyle = graphics;
            }
           
        }

        public static GraphicsStyle GetGraphicsStyle(Document document, string graphicsStyleName, Color color, int lineWeight)
        {
            GraphicsStyle graphics = null;
            List<GraphicsStyle> list= DoLineStyle.GetAllElements<GraphicsStyle>(document);
            foreach (var item in list)
            {
                // The match runs against all graphics styles in the document, not only line
                // styles, and color and weight are ignored when a style with the name already
                // exists.
                if (item.Name == graphicsStyleName)
                {
                    graphics = item;
                    break;

                }

            }
            if (graphics == null)
            {
                graphics = CreateLineStyle(document, graphicsStyleName, color, lineWeight);
            }
            return graphics;
        }

        private static GraphicsStyle CreateLineStyle(Document document, string graphicsStyleName, Color color, int lineWeight)
        {
            GraphicsStyle graphics = null;

            Category lineCat = document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            Category newLineCat = document.Settings.Categories.NewSubcategory(lineCat, graphicsStyleName);

            newLineCat.LineColor = color;
            newLineCat.SetLineWeight(lineWeight, GraphicsStyleType.Projection);

            // The name search is repeated to obtain the graphics style of the subcategory just
            // created.
            graphics = GetGraphicsStyle(document, graphicsStyleName, color,lineWeight);

            // A document without a line pattern named "Center" keeps the default end segment
            // pattern.
            LinePatternElement linePatternElement = LinePatternElement.GetLinePatternElementByName(document, "Center");

            if (linePatternElement != null)
                SetParameter(document, "End Segment Pattern", linePatternElement.Id, graphics);

            return graphics;

        }

        public static List<T> GetAllElements<T>(Document document)
        {
            ElementClassFilter filter = new ElementClassFilter(typeof(T));
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector = collector.WherePasses(filter);

            // T must be an Element type the class filter accepts; the result holds every element
            // of that class in the document.
            return collector.Cast<T>().ToList();
        }

        private static LinePatternElement CreateLinePatternElement(Document document, string patternName)
        {
            List<LinePatternSegment> segments = new List<LinePatternSegment>();

            segments.Add(new LinePatternSegment(LinePatternSegmentType.Dot, 0));
            segments.Add(new LinePatternSegment(LinePatternSegmentType.Space, .02));
            segments.Add(new LinePatternSegment(LinePatternSegmentType.Dash, .03));
            segments.Add(new LinePatternSegment(LinePatternSegmentType.Space, .02));

            LinePattern pattern = new LinePattern(patternName);
            pattern.SetSegments(segments);

            // Opens and commits its own transaction, so it cannot run while another transaction on
            // the document is already open.
            Transaction transaction = new Transaction(document);
            transaction.Start("Create a linepattern element");
            LinePatternElement lpe = LinePatternElement.Create(document, pattern);
            transaction.Commit();

            return lpe;
        }

        private static void SetParameter(Document document, string paramName, ElementId eid, Element elem)
        {
            foreach (Parameter param in elem.Parameters)
            {
                if (param.Definition.Name == paramName)
                {
                    // Only the first parameter with a matching definition name is set; if none
                    // matches, the element is left untouched.
                    param.Set(eid);
                    break;
                }
            }
        }
    }
}
