/*
 * Gives a component type a static instance that is found in the scene on first use.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	protected static T _instance;
	public static T instance {
		get {
			// A destroyed object also compares equal to null here, so the scene is searched again.
			if (_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}
}
