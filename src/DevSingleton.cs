/*
 * Generic singleton base whose Instance caches one T and searches the scene for it whenever the
 * cache is null or holds a destroyed object.
 */
using UnityEngine;

public class DevSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType(typeof(T)) as T;
            }

            return instance;
        }
    }

    public virtual void Awake()
    {
        // A second instance only logs a warning, and the first one stays cached.
        if (instance != null && instance.GetInstanceID() != this.GetInstanceID())
        {
            Debug.LogWarning("Mutiple instances of singleton " + this.name, this);
        }
        else
        {
            instance = this as T;
        }
    }
}
