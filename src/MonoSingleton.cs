/*
 * Instance reuses a component already in the scene before it creates a new one.
 */
using UnityEngine;

/// <summary>
/// 挂在 GameObject 上的单例基类：第一次访问 Instance 时创建自己的 GameObject 和组件，
/// OnInit 只在创建时调用一次。
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    // AddComponent runs Awake at once, which stores the new component in instance
                    // before the getter returns it.
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // A second copy returns early, so it neither replaces instance nor runs OnInit; its
        // GameObject stays in the scene.
        if (instance != null && instance != this)
        {
            return;
        }
        instance = (T)this;
        DontDestroyOnLoad(gameObject);
        OnInit();
    }

    /// <summary>创建时调用一次。</summary>
    protected virtual void OnInit()
    {
    }
}
