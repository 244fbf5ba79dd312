using UnityEngine;

/// <summary>
/// Instance gives the live T, found in the scene or made on a new GameObject. Awake calls Create, so an
/// object placed in a scene starts itself; overrides begin with "if (created) return; base.Create();".
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T instance;

    protected bool created;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public virtual void Create()
    {
        created = true;
        if (instance == null)
        {
            instance = (T)this;
        }
    }

    void Awake()
    {
        Create();
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
