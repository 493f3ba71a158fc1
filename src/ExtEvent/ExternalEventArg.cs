/*
 * Bundles a UIApplication and a name as EventArgs for an external event handler. Both are set once
 * in the constructor and are read-only afterwards.
 */
using System;
using Autodesk.Revit.DB;

namespace RalbeTec.ExtEvent
{
    /// <summary>
    /// For saving supplementary arguments used by the ExternalEvent handler.
    /// </summary>
    public class ExternalEventArg : EventArgs
    {
        Autodesk.Revit.UI.UIApplication m_app;

        string m_name;

        public ExternalEventArg(Autodesk.Revit.UI.UIApplication app, String name)
        {
            App = app;
            Name = name;
        }

        public Autodesk.Revit.UI.UIApplication App { get => m_app; private set => m_app = value; }

        public String Name { get => m_name; private set => m_name = value; }
    }
}
