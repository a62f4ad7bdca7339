/*
 * Gives any MonoBehaviour type T a lazily created global instance. The first read of Instance,
 * while the cached field is null, builds a new named GameObject holding T and keeps it across
 * scene loads with DontDestroyOnLoad.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Only this field is consulted; the scene isn't searched for an existing T.
    /// </summary>
    protected static T _instance;

    public static T Instance
    {
        get
		{
			// Instance required for the first time, we create it
			if (_instance == null)
			{
				GameObject singletonObject = new GameObject();
				singletonObject.AddComponent<T>();
				singletonObject.name = "(singleton) " + typeof(T).ToString();
				
				DontDestroyOnLoad(singletonObject);

				_instance = singletonObject.GetComponent<T>();
				Debug.Log("[Singleton] An instance of " + typeof(T) + 
				          " is needed in the scene, so '" + singletonObject +
				          "' was created.");
			}
			
			return _instance;
		}
    }
}
