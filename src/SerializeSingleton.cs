/// <summary>
/// 可序列化数据的单例基类：第一次访问 Instance 时创建唯一实例。
/// </summary>
public class SerializeSingleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // The instance is created on first read with T's parameterless constructor and kept
            // for every later read.
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
