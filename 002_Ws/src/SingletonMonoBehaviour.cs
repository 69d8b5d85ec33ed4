/*
 * Gives a component type T one shared instance: Instance finds it in the scene on first use and
 * caches it, and SetupUniqueComponent removes later copies.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{

	// ============================================================
	#region instance

	private static T s_Self;

	public static T Instance {
		get 
		{
			if (SingletonMonoBehaviour<T>.s_Self == null) {
				SingletonMonoBehaviour<T>.s_Self = (T)FindObjectOfType (typeof(T));
			}
			return SingletonMonoBehaviour<T>.s_Self;
		}

	}

	#endregion


	// ============================================================
	#region Util
	
	public bool SetupUniqueComponent() {

		// Duplicates lose only this component, while the found instance persists across scene
		// loads.
		if (this != SingletonMonoBehaviour<T>.Instance) {
			Destroy (this);
			return false;
		}

		DontDestroyOnLoad (gameObject);
		return true;
	}
	
	#endregion
}
