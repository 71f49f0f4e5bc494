namespace QualeZo
{
    /// <summary>
    /// Assets are collected through AddIAsset, and Release is the only teardown this contract has.
    /// </summary>
    public interface IUIAssetBase
    {
        /// <summary>
        /// 添加IAsset
        /// </summary>
        /// <param name="iAsset"></param>
        void AddIAsset(IAsset iAsset); 

        void Release();
    }
}
