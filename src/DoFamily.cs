/*
 * Queries and places family types in a Revit document. Most lookups go through
 * GetFamilySymbolList, which collects the family symbols (types) of one built-in category. The
 * other methods then pick a type by name, list type or family names, or render a preview. A type
 * found by GetFamilySymbol can be passed to CreatFamilyInstance to place an instance.
 * FindSystemFamilyType runs its own class-and-category search for system family types such as
 * floor types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Drawing;
using System.Windows;
using Autodesk.Revit.DB.Lighting;

namespace RalbeTec
{
    public class DoFamily
    {
        /// <summary>
        /// 创建族实例
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familySymbol"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public static FamilyInstance CreatFamilyInstance(Document document,FamilySymbol familySymbol,XYZ location)
        {
            // Places a non-structural instance at the point; the caller must hold an open
            // transaction, and the symbol must already be active, which GetFamilySymbol ensures.
            FamilyInstance fi = document.Create.NewFamilyInstance(location,familySymbol,StructuralType.NonStructural);
           
            return fi;
        }

        /// <summary>
        /// 获得族类型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="builtInCategory"></param>
        /// <param name="familySymbolName"></param>
        /// <returns></returns>
        public static FamilySymbol GetFamilySymbol(Document document, BuiltInCategory builtInCategory, string familySymbolName)
        {
            // Stays null when no type of that name exists in the category, and null is returned.
            FamilySymbol familySymbolType = null;
            List<FamilySymbol> listSymbol = GetFamilySymbolList(document, builtInCategory);
            foreach (var item in listSymbol)
            {
                // The name comparison is exact and case-sensitive, and the first matching type in
                // collector order wins, so duplicate type names in different families resolve to
                // whichever comes first.
                if (item.Name == familySymbolName)
                {
                    familySymbolType = item;
                    break;
                }

            }
            // An inactive type cannot be placed, so it is activated here; activation edits the
            // document and therefore also needs an open transaction.
            if (familySymbolType != null && !familySymbolType.IsActive)
                familySymbolType.Activate();
            return familySymbolType;

        }

        /// <summary>
        /// 获得某类别某族名称的类型名称的列表
        /// </summary>
        /// <param name="document"></param>
        /// <param name="builtInCategory"></param>
        /// <param name="familyName"></param>
        /// <returns></returns>
        public static List<string> GetFamilySymbolNameList(Document document, BuiltInCategory builtInCategory, string familyName)
        {
            List<string> list = new List<string>();
            List<FamilySymbol> listSymbol = GetFamilySymbolList(document, builtInCategory);
            foreach (var item in listSymbol)
            {
                // Only types whose owning family has exactly this name are listed, in collector
                // order.
                if (item.FamilyName==familyName)
                list.Add(item.Name);

            }
            return list;
        }
        /// <summary>
        /// 获得某个族类型列表
        /// </summary>
        /// <param name="document"></param>
        /// <param name="builtInCategory"></param>
        /// <returns></returns>
        public static List<FamilySymbol> GetFamilySymbolList(Document document, BuiltInCategory builtInCategory)
        {
            List<FamilySymbol> list = new List<FamilySymbol>();

            FilteredElementCollector collector = new FilteredElementCollector(document);
            // The category filter also passes instances and other elements of the category; the
            // cast below keeps only the family types.
            ElementFilter filter = new ElementCategoryFilter(builtInCategory);

            collector.WherePasses(filter);

            foreach (Element item in collector.ToElements())
            {
                FamilySymbol symbol = item as FamilySymbol;//FamilySymbol族类型
                if (symbol !=null)
                list.Add(symbol);
            }
            return list;
        }

        /// <summary>
        /// Returns the family names that own at least one type in the category.
        /// </summary>
        public static List<string> GetFamilyNameList(Document document, BuiltInCategory builtInCategory)
        {
            List<string> list = new List<string>();

            List<FamilySymbol> listFamilySymbol=GetFamilySymbolList(document, builtInCategory);
            foreach (var item in listFamilySymbol)
            {
                // Contains keeps each family name once, in order of first appearance, so a family
                // with three types yields one entry.
                if (!list.Contains(item.FamilyName))
                {
                    list.Add(item.FamilyName);

                }
            }
            return list;

        }

        /// <summary>
        /// 获得族预览图像
        /// </summary>
        /// <param name="document"></param>
        /// <param name="builtInCategory"></param>
        /// <param name="familySymbolName"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap GetFamilyImage(Document document, BuiltInCategory builtInCategory, string familySymbolName)
        {
            FamilySymbol familySymbol = null;
            List<FamilySymbol> listSymbol = GetFamilySymbolList(document, builtInCategory);
            foreach (var item in listSymbol)
            {
                // There is no break here, so when several types share the name, the last one found
                // supplies the image.
                if (item.Name == familySymbolName)
                familySymbol = item;

            }
            // Throws if no symbol matched, because familySymbol is still null.
            // The preview is requested at 300 by 300 pixels.
            System.Drawing.Size size = new System.Drawing.Size(300,300);
          
           System.Drawing.Bitmap bitmap= familySymbol.GetPreviewImage(size);
           return bitmap;

        }


        /// <summary>
        /// 查找系统族中特定类型，如楼板：FloorType
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="targetType">类型名称</param>
        /// <param name="familyTypeName">系统族名</param>
        /// <param name="catagory">类型类型</param>
        /// <returns></returns>
        public static Element FindSystemFamilyType(Document doc, Type targetType, String familyTypeName, BuiltInCategory catagory)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Narrowing by class and then by category means both must match, for example class
            // FloorType together with BuiltInCategory.OST_Floors.
            collector.OfClass(targetType);
            if (collector != null)
                collector.OfCategory(catagory);

            IList<Element> elementList = collector.ToElements();
            Element elementResult = null;
            foreach (Element element in elementList)
            {
                // Returns the first element whose Name equals familyTypeName exactly, or null when
                // none does.
                if (element.Name.Equals(familyTypeName))
                {
                    elementResult = element;
                    break;
                }
            }
            return elementResult;
        }
    }
}
