using System;

namespace RalbeTec.Hook
{
    /// <summary>
    /// 挂钩程序的事件处理程序。
    /// </summary>
    /// <typeparam name="TEvent">挂接事件的类型。</typeparam>
    /// <param name="sender">事件的来源。</param>
    /// <param name="e">包含事件数据的EventArgs。</param>
    /// <returns>if you decided to cancel the hook then use 1 in your implementation, otherwise 0.</returns>
    public delegate Int32 HookHandler<TEvent>(Object sender, TEvent e) where TEvent : EventArgs;
}
