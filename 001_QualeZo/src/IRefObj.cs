namespace QualeZo
{
    /// <summary>
    /// 引用计数对象
    /// </summary>
    public interface IRefObj
    {
        /// <summary>
        /// 添加计数
        /// </summary>
        void AddRef();

        /// <summary>
        /// 释放计数
        /// </summary>
        void Release();
    }
}
