/*
 * Turns a character's head toward a world point. Create builds an instance with Enable on, and
 * AttachTo looks up the head bone under a root by name. Each UpdateDelta then eases the head's
 * local rotation toward the clamped angle from LookAtRot, or back to identity while disabled.
 */
using UnityEngine;
using System;
namespace match.playback {
	/*----------------------------------------------*/
	/// <summary>
	/// プレイヤーの見る
	/// </summary>
	internal class PlayerLookAtControl : IDisposable {
		public Vector3 LookAt {
			get;
			set;
		}

		public Transform Head {
			get;
			private set;
		}

		private Transform m_root;

		public bool Enable {
			get;
			set;
		}

		private PlayerLookAtControl() {
			Enable = true;
		}

		public void Dispose() {
		}

		public static PlayerLookAtControl Create() {
			PlayerLookAtControl self = new PlayerLookAtControl();
			return self;
		}
		/// <summary>
		/// プレイヤーにアタッチ
		/// </summary>
		public void AttachTo(Transform root, string headName) {
			m_root = root;
			Head = root.FindChildDFS(headName);
		}

		private const int MaxAngleX = 20;
		private const int MaxAngleZ = 30;
		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="deltaTime">デルタ時間</param>
		public void UpdateDelta(float deltaTime) {
			Transform head = this.Head;
			// Until AttachTo has set a head, nothing is rotated.
			if (head == null) {
				return;
			}
			if (!Enable) {
				// Each call covers 30% of the remaining rotation whatever deltaTime is, so the
				// easing rate follows how often this is called.
				head.localRotation = Quaternion.LerpUnclamped(head.localRotation, Quaternion.identity, 0.3f);
				return;
			}
			var rot = LookAtRot(head, LookAt);
			head.localRotation = Quaternion.LerpUnclamped(head.localRotation, rot, 0.3f);
		}
		/// <summary>
		/// 見る角度を取得
		/// </summary>
		public static Quaternion LookAtRot(Transform lookFrom, Vector3 lookAt) {
			if (lookFrom == null) {
				return Quaternion.identity;
			}
			Vector3 dir = lookAt - lookFrom.position;
			// The direction is expressed in the parent's space so the angles are relative to the
			// head's rest frame; lookFrom must have a parent.
			dir = Quaternion.Inverse(lookFrom.parent.rotation) * dir;
			// Example: a local direction of (0,-1,1) gives atan2(1,1) = 45, negated to -45 and
			// later clamped to -20.
			float angleX = Mathf.Atan2(dir.z, -dir.y) * Mathf.Rad2Deg * -1;
			if (dir.y >= 0) {
				dir.y = -dir.y;
			}
			float angleZ = Mathf.Atan2(dir.x, -dir.y) * Mathf.Rad2Deg;
			if (angleX > MaxAngleX) {
				angleX = MaxAngleX;
			} else if (angleX < -MaxAngleX) {
				angleX = -MaxAngleX;
			}
			if (angleZ > MaxAngleZ) {
				angleZ = MaxAngleZ;
			} else if (angleZ < -MaxAngleZ) {
				angleZ = -MaxAngleZ;
			}

			var rot = Quaternion.Euler(angleX, 0, angleZ);
			return rot;
		}
	}
	/*----------------------------------------------*/
}
