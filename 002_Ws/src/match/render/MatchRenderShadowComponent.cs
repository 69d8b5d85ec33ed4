/*
 * Draws ground shadows as flat quads with Graphics.DrawMesh on every LateUpdate. Start runs as a
 * coroutine: it builds one quad mesh per shadow kind and fixes a Y rotation matrix. It then polls
 * the match's named objects frame by frame until the ball, stadium, referee and players exist,
 * registering each through the AttachTo methods. LateUpdate places the player and ball quads under
 * each active target at ShadowHeight, fades the ball shadow with height, and draws the stadium
 * quad untransformed. The meshes are released in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace match.render {
	/*----------------------------------------------*/
    internal class MatchRenderShadowComponent : MonoBehaviour {
    	public Light DirectionalLight;
    	public float ShadowHeight;
		
		public Material PlayerShadowMaterial;
		public float PlayerShadowSize;

		public Material BallShadowMaterial;
		public float BallShadowSize;
		public float BallShadowVanishedHeight;

		public Material StadiumShadowMaterial;
		public float StadiumShadowLength;
		public float StadiumShadowWidth;

		/// <summary>
		/// Player entry whose Root caches the "root_main" bone. It is looked up lazily in
		/// LateUpdate and written back because the list holds copies.
		/// </summary>
		struct Target {
			public GameObject Obj;
			public Transform Root;

			public Target(GameObject obj, Transform root = null) {
				Obj = obj;
				Root = root;
			}
		}

		private List<Target> m_playerTargets;
		private List<GameObject> m_ballTargets;
		private List<GameObject> m_stadiumTargets;

		private Matrix4x4 m_shadowDir;
		private Mesh m_meshPlayer;
		private Mesh m_meshBall;
		private Mesh m_meshStadium;

		/// <summary>
		/// Two triangles over the quad's four corners, shared by all three meshes.
		/// </summary>
		static int[] g_triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		static Color[] g_color = new Color[] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(1, 1, 1, 1) };
		static Vector2[] g_uv = new Vector2[] { new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0) };

		void OnDestroy() {
			Util.Dispose(ref m_meshPlayer);
			Util.Dispose(ref m_meshBall);
			Util.Dispose(ref m_meshStadium);
		}

		// Use this for initialization
		IEnumerator Start() {
			m_playerTargets = new List<Target>();
			m_stadiumTargets = new List<GameObject>();
			m_ballTargets = new List<GameObject>();
			// Player and ball materials are required; without them the component removes itself
			// before any target is registered.
			if (PlayerShadowMaterial == null || BallShadowMaterial == null) {
				Destroy(this);
				yield break;
			}
			// Reassigns each material's shader by looking it up again by name through
			// Util.GetShader.
			PlayerShadowMaterial.shader = Util.GetShader(PlayerShadowMaterial.shader.name);
			BallShadowMaterial.shader = Util.GetShader(BallShadowMaterial.shader.name);
			createMeshes();
			if (DirectionalLight == null) {
				m_shadowDir = Matrix4x4.identity;
			} else {
				Vector3 dir = DirectionalLight.transform.forward;
				float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
				angle = 45f;
				angle += 180f;
				// Only rotation is set here; LateUpdate writes each target's position into column
				// 3 of a copy.
				m_shadowDir = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, angle, 0), Vector3.one);
			}
			MatchCommon common = MatchCommon.Common;
			if (common != null) {
				for (;;) {
					var obj = common.Stats.FindNamedObject(defines.Stage.BallName);
					if (obj != null) {
						AttachToBall(obj.gameObject);
						break;
					}
					yield return null;
				}
				// The stadium is waited for only when its mesh exists, that is, when
				// StadiumShadowMaterial was set.
				if (m_meshStadium != null) {
					for (;;) {
						var obj = MatchCommon.Common.Stats.FindNamedObject(defines.Stage.StadiumName);
						if (obj != null) {
							AttachToStadium(obj.gameObject);
							break;
						}
						yield return null;
					}
				}
				// Only referee index 0 is looked up.
				for (int i = 0; i < 1; i++) {
					for (;;) {
						var obj = MatchCommon.Common.Stats.FindNamedObject(Util.RefereeName(i));
						if (obj != null) {
							AttachToReferee(obj.gameObject);
							break;
						}
						yield return null;
					}
				}
				for (int side = 0; side < 2; side++) {
					// Waits until player 0 of the side exists, then attaches whichever of players
					// 0 to 17 are found in that same frame; players that appear later are not
					// picked up.
					for (;;) {
						var obj = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(new PlayerID((defines.Side)side, 0)));
						if (obj != null) {
							break;
						}
						yield return null;
					}
					for (int i = 0; i < 18; i++) {
						var obj = MatchCommon.Common.Stats.FindNamedObject(Util.PlayerName(new PlayerID((defines.Side)side, i)));
						if (obj != null) {
							AttachToPlayer(obj.gameObject);
						}
					}
				}
			}
		}

		void LateUpdate() {
			Camera mainCam;
			// Without a common object or playback manager, the scene's Camera.main is used instead
			// of the match camera.
			if (MatchCommon.Common == null || MatchCommon.Common.PlaybackManager == null) {
				mainCam = Camera.main;
			} else {
				mainCam = MatchCommon.Common.Camera;
			}
			// プレイヤーの影
			Matrix4x4 mat = m_shadowDir;
			for (int i = 0; i < m_playerTargets.Count; i++) {
				var obj = m_playerTargets[i].Obj;
				if (obj == null || obj.activeSelf == false) {
					continue;
				}
				Transform root = m_playerTargets[i].Root;
				if (root == null) {
					root = obj.transform.FindChildDFS("root_main");
					if (root == null) {
						continue;
					}
					// The struct is rebuilt and stored back so the bone search runs only until it
					// succeeds for that player.
					m_playerTargets[i] = new Target(obj, root);
				}
				Vector4 pos = root.position;
				pos.y = ShadowHeight;
				pos.w = 1;
				mat.SetColumn(3, pos);
				Graphics.DrawMesh(m_meshPlayer, mat, PlayerShadowMaterial, obj.layer, mainCam);
			}
			// ボールの影
			foreach (var obj in m_ballTargets) {
				if (obj == null || obj.gameObject.activeSelf == false) {
					continue;
				}
				Vector4 pos = obj.transform.position;
				float alpha = 1;
				// Fades linearly with height: with BallShadowVanishedHeight 2 and the ball at 0.5,
				// alpha is 0.75. At 2 or above nothing is drawn, and below ground alpha is capped
				// at 1. A value of 0 or less disables fading.
				if (BallShadowVanishedHeight > 0) {
					alpha = 1 - pos.y / BallShadowVanishedHeight;
				}
				pos.y = ShadowHeight;
				pos.w = 1;
				if (alpha > 0) {
					if (alpha > 1) {
						alpha = 1;
					}
					BallShadowMaterial.SetColor("_Color", new Color(alpha, alpha, alpha, alpha));
					mat.SetColumn(3, pos);
					Graphics.DrawMesh(m_meshBall, mat, BallShadowMaterial, obj.layer, mainCam);
				}
			}
			// スタジアムの影
			foreach (var obj in m_stadiumTargets) {
				if (obj == null || obj.gameObject.activeSelf == false) {
					continue;
				}
				// The stadium quad is built around the origin, so it is drawn with the identity
				// matrix and no per-frame placement.
				Graphics.DrawMesh(m_meshStadium, Matrix4x4.identity, StadiumShadowMaterial, obj.layer, mainCam);
			}
		}

		private void createMeshes() {
			Util.Dispose(ref m_meshPlayer);
			Util.Dispose(ref m_meshBall);
			Util.Dispose(ref m_meshStadium);
			m_meshPlayer = createMesh(PlayerShadowSize, ShadowHeight, PlayerShadowSize);
			m_meshBall = createMesh(BallShadowSize, ShadowHeight, BallShadowSize);
			if (StadiumShadowMaterial != null) {
				m_meshStadium = createMesh(StadiumShadowWidth, ShadowHeight, StadiumShadowLength);
			}
		}

		/// <summary>
		/// Builds a quad of width w along X and depth d along Z, centred on the origin at height h.
		/// </summary>
		private Mesh createMesh(float w, float h, float d) {
			return new Mesh() {
				vertices = new Vector3[] {
					new Vector3(-w / 2, h, -d / 2),
					new Vector3(w / 2, h, -d / 2),
					new Vector3(w / 2, h, d / 2),
					new Vector3(-w / 2, h, d / 2),
				},
				triangles = g_triangles,
				colors = g_color,
				uv = g_uv
			};
		}

		/// <summary>
		/// Targets are skipped when the object or the matching material is missing; the target
		/// lists exist only once Start has begun.
		/// </summary>
		public void AttachToBall(GameObject obj) {
			if (obj == null) {
				return;
			}
			if (BallShadowMaterial == null) {
				return;
			}
			m_ballTargets.Add(obj);
		}

		public void AttachToStadium(GameObject obj) {
			if (obj == null) {
				return;
			}
			if (StadiumShadowMaterial == null) {
				return;
			}
			m_stadiumTargets.Add(obj);
		}

		public void AttachToPlayer(GameObject obj) {
			if (obj == null) {
				return;
			}
			if (PlayerShadowMaterial == null) {
				return;
			}
			m_playerTargets.Add(new Target(obj));
		}

		/// <summary>
		/// Referees share the player shadow mesh, material and root bone lookup.
		/// </summary>
		public void AttachToReferee(GameObject obj) {
			AttachToPlayer(obj);
		}

	}
	/*----------------------------------------------*/
}
