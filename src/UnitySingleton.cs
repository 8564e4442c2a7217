using UnityEngine;

/// <summary>
/// The scene's one T, found again after it is destroyed, and made on a new GameObject where the
/// scene has none.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	static T found;

	public static T instance
	{
		get
		{
			if (found == null)
				found = (T)FindObjectOfType(typeof(T)) ?? new GameObject(typeof(T).Name).AddComponent<T>();
			return found;
		}
	}
}
