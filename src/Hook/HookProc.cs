/*
 * Callback signature taking a hook code and two pointer-sized parameters and returning Int32.
 */
using System;

namespace RalbeTec.Hook
{
    public delegate Int32 HookProc(Int32 nCode, IntPtr wParam, IntPtr lParam);
}
