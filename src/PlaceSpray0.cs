/*
 * Opens the spray dialog with an external event: a request handler and the ExternalEvent wrapping
 * it are given to both the SprayCtrl content and the dialog, so requests made from the dialog
 * reach the handler when Revit raises the event. Execute wraps the dialog in one transaction,
 * which is committed after ShowDialog returns, because ShowDialog blocks until the dialog closes.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using System.Windows;

namespace RalbeTec
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class PlaceSpray0 : IExternalCommand
    {
        UIApplication uiApp;
        Autodesk.Revit.ApplicationServices.Application App;
        UIDocument uidoc;
        Document doc;
        
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            uiApp = commandData.Application;
            App = uiApp.Application;
            uidoc = uiApp.ActiveUIDocument;
            doc = uidoc.Document;
            Transaction transaction = new Transaction(doc, "PlaceSpray");
            transaction.Start();
            try
            {
                ShowWPF();
                transaction.Commit();  
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                transaction.RollBack();
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        private void ShowWPF()
        {
            // The handler is created first because ExternalEvent.Create wraps it.
            Spray.RequestHandler handler = new Spray.RequestHandler();
            ExternalEvent exEvent = ExternalEvent.Create(handler);
            SprayCtrl sprayCtrl = new SprayCtrl(uidoc) { RequestHandler = handler, ExternalEvent = exEvent };
            WPFDialog dialog = new WPFDialog(exEvent, handler, sprayCtrl);
            dialog.Title.Content = SprayCtrl.Tiltle;
            dialog.ShowDialog();
        }
    }
}
