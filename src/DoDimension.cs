/*
 * Declares an empty class that has only a parameterless constructor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
namespace RalbeTec
{
    public class DoDimension
    {
        public DoDimension()
        {

        }
    }
}
