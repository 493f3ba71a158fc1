namespace RalbeTec.Hook
{
    /// <summary>
    /// 定义可能的挂钩类型
    /// </summary>
    public enum HookType : int
    {
        /// <summary>
        /// The WH_MSGFILTER hook enables an application to monitor messages about to be processed by 
        /// a message box, menu, scroll bar, dialog box, or message box belonging to another application.
        /// </summary>
        WH_MSGFILTER = -1,
        /// <summary>
        /// The WH_JOURNALRECORD hook monitors the hardware message queue and enables an application to 
        /// record messages. Because the WH_JOURNALRECORD hook is a global hardware message hook, do not 
        /// use this hook.
        /// </summary>
        WH_JOURNALRECORD = 0,
        /// <summary>
        /// The WH_JOURNALPLAYBACK hook enables an application to insert messages into the system message 
        /// queue. This hook is useful for running automated tests. The hook provides timer support; in particular, 
        /// the input messages are timestamp values. Because WH_JOURNALPLAYBACK is a global hook, it cannot be 
        /// used as a thread-specific hook.
        /// </summary>
        WH_JOURNALPLAYBACK = 1,
        /// <summary>
        /// The WH_KEYBOARD hook enables an application to monitor message about to be returned by
        /// a call to the GetMessage or PeekMessage function that are posted to a message queue.
        /// You would install a hook procedure of this type to monitor the message stream for mouse 
        /// messages targeted to a window in another thread.
        /// </summary>
        WH_KEYBOARD = 2,
        /// <summary>
        /// The WH_GETMESSAGE hook enables an application to monitor message about to be returned by
        /// a call to the GetMessage or PeekMessage function that are posted to a message queue.
        /// You would install a hook procedure of this type to monitor the message stream for mouse 
        /// or keyboard messages dispatched as a result of a call to the TransalteMessage function.
        /// For more complex processing, use WH_CALLWNDPROC, which sends messages to a hook procedure
        /// before they are sent to the window procedure.
        /// </summary>
        WH_GETMESSAGE = 3,
        /// <summary>
        /// The WH_CALLWNDPROC hook enables an application to monitor messages sent to a window procedure.
        /// The system calls WH_CALLWNDPROC hook procedures before sending the message to the 
        /// destination window procedure.
        /// </summary>
        WH_CALLWNDPROC = 4,
        /// <summary>
        /// The WH_CBT hook enables an application to override messages. The exact behavior of the hook 
        /// procedure depends on the hook ode that is passed at the time the hook procedure is installed.
        /// </summary>
        WH_CBT = 5,
        /// <summary>
        /// The WH_SYSMSGFILTER hook enables an application to monitor message about to be processed by 
        /// a message box, menu, scroll bar, dialog box, or message box belonging to another application.
        /// The processing of the system-modal windows is also monitored.
        /// </summary>
        WH_SYSMSGFILTER = 6,
        /// <summary>
        /// The WH_MOUSE hook enables an application to monitor mouse messages.
        /// </summary>
        WH_MOUSE = 7,
        /// <summary>
        /// Reserved. Do not use, unimplemented.
        /// </summary>
        WH_HARDWARE = 8,
        /// <summary>
        /// The WH_DEBUG hook enables an application to debug other hook procedures.
        /// </summary>
        WH_DEBUG = 9,
        /// <summary>
        /// The WH_SHELL hook enables an application to receive notifications useful to shell
        /// applications.
        /// </summary>
        WH_SHELL = 10,
        /// <summary>
        /// The WH_FOREGROUNDIDLE hook enables to perform low priority tasks during idle time.
        /// </summary>
        WH_FOREGROUNDIDLE = 11,
        /// <summary>
        /// The WH_CALLWNDPROCRET hook enables an application to monitor messages sent to a window
        /// procedure. The system calls WH_CALLWNDPROCRET hook procedures after the window procedure
        /// processes the message.
        /// </summary>
        WH_CALLWNDPROCRET = 12,
        /// <summary>
        /// The WH_KEYBOARD_LL hook enables an application to monitor low-level keyboard input events. This is not supported in Windows 9x/Me.
        /// </summary>
        WH_KEYBOARD_LL = 13,
        /// <summary>
        /// The WH_MOUSE_LL hook enables an application to monitor low-level mouse input events.
        /// </summary>
        WH_MOUSE_LL = 14,
    }
}
