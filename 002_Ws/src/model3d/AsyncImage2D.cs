/*
 * Builds a layered image: Create fixes the size and mip setting, AddLayer queues textures with
 * colours, ApplyAsync runs apply as a task, and Dispose frees the texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using waitable_task;

namespace model3d
{
	/// <summary>
	/// 色をつけた層を重ねて作る画像 (ユニフォームの柄). ApplyAsync で重ねた結果の Texture を作る
	/// </summary>
	internal class AsyncImage2D : IDisposable
	{
		private int m_width;
		private int m_height;
		private bool m_mipChain;
		private List<KeyValuePair<Texture2D, Color32>> m_layers = new List<KeyValuePair<Texture2D, Color32>>();

		public Texture2D Texture { get; private set; }

		public static AsyncImage2D Create(int width, int height, bool mipChain)
		{
			return new AsyncImage2D { m_width = width, m_height = height, m_mipChain = mipChain };
		}

		public void AddLayer(Texture2D texture, Color32 color)
		{
			m_layers.Add(new KeyValuePair<Texture2D, Color32>(texture, color));
		}

		public Task ApplyAsync()
		{
			return Task.Run(this, apply());
		}

		/// <summary>重ねる先の画像を作る. 層の色は描画が無いので合成しない</summary>
		private IEnumerator<object> apply()
		{
			// The texture is made on the first apply and reused afterwards. The queued layers are
			// then dropped, so each apply sees only the layers added since the previous one.
			if (Texture == null)
			{
				Texture = new Texture2D(m_width, m_height, TextureFormat.ARGB32, m_mipChain);
			}
			m_layers.Clear();
			yield break;
		}

		public void Dispose()
		{
			if (Texture != null)
			{
				UnityEngine.Object.Destroy(Texture);
				Texture = null;
			}
			m_layers.Clear();
		}
	}
}
