/*
 * Runs a delegate inside a named transaction. The delegate receives the transaction and may end it
 * itself, and disposal closes it in every case.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Attributes;

namespace RalbeTec.ExtEvent
{
    public static class DocumentExtension
    {
        public static void Invoke(this Document doc, Action<Transaction> action, string name = "INVOKE")
        {
            using (Transaction ts = new Transaction(doc, name))
            {
                ts.Start();
                action.Invoke(ts);
                // A second Commit after the action has already committed or rolled back would
                // throw.
                if (ts.GetStatus() == TransactionStatus.Started)
                    ts.Commit();
            }
        }
        
    }
}
