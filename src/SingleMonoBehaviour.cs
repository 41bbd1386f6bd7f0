/*
 * Lazily resolves one component of type T for each T. It is first looked for in the scene, and if
 * none is found, it is created on a new GameObject named after the type, then cached.
 */
using UnityEngine;

public abstract class SingleMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{   
    private static T _instance;

    /// Singleton accessor
    public static T Instance
    {
        get
        {            
            // Unity's null check also treats a destroyed instance as null, which starts a fresh
            // search.
            if (_instance == null)
            {
				_instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                { 
                    _instance = new GameObject().AddComponent<T>();

					_instance.gameObject.name = _instance.GetType().Name;
				}
            }

            return _instance;
        }
    }

    /// Returns true if the object was malformed and instance is null
    public static bool IsDestroyed
    {
        get
        {
            // No search is made here, so this is true until Instance is first read.
            if (_instance == null)
            {
                return true;
            }

            return false;
        }
    }

	protected SingleMonoBehaviour () {}
}
