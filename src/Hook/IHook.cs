namespace RalbeTec.Hook
{
    /// <summary>
    /// 指定非託管鉤子的基本行為
    /// </summary>
    public interface IHook
    {
        /// <summary>
        /// 安装钩子
        /// </summary>
        void Install();

        /// <summary>
        /// 卸载钩子
        /// </summary>
        void Uninstall();
    }
}
