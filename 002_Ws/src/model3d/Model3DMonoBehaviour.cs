using UnityEngine;

namespace model3d
{
	/// <summary>3Dモデルの部品 (スタジアム、ゴールネット...) のコンポーネントの基底</summary>
	internal class Model3DMonoBehaviour : MonoBehaviour
	{
	}

	internal static class MonoBehaviourEx
	{
		/// <summary>
		/// コンポーネントの下の描画の資源 (メッシュ、マテリアル) を破棄する. 描画が無いので持っている資源は無い
		/// </summary>
		public static void DestroyRendererResources(MonoBehaviour owner)
		{
		}
	}
}
