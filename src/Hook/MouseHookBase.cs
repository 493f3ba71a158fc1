using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RalbeTec.Hook
{
    /// <summary>
    /// A Windows mouse hook: one thread's mouse messages (WH_MOUSE), or every mouse message of the
    /// desktop (WH_MOUSE_LL).
    /// </summary>
    public abstract class MouseHookBase : IHook
    {
        private readonly HookType m_hookType;
        private readonly int m_threadId;
        private readonly IntPtr m_module;
        private IntPtr m_hookHandle = IntPtr.Zero;
        // Kept in a field while installed, so the garbage collector does not free the callback.
        private HookProc m_hookProc;

        /// <summary>
        /// Raised on a left double-click; the handler's 1 swallows the message, 0 passes it on.
        /// </summary>
        public event HookHandler<MouseEventArgs> MouseDoubleClick;

        /// <summary>
        /// Hooks one thread's mouse messages; 0 means the calling thread.
        /// </summary>
        protected MouseHookBase(int threadId)
        {
            m_hookType = HookType.WH_MOUSE;
            m_threadId = threadId == 0 ? GetCurrentThreadId() : threadId;
        }

        /// <summary>
        /// The global low-level hook, installed from the given module.
        /// </summary>
        protected MouseHookBase(IntPtr processId)
        {
            m_hookType = HookType.WH_MOUSE_LL;
            m_module = processId;
        }

        public void Install()
        {
            if (m_hookHandle != IntPtr.Zero) return;
            m_hookProc = HookProcedure;
            m_hookHandle = SetWindowsHookEx(m_hookType, m_hookProc, m_module, m_threadId);
        }

        public void Uninstall()
        {
            if (m_hookHandle == IntPtr.Zero) return;
            UnhookWindowsHookEx(m_hookHandle);
            m_hookHandle = IntPtr.Zero;
            m_hookProc = null;
        }

        private Int32 HookProcedure(Int32 nCode, IntPtr wParam, IntPtr lParam)
        {
            var handler = MouseDoubleClick;
            if (nCode >= 0 && handler != null && (MouseMessage)wParam.ToInt32() == MouseMessage.WM_LBUTTONDBLCLK)
            {
                // Both hook kinds pass the cursor's screen position first in the structure.
                var data = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCT));
                if (handler(this, new MouseEventArgs(MouseButtons.Left, 2, data.pt.X, data.pt.Y, 0)) == 1)
                    return 1;
            }
            return CallNextHookEx(m_hookHandle, nCode, wParam, lParam);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern Int32 CallNextHookEx(IntPtr hhk, Int32 nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
    }
}
