namespace QualeZo
{
    /// <summary>
    /// 资源加载方式
    /// </summary>
    public enum ELoadPriority
    {
        /// <summary>
        /// Normal is 0, so an unset ELoadPriority is Normal.
        /// </summary>
        ELoadPriority_Normal,

        /// <summary>
        /// 立刻加载
        /// </summary>
        ELoadPriority_Immdiate,

        /// <summary>
        /// 高优先级
        /// </summary>
        ELP_HIGH,

        HIGHT,

        /// <summary>
        /// 立刻加载，最高优先级
        /// </summary>
        ImmediateHighest,
    }
}
