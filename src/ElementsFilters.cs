/*
 * Selection filters handed to Revit's Selection.PickObject to limit what the user can pick:
 * AllowElement is asked about each element and AllowReference about each sub-element reference,
 * such as a face. Five filters refuse every reference and accept elements by type, category or an
 * id list. The default filter accepts everything, and the two face filters look up the reference
 * in the document to test its geometry.
 */
using System;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalbeTec
{
    public class IdsSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Must be assigned before the filter is used, as AllowElement reads it directly;
        /// PlaceSpray assigns its own id collection here, so ids it adds to that collection later
        /// are accepted too.
        /// </summary>
        public Collection<ElementId> Ids;
        public bool AllowElement(Element element)
        {
            return Ids.Contains(element.Id);
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
    /// <summary>
    /// 过滤 喷淋管系
    /// </summary>
    public class MepSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            return element is MEPCurve;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    public class LineSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            Type type = element.GetType();
            // Exact type comparison, unlike the is checks in the other filters, so an element
            // whose runtime type derives from one of these four classes is rejected.
            return type == typeof(Wall) || type == typeof(ModelLine) || type == typeof(DetailLine) || type == typeof(Grid);
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    public class RoomSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            return element is Room;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

    public class RoomLinesSelectionFilter : ISelectionFilter
    {
        public IList<Reference> pPreSelected;
        public bool AllowElement(Element element)
        {
            // Matches on category rather than class, comparing the category id with the integer
            // value of the built-in room separation lines category.
            return element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_RoomSeparationLines;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }


    /// <summary>
    /// 默认可选元素过滤器
    /// 可以任意选择
    /// </summary>
    public class DefaultElementsFilter : ISelectionFilter
    {
        public bool AllowElement(Element element)
        {
            return true;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            return true;
        }
    }
    /// <summary>
    /// 墙体面元素的过滤器
    /// 所选择的元素只能是墙体的面
    /// </summary>
    public class WallFaceFilter : ISelectionFilter
    {
        // the active document of Revit
        private Document m_doc = null;

        /// <summary>
        /// The document is kept because AllowReference receives only a Reference and must look up
        /// its element to reach the geometry.
        /// </summary>
        public WallFaceFilter(Document doc)
        {
            m_doc = doc;
        }

        public bool AllowElement(Element element)
        {
            return element is Wall;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            GeometryObject obj = m_doc.GetElement(refer).GetGeometryObjectFromReference(refer);
            // Together with AllowElement this makes only faces of walls pickable; other geometry
            // of a wall that is not a Face is refused.
            return obj != null && obj is Face ? true : false;
        }
    }

    public class PlanarFaceFilter : ISelectionFilter
    {
        // the active document of Revit
        private Document m_doc = null;

        public PlanarFaceFilter(Document doc)
        {
            m_doc = doc;
        }

        public bool AllowElement(Element element)
        {
            return true;
        }

        public bool AllowReference(Reference refer, XYZ point)
        {
            GeometryObject obj = m_doc.GetElement(refer).GetGeometryObjectFromReference(refer);
            // Curved faces are refused because only PlanarFace passes; AllowElement accepts any
            // element, so the face's owner is not restricted.
            return obj != null && obj is PlanarFace ? true : false;
        }
    }
}
