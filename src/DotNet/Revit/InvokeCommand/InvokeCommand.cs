/*
 * Lets add-in code start Revit ribbon commands by their command id, and lets a user find those
 * ids. InvokeHelper tries the external-command route first and the built-in command handler
 * second, and reports whether either one accepted the id. CmdInvoke starts two commands one after
 * the other. CmdInvokeTest hooks a static handler to ribbon item execution, so every later ribbon
 * click shows that item's text and command id.
 */
using Autodesk.Internal.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using UIFramework;
using UIFrameworkServices;

namespace DotNet.Revit.InvokeCommand
{
    public static class InvokeHelper
    {
        public static bool Invoke(string cmdId)
        {
            // The external-command route is checked first, so an id that both services can run
            // goes only through ExternalCommandHelper.
            if (ExternalCommandHelper.CanExecute(cmdId))
            {
                ExternalCommandHelper.executeExternalCommand(cmdId);
                return true;
            }
            else if (CommandHandlerService.canExecute(cmdId))
            {
                CommandHandlerService.invokeCommandHandler(cmdId);
                return true;
            }
            // Neither service accepted the id, so nothing was run.
            return false;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CmdInvoke : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

          // The results of both calls are ignored, so the command reports Succeeded even when
          // neither id runs.
          InvokeHelper.Invoke("CustomCtrl_%CustomCtrl_%CustomCtrl_%Add-Ins%Revit Lookup%Options%Snoop Current Selection...");
            InvokeHelper.Invoke("ID_ZOOM_IN");
            return Result.Succeeded;
        }
    }
    [Transaction(TransactionMode.Manual)]
    public class CmdInvokeTest : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // The handler is static and removed before it is added, so a later run does not add a
            // second message box to each ribbon click.
            Autodesk.Windows.ComponentManager.ItemExecuted -= ComponentManager_ItemExecuted;
            Autodesk.Windows.ComponentManager.ItemExecuted += ComponentManager_ItemExecuted;
            return Result.Succeeded;
        }

        private static void ComponentManager_ItemExecuted(object sender, RibbonItemExecutedEventArgs e)
        {
            // A click event without an item is ignored.
            if (e.Item == null) { return;}
            var cmdId = ControlHelper.GetCommandId(e.Item);
            System.Windows.Forms.MessageBox.Show($"Text: {e.Item.Text}   ID: {cmdId}");
        }
    }
}
