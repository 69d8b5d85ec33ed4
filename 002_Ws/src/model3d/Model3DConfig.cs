using System;
using UnityEngine;

namespace model3d
{
	/// <summary>
	/// 3Dモデルの設定 (アセット) の基底. Dispose で破棄できる
	/// </summary>
	internal class Model3DConfig : ScriptableObject, IDisposable
	{
		public void Dispose()
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
