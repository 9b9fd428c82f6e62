/*
 * Gives each component type T one shared instance. Instance returns the cached one, otherwise
 * finds one in the scene, otherwise creates a GameObject and adds T to it, and by default moves it
 * to the root and keeps it across scene loads. OnEnable adopts the first enabled copy and destroys
 * any later component, and OnDisable and OnDestroy clear the cache.
 */
using UnityEngine;

public class GameObjectSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;
	public static T Instance => GetInstance();
	protected virtual bool dontDestroyOnLoad => true;

	private static T GetInstance()
	{
		// Equals(null) catches Unity objects that were destroyed while the C# reference is still
		// set.
		if (instance != null && !instance.Equals(null))
		{
			return instance;
		}

		instance = FindObjectOfType<T>();

		if (instance == null || instance.Equals(null))
		{
			var gameObject = new GameObject($"[{typeof(T).Name}] (Singleton)");
			instance = gameObject.AddComponent<T>();
		}

		setupInstanceAsSingleton();
		return instance;
	}

	private static void setupInstanceAsSingleton()
	{
		if ((instance as GameObjectSingleton<T>).dontDestroyOnLoad)
		{
			instance.transform.SetParent(null);
			if(Application.isPlaying) DontDestroyOnLoad(instance.gameObject);
		}
	}

	protected virtual void OnEnable()
	{
		if (instance == null)
		{
			instance = GetComponent<T>();
			setupInstanceAsSingleton();
		}
		else if (this != instance)
		{
			Destroy(this);
		}
	}

	protected virtual void OnDisable()
	{
		if (instance == this)
		{
			instance = default;
		}
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = default;
		}
	}
}
