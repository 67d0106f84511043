/// <summary>
/// 普通单例基类：第一次访问 Instance 时创建唯一实例。
/// GameManager 在启动时调用各管理器的 InitLocalData 和 InitEventListener。
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    /// <summary>
    /// Each closed type such as Singleton&lt;StageStateManager&gt; has its own static field, so
    /// every manager gets its own separate instance.
    /// </summary>
    private static T instance;

    public static T Instance
    {
        get
        {
            // Created on the first read of Instance; the new() constraint allows constructing T
            // here, so each manager needs a public parameterless constructor.
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    /// <summary>读取配置表后的初始化。</summary>
    public virtual void InitLocalData()
    {
    }

    /// <summary>注册事件监听。</summary>
    public virtual void InitEventListener()
    {
    }

    /// <summary>新建角色时的数据初始化。</summary>
    public virtual void InitNewHeroData()
    {
    }

    /// <summary>类内数据的初始化。</summary>
    public virtual void InitClassData()
    {
    }
}
