/// <summary>
/// 单例：第一次取 Instance 时创建
/// </summary>
public class Singleton<T> where T : new()
{
    static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new T();
            }
            return mInstance;
        }
    }
}

namespace QualeZo
{
    /// <summary>
    /// The same single instance as the global Singleton, reached under the framework's namespace.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        public static T Instance
        {
            get { return global::Singleton<T>.Instance; }
        }
    }
}
