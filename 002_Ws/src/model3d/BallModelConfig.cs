/*
 * Asset holding the ball number that BallModel puts into the bundle path.
 */
using UnityEngine;

namespace model3d
{
	[CreateAssetMenu(fileName = "new - BallModelConfig", menuName = "Wscs/Model3D/ボールの設定")]
	internal sealed class BallModelConfig : Model3DConfig
	{
		public int BallID = 1;      // ボールのID
	}
}
