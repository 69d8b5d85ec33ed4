/*
 * Draws the offside line and the offside area as two flat quads at LineHeight each frame for the
 * match camera. It also attaches a marker to the offside player's object. Both meshes are built
 * once in Start from LineX, LineWidth and Side. The area reaches from the edge of the line toward
 * the end that Side attacks.
 */
using UnityEngine;
using stats = match.stats;
using defines = match.defines;

namespace match.panel
{
	/// <summary>
	/// オフサイドラインコンポーネント
	/// </summary>
	internal class OffsideLinePanelComponent : MonoBehaviour
	{
		/// <summary>ライン線の材質</summary>
		public Material LineMaterial;

		/// <summary>オフサイド判定エリアの材質</summary>
		public Material AreaMaterial;

		/// <summary>オフサイド供給者につくマーカー</summary>
		public GameObject MarkerPrefab;

		/// <summary>ライン線の太さ</summary>
		public float LineWidth;

		/// <summary>ライン線の高さ</summary>
		public float LineHeight;

		/// <summary>ライン線のX座標</summary>
		public float LineX;

		/// <summary>オフサイド供給者のサイド</summary>
		public defines.Side Side;

		private void OnDestroy()
		{
			Util.Dispose(ref m_line);
			Util.Dispose(ref m_area);
			Util.Dispose(ref m_marker);
		}
		private void Start()
		{
			createMeshes();

			var stats = MatchCommon.Common.Stats;
			// The marker is created only when the player's named object is found; it is parented
			// so it moves with the player.
			var playerNode = stats.FindNamedObject(Util.PlayerName(stats.OffsidePlayer));
			if (playerNode != null)
			{
				var marker = GameObject.Instantiate(this.MarkerPrefab);
				m_marker = marker;
				marker.transform.SetParent(playerNode, false);
			}
		}

		private void LateUpdate()
		{
			// Graphics.DrawMesh draws for a single frame only, so both meshes are submitted again
			// each LateUpdate, on this object's layer, to the match camera only, with no shadows
			// cast or received.
			Graphics.DrawMesh(
				m_line,
				Matrix4x4.identity,
				LineMaterial,
				this.gameObject.layer,
				MatchCommon.Common.Camera,
				0,
				null, false, false);

			Graphics.DrawMesh(
				m_area,
				Matrix4x4.identity,
				AreaMaterial,
				this.gameObject.layer,
				MatchCommon.Common.Camera,
				0,
				null, false, false);
		}

		/// <summary>
		/// メッシュを作成する
		/// </summary>
		private void createMeshes()
		{
			float linex = LineX;

			// ライン線
			var line = new Mesh();
			// The quad is LineWidth wide and centred on LineX, spanning z from -34.05 to +34.05;
			// for example, LineX 10 and width 0.2 give x from 9.9 to 10.1.
			line.vertices = new Vector3[] {
				new Vector3(linex - LineWidth / 2, LineHeight, -34.05f),
				new Vector3(linex + LineWidth / 2, LineHeight, -34.05f),
				new Vector3(linex + LineWidth / 2, LineHeight, +34.05f),
				new Vector3(linex - LineWidth / 2, LineHeight, +34.05f),
			};
			line.triangles = g_triangles;
			m_line = line;

			// エリア判定
			var area = new Mesh();
			// A positive x attack direction puts the area between the line's right edge and x
			// +52.63; otherwise it runs from x -52.63 to the line's left edge.
			if (Side.OffenseDir().x > 0)
			{
				area.vertices = new Vector3[] {
					new Vector3(linex + LineWidth / 2, LineHeight, -34.05f),
					new Vector3(+52.63f, LineHeight, -34.05f),
					new Vector3(+52.63f, LineHeight, +34.05f),
					new Vector3(linex + LineWidth / 2, LineHeight, +34.05f),
				};
			}
			else
			{
				area.vertices = new Vector3[] {
					new Vector3(-52.63f, LineHeight, -34.05f),
					new Vector3(linex - LineWidth / 2, LineHeight, -34.05f),
					new Vector3(linex - LineWidth / 2, LineHeight, +34.05f),
					new Vector3(-52.63f, LineHeight, +34.05f),
				};
			}
			area.triangles = g_triangles;
			m_area = area;
		}

		/// <summary>
		/// Both quads share these two triangles; their winding order decides which face is
		/// front-facing.
		/// </summary>
		private static readonly int[] g_triangles = new int[]
		{
			0, 2, 1, 0, 3, 2
		};

		private Mesh m_line;
		private Mesh m_area;
		private GameObject m_marker;
	}
}
