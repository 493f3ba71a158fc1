using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace RalbeTec.ExtEvent
{
    /// <summary>
    /// Runs actions where the Revit API may be called, from a modeless window. Create it inside a
    /// command's Execute; each Invoke queues its action and raises the external event, and Revit then
    /// runs every queued action, in the order queued.
    /// </summary>
    public class ExternalEventHelper
    {
        private readonly Queue<KeyValuePair<string, Action<UIApplication>>> m_actions = new Queue<KeyValuePair<string, Action<UIApplication>>>();
        private readonly ExternalEvent m_ExternalEvent;

        public ExternalEventHelper(UIApplication app)
        {
            m_ExternalEvent = ExternalEvent.Create(new Handler(this));
        }

        public void Invoke(Action<UIApplication> action, string name = "")
        {
            m_actions.Enqueue(new KeyValuePair<string, Action<UIApplication>>(name, action));
            m_ExternalEvent.Raise();
        }

        private class Handler : IExternalEventHandler
        {
            private readonly ExternalEventHelper m_helper;
            private ExternalEventArg m_arg;

            public Handler(ExternalEventHelper helper)
            {
                m_helper = helper;
            }

            public void Execute(UIApplication app)
            {
                while (m_helper.m_actions.Count > 0)
                {
                    var item = m_helper.m_actions.Dequeue();
                    m_arg = new ExternalEventArg(app, item.Key);
                    item.Value(m_arg.App);
                }
            }

            public string GetName()
            {
                return m_arg == null ? "RalbeTec ExternalEventHelper" : m_arg.Name;
            }
        }
    }
}
