/*
 * A mouse hook that only passes an optional thread id, zero by default, to MouseHookBase.
 */
namespace RalbeTec.Hook
{
    public class MouseHook : MouseHookBase
    {
        public MouseHook(int threadId = 0) : base(threadId) { }
    }
}
