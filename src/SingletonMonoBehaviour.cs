/*
 * Gives each subclass T one shared instance, found in the scene on first access. Awake destroys
 * any other component of the same type, so Instance keeps the first one found.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {

	static T instance;
	public static T Instance {
		get {
					
			if(instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
				if(instance == null) {
					Debug.LogError(typeof(T) + "is nothing");
				}
			}
			return instance;
		}
	}

	protected virtual void Awake () {
		CheckInstance();
	}

	protected bool CheckInstance() {
		if(this == Instance) {
			return true;
		} else {
			// Only the component is destroyed; its GameObject stays.
			Destroy (this);
			return false;
		}
	}
}
