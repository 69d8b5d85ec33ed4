/*
 * Asset listing a cut scene's takes in order; TotalLength sums each take's EndTime, so takes
 * ending at 2 and 3 report 5.
 */
using UnityEngine;
namespace match.cutscene {
	[CreateAssetMenu(fileName = "new - CutScene", menuName = "Wscs/Match/カットシーン/シーン")]
	internal class CutScene : DisposableScriptableObject {
		public CutSceneTake[] Takes;
		public float TotalLength {
			get {
				float totalLength = 0.0f;
				foreach (CutSceneTake take in Takes) {
					totalLength += take.EndTime;
				}
				return totalLength;
			}
		}
	}
}
