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
        /// Specifies information associated with the message. 
        /// </summary>
        public Int32 mouseData;
        /// <summary>
        /// Specifies whether the event was injected. 
        /// </summary>
        public Int32 flags;
        /// <summary>
        /// Specifies the hit-test code.
        /// </summary>
        public UInt32 wHitTestCode;
        /// <summary>
        /// Specifies extra information associated with the message. 
        /// </summary>
        public UInt32 dwExtraInfo;
    }
}
