using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one: Instance is set in Awake, and a second copy
/// removes itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	/// <summary>
	/// The live instance; null before its Awake (and, as a Unity object, after it is destroyed).
	/// </summary>
	public static T Instance { get; private set; }

	protected virtual void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Debug.LogWarning("A second " + typeof(T).Name + " is removed.");
			Destroy(this);
			return;
		}
		Instance = (T)this;
	}
}
