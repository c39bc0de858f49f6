using UnityEngine;

/// <summary>
/// A script that is the scene's only one of its kind; Instance finds it the first time it is asked
/// for, and again after the one it had is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
