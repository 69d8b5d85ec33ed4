/*
 * Shared helpers for 3D models: a one-shot reset event, disposal that also clears the caller's
 * reference, shader lookup that falls back to a built-in diffuse shader, and pruning of empty
 * Transform nodes.
 */
using System;
using UnityEngine;

namespace model3d
{
	/// <summary>
	/// 3Dモデルの破棄とシェーダの共通処理
	/// </summary>
	static class Util
	{
	#region Reset

		/// <summary>
		/// ログイン時などに Reset で一度だけ呼ばれ、その後は外される
		/// </summary>
		public static event Action OnReset;

		public static void Reset()
		{
			if (OnReset != null)
			{
				try
				{
					OnReset();
				}
				catch {}
				// Handlers are removed even if one throws; a throw also skips the handlers after
				// it in the list.
				OnReset = null;
			}
		}
	#endregion

	#region Dispose

		//! single IDispose (例外は握りつぶし、参照は必ず消す)
		public static void Dispose<T>(ref T obj) where T : IDisposable
		{
			waitable_task.Util.Dispose(ref obj);
		}

		//! コードで作ったメッシュの配列
		public static void Dispose(ref Mesh[] objs)
		{
			if (objs != null)
			{
				foreach (var obj in objs)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
			// Clearing the ref tells the caller the meshes are gone.
			objs = null;
		}
	#endregion

	#region シェーダ

		/// <summary>
		/// シェーダ名が有効なら指定したシェーダ、それ以外はDiffuseシェーダを返す
		/// </summary>
		public static Shader GetShader(string shaderName)
		{
			Shader shader = Shader.Find(shaderName);
			if (shader == null) { shader = Shader.Find("Legacy Shaders/Diffuse"); }
			return shader;
		}

		/// <summary>
		/// アセットバンドルのシェーダを同じ名前の組み込みシェーダに置き換える
		/// </summary>
		public static Shader GetShader(Shader shader)
		{
			return GetShader(shader.name);
		}
	#endregion

	#region ノード

		/// <summary>
		/// Transform 以外のコンポーネントも子も持たない空ノードを、下の階層から順に削除する
		/// (空ノードだけの枝はまるごと消える。root 自身は残す)
		/// </summary>
		public static void DeleteTransformNode(Transform root)
		{
			// Backwards, because DestroyImmediate removes the child at once and would shift later
			// indices.
			for (int i = root.childCount - 1; i >= 0; --i)
			{
				Transform child = root.GetChild(i);
				DeleteTransformNode(child);
				// Recursing first lets a parent become empty after its children go: for root→B→C
				// with nothing but Transforms, C goes, then B; root stays.
				if (child.childCount == 0 && child.GetComponents<Component>().Length == 1)
				{
					UnityEngine.Object.DestroyImmediate(child.gameObject);
				}
			}
		}
	#endregion
	}
}
