/*
 * Serializable wrapper for a cut-scene ID string; ToString returns that string.
 */
using System;
namespace match.cutscene {
	[Serializable]
	internal struct CutSceneID {
		public string ID;

		public override string ToString() {
			return ID;
		}
	}
}
