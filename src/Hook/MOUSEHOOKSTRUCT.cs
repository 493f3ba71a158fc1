using System;
using System.Runtime.InteropServices;

namespace RalbeTec.Hook
{
    /// <summary>
    /// Contains information about a mouse event passed to a WH_MOUSE hook procedure, MouseProc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct MOUSEHOOKSTRUCT
    {
        /// <summary>
        /// Specifies a POINT structure that contains the x- and y-coordinates of the cursor, in screen coordinates.
        /// </summary>
        public POINT pt;
        /// <summary>
        /// A handle to the window that will receive the mouse message.
        /// </summary>
        public IntPtr hwnd;
        /// <summary>
        /// Specifies the hit-test code.
        /// </summary>
        public UInt32 wHitTestCode;
        /// <summary>
        /// Specifies extra information associated with the message. 
        /// </summary>
        public UIntPtr dwExtraInfo;
    }
}
