/*
 * Holds two helpers named GetTag. One finds a pipe tag element by name, and the other places a new
 * horizontal, category-based tag on an element in the active view.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
namespace RalbeTec
{
    public class DoTag
    {
        public static Element GetTag(Document doc, string Name)
        {
            FilteredElementCollector col = new FilteredElementCollector(doc);
            ElementFilter f = new ElementCategoryFilter(BuiltInCategory.OST_PipeTags);
            col.WherePasses(f);
            // First throws InvalidOperationException when no pipe tag has the name. When several
            // share the name, the first one collected wins.
            Element e0 = col.ToElements().First(e => e.Name == Name);
            return e0;
        }

        public static IndependentTag GetTag(Document doc,Element element,bool addLeader,XYZ point)
        {
            IndependentTag tag = doc.Create.NewTag(doc.ActiveView, element, addLeader, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, point);
            return tag;
        }

    }


}
