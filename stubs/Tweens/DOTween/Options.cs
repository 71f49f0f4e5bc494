// Stand-in for the tween library's plug-in options (DG.Tweening.Plugins.Options): the structs that
// name a tweener's kind in TweenerCore<T1, T2, TPlugOptions>. They carry no settings here.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct ColorOptions
    {
    }
}
