using System;

namespace RalbeTec.Hook
{
    /// <summary>
    /// Represents the messages that the <see cref="System.Windows.Forms.MouseEventArgs"/> 
    /// can be constructed from.
    /// </summary>
    [Flags]
    public enum MouseMessage : int
    {
        /// <summary>
        /// Posted when the user presses the left mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_LBUTTONDOWN = 513,

        /// <summary>
        /// Posted when the user double-clicks the left mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_LBUTTONDBLCLK = 515,

        /// <summary>
        /// Posted when the user releases the left mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_LBUTTONUP = 514,

        /// <summary>
        /// Posted when the user presses the right mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_RBUTTONDOWN = 516,

        /// <summary>
        /// Posted when the user double-clicks the right mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_RBUTTONDBLCLK = 518,

        /// <summary>
        /// Posted when the user releases the right mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_RBUTTONUP = 517,

        /// <summary>
        /// Posted when the user double clicks the middle mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_MBUTTONDBLCLK = 521,

        /// <summary>
        /// Posted when the user presses the middle mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_MBUTTONDOWN = 519,

        /// <summary>
        /// Posted when the user releases the middle mouse button while the cursor is in the client area of a window
        /// </summary>
        WM_MBUTTONUP = 520,

        /// <summary>
        /// Posted when an extra button on the mouse is double-clicked while the cursor is in the client area of a window
        /// </summary>
        WM_XBUTTONDBLCLK = 525,

        /// <summary>
        /// Posted when an extra button on the mouse is pressed while the cursor is in the client area of a window
        /// </summary>
        WM_XBUTTONDOWN = 523,

        /// <summary>
        /// Posted when an extra button on the mouse is released while the cursor is in the client area of a window
        /// </summary>
        WM_XBUTTONUP = 524,

        /// <summary>
        /// Posted to a window when the cursor moves. 
        /// </summary>
        WM_MOUSEMOVE = 512,

        /// <summary>
        /// Posted when the mouse wheel moves.
        /// </summary>
        WM_MOUSEWHEEL = 522,

        /// <summary>
        /// Posted when the mouse wheel axis is changed.
        /// </summary>
        WM_MOUSEHWHEEL = 526,

        /// <summary>
        /// Posted to the window with the mouse capture when the mouse capture is lost. 
        /// </summary>
        WM_CAPTURECHANGED = 533,

        /// <summary>
        /// Posted when the cursor is in an inactive window and the user presses a mouse button.
        /// </summary>
        WM_MOUSEACTIVATE = 33,

        /// <summary>
        /// Posted to a window when the cursor hovers over the client area of the window for the period 
        /// of time specified in a prior call to TrackMouseEvent. 
        /// </summary>
        WM_MOUSEHOVER = 673
    }
}
