using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind scripts. Instance is the live T in the scene, looked up again
/// once that one is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T) FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
