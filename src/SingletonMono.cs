/*
 * Gives each MonoBehaviour subclass one shared instance that survives scene loads. Unity's
 * lifecycle messages are forwarded to virtual hooks that subclasses override.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // On first access, a GameObject named after T is created and kept across scenes, and
            // the component is added to it. Awake doesn't set this field, so a copy placed in a
            // scene is separate from Instance.
            if (instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                instance = obj.GetComponent<T>();
                if (instance == null)
                {
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }
    void Awake()
    {
        OnAwake();
    }
    void Start()
    {
        OnStart();
    }
    void Update()
    {
        OnUpdate();
    }
    void OnDestroy()
    {
        BeforeOnDestroy();
    }

    protected virtual void OnAwake()
    {

    }

    protected virtual void OnStart()
    {

    }

    protected virtual void OnUpdate()
    {

    }

    protected virtual void BeforeOnDestroy() { }
}
