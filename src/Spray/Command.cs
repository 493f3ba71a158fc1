/*
 * Revit command that opens the sprinkler-layout panel SprayUc for the current application through
 * Application.thisApp.ShowWPF. An exception while building or showing the panel makes the command
 * return Failed instead of reaching Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RalbeTec.Spray
{
    /// <summary>
    /// 自动洒水喷头布置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Command : IExternalCommand
    {
       
        
        public virtual Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                UIApplication uiapp = commandData.Application;
                  Application.thisApp.ShowWPF(uiapp, new SprayUc(uiapp), SprayUc.Tiltle);
                return Result.Succeeded;
            }
            catch
            {
                return Result.Failed;
            }
        }
    }
}
