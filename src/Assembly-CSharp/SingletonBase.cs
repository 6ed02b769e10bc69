/*
 * The base for singleton components. Instance finds an object on first use, and Awake destroys any
 * later duplicate, keeps the first across scene loads and calls OnAwake only on that one.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	protected void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad(gameObject);
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
