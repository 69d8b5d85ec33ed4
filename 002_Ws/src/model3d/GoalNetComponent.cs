/*
 * Draws a goal net for two goal sides and deforms it when the ball enters a side's box, driving
 * the shared GoalNet simulation. Start builds two meshes from the simulation's net data: one stays
 * at the rest shape and one receives the moving vertices. Each LateUpdate maps the ball into each
 * side's frame, picks at most one active side, steps the simulation, and draws each side with one
 * of the two meshes. Because there is a single simulation, only one side moves at a time.
 */
namespace model3d
{
	using UnityEngine;

	internal class GoalNetComponent : Model3DMonoBehaviour
	{
		public Material Material;
		public float BallRadius = 0.11f;
		public Transform Ball;
		public bool InToOut = true;

		private Matrix4x4[] m_matrices;
		private Mesh[] m_currentMeshes;
		private Mesh[] m_meshes;
		private Vector3[] m_vertices;
		private int m_activeTarget = -1;
		/// <summary>
		/// This is the collision box in the net's frame: x from 52 up, y from -1 up, and z within
		/// plus or minus 6.
		/// </summary>
		private readonly Vector3 Min = new Vector3(52, -1, -6);
		private readonly Vector3 Max = new Vector3(float.MaxValue, float.MaxValue, 6);
		private bool m_enable = true;
		private const int SideMax = 2;
		private const int TryCount = 100;
		private bool m_skipNextUpdate;

		public bool Enable
		{
			get { return m_enable; }
			set { m_enable = value; }
		}

		public bool IsStable
		{
			get { return m_activeTarget < 0; }
		}

		void OnDestroy()
		{
			Util.Dispose(ref m_meshes);
			GoalNet.Quit();
		}

		void Start()
		{
			GoalNet.Init();

			m_vertices = new Vector3[GoalNet.GetNetVertexCount()];
			GoalNet.GetNetVertices(m_vertices);

			Vector2[] sts = new Vector2[m_vertices.Length];
			GoalNet.GetNetST(sts);
			int[] indices = new int[GoalNet.GetNetIndexCount()];
			ushort[] indices_src = new ushort[indices.Length];
			GoalNet.GetNetIndices(indices_src);
			indices_src.CopyTo(indices, 0);

			m_meshes = new Mesh[SideMax];
			for (int a = 0; a < m_meshes.Length; ++a) {
				m_meshes[a] = new Mesh();
				m_meshes[a].vertices = m_vertices;
				m_meshes[a].SetIndices(indices, MeshTopology.Triangles, 0);
				m_meshes[a].uv = sts;
			}

			m_matrices = new Matrix4x4[SideMax];
			m_currentMeshes = new Mesh[SideMax];

			m_activeTarget = -1;
			m_matrices[(int)State.Stable] = Matrix4x4.identity;
			// The second side is the first rotated 180 degrees about Y. A ball at (-53, 0.5, 2)
			// therefore maps to (53, 0.5, -2) in that side's frame and falls inside the box.
			m_matrices[(int)State.Active] = Matrix4x4.TRS(Vector3.zero,
				Quaternion.AngleAxis(180.0f, Vector3.up), Vector3.one);

			for (int a = 0; a < m_currentMeshes.Length; ++a) {
				m_currentMeshes[a] = m_meshes[(int)State.Stable];
			}

			Material.shader = Util.GetShader(Material.shader.name);
		}

		void LateUpdate()
		{
			if (m_skipNextUpdate) {
				m_skipNextUpdate = false;
			} else {
				update();
			}

			// Both sides are drawn every frame, even when the simulation step was skipped.
			for (int a = 0; a < m_meshes.Length; ++a) {
				Graphics.DrawMesh(m_currentMeshes[a], m_matrices[a], Material,
					gameObject.layer);
			}
		}

		void update()
		{
			// Without a ball, without a positive radius, or while disabled, the simulation is
			// reset instead of pushed. A side that is already active still steps below.
			if (!m_enable ||
				this.Ball == null ||
				this.BallRadius <= 0.0f)
			{
				GoalNet.Reset();
			} else {
				Vector3 pos = Ball.position;

				// The first side whose mapped ball position lies in the box becomes active, and a
				// previously active side goes back to the rest mesh. For example, a ball at (53,
				// 0.5, 2) hits side 0 directly.
				for (int a = 0; a < m_matrices.Length; ++a) {
					Vector4 src = m_matrices[a] * pos;

					if (isCollidable(src)) {
						if (m_activeTarget >= 0) {
							m_currentMeshes[m_activeTarget] = m_meshes[(int)State.Stable];
						}

						m_activeTarget = a;
						m_currentMeshes[m_activeTarget] = m_meshes[(int)State.Active];

						if (InToOut) {
							GoalNet.ImpulseIn(src.x, src.y, src.z, BallRadius);
						} else {
							GoalNet.ImpulseOut(src.x, src.y, src.z, BallRadius);
						}

						break;
					}
				}
			}

			// While the net moves, the new vertices are copied into the active mesh. Once it
			// stops, the side reverts to the rest mesh and IsStable becomes true.
			if (m_activeTarget >= 0) {
				GoalNet.UpdateDelta(Time.deltaTime);
				if (GoalNet.IsMoving()) {
					GoalNet.GetNetVertices(m_vertices);
					m_meshes[(int)State.Active].vertices = m_vertices;
				} else {
					m_currentMeshes[m_activeTarget] = m_meshes[(int)State.Stable];
					m_activeTarget = -1;
				}
			}
		}

		bool isCollidable(Vector4 p)
		{
			return (Min.x <= p.x && Min.y <= p.y && Min.z <= p.z) &&
				(p.x <= Max.x && p.y <= Max.y && p.z <= Max.z);
		}

		/// <summary>
		/// Settles the net at once. It resets the simulation and steps it up to TryCount times with
		/// the last frame time, or with 0.016 when that time is zero. It then returns the active
		/// side to the rest mesh.
		/// </summary>
		public void WaitStable()
		{
			if (m_activeTarget < 0) return;

			float dtime = Time.deltaTime;
			if (dtime <= 0.0f) {
				dtime = 0.016f;
			}

			GoalNet.Reset();

			for (int a = 0; a < TryCount; ++a) {
				GoalNet.UpdateDelta(dtime);
				if (!GoalNet.IsMoving()) {
					break;
				}
			}

			m_currentMeshes[m_activeTarget] = m_meshes[(int)State.Stable];
			m_activeTarget = -1;
		}

		public void ForcedUpdate()
		{
			update();
		}

		/// <summary>
		/// Skips only the simulation in the next LateUpdate; drawing still happens.
		/// </summary>
		public void DisableNextUpdate()
		{
			m_skipNextUpdate = true;
		}

		/// <summary>
		/// Stable and Active index the two meshes, and as 0 and 1 they also index the two sides'
		/// matrices.
		/// </summary>
		private enum State
		{
			Stable,
			Active,
			Max,
		}
	}
}
