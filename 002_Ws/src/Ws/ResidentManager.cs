/*
 * Sets up one unique resident singleton component that has no further behaviour.
 */
using UnityEngine;

namespace Ws {
    /// <summary>
    /// システム稼働中は存在するもの
    /// </summary>
    public class ResidentManager : SingletonMonoBehaviour<ResidentManager> {
		void Awake() {
			if (!SetupUniqueComponent ())
				return;
		}
	}
}
