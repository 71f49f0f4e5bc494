/*
 * Panel categories numbered 0 to 8, with None as the zero default.
 */
namespace QualeZo
{
    /// <summary>
    /// 界面类型
    /// </summary>
    public enum PanelType
    {
        None = 0,
        Normal = 1,
        TopBar = 2,
        Pop = 3,
        Social = 4,
        Tip = 5,//飘红
        Guide = 6,
        Net = 7,
        Tap = 8,
    }
}
