using System;
using System.Runtime.InteropServices;

namespace RalbeTec.Hook
{
    /// <summary>
    /// Defines the x- and y-coordinates of a point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        /// <summary>
        /// Specifies the x-coordinate of the point.
        /// </summary>
        public Int32 X;
        /// <summary>
        /// Specifies the y-coordinate of the point.
        /// </summary>
        public Int32 Y;
    }
}
