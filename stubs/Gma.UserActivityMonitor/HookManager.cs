// Stand-in for the Gma.UserActivityMonitor global mouse hook library: the mouse is a device this machine
// lacks, so the Revit stand-in host feeds it the model file's scripted mouse input through the Simulate methods.
using System.Windows.Forms;

namespace Gma.UserActivityMonitor
{
    public static class HookManager
    {
        /// <summary>Raised for every mouse move anywhere on the screen, in screen coordinates.</summary>
        public static event MouseEventHandler MouseMove;

        /// <summary>Raised for every mouse click anywhere on the screen, in screen coordinates.</summary>
        public static event MouseEventHandler MouseClick;

        public static void SimulateMouseMove(int x, int y) => MouseMove?.Invoke(null, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));

        public static void SimulateMouseClick(int x, int y) => MouseClick?.Invoke(null, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }
}
