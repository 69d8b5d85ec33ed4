/*
 * Static helpers shared across the match code: a one-shot reset event, null-tolerant Dispose
 * overloads that destroy or dispose objects and clear the caller's reference, player and referee
 * name building, angle wrapping, shader lookup with a fallback, forced dialog closing, seeded
 * random streams per purpose, pitch-area tests, and frame-rate saving and restoring. The random
 * helpers need SetRndSeed first, and RestoreFrameRate only acts once SetFrameRate has saved the
 * original settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using match.defines;

namespace match
{
	/// <summary>
	///Dispose domain
	/// </summary>
	/// <remarks>
	/// <para>Prevent leakage by disposal in front of losing last references to instance that you're using</para>
	/// </remarks>
	static class Util
	{
	#region Reset

		public delegate void OnResetHandler();
		public static event OnResetHandler OnReset;

		public static void Reset()
		{
			if (OnReset != null)
			{
				try
				{
					// An exception from a handler is swallowed, and the handlers after it in the
					// invocation list do not run.
					OnReset();
				}
				catch {}
				// Handlers are dropped after one firing, so each must subscribe again to hear the
				// next reset.
				OnReset = null;
			}
		}
	#endregion

	#region Dispose

		//! single GameObject
		public static void Dispose(ref GameObject obj)
		{
			// The reference is cleared at once, even though Unity finishes destroying the object
			// later in the frame.
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}
		//! single IDispose
		public static void Dispose<T>(ref T obj) where T : IDisposable
		{
			if (obj == null) { return; }
			// A throwing Dispose is ignored, and the reference is still reset to default.
			try { obj.Dispose(); } catch (Exception) { }
			obj = default(T);
		}
		//! List<IDispose>?
		public static void Dispose<T>(ref List<T> objs) where T : IDisposable
		{
			if (objs == null) { return; }
			// Null items are skipped and each item's failure is ignored, so one bad item does not
			// stop the rest.
			foreach(T obj in objs)
			{
				if (obj == null) { continue; }
				try{
					obj.Dispose();
				}
				catch(Exception)
				{
				}
			}
			// Only the caller's reference is cleared; the list object itself still holds its
			// items.
			objs = null;
		}
		//! List<GameObject>?
		public static void Dispose(ref List<GameObject> objs)
		{
			if (objs != null)
			{
				foreach(var obj in objs)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
			objs = null;
		}
		//! LinkedList<GameObject>?
		public static void Dispose(ref LinkedList<GameObject> objs)
		{
			if ( objs != null)
			{
				foreach(var obj in objs)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
			objs = null;
		}

		//! GameObject array
		public static void Dispose(ref GameObject[] objs)
		{
			if (objs != null)
			{
				foreach(var obj in objs)
				{
					UnityEngine.Object.Destroy(obj);
				}
			}
			objs = null;
		}
		//! GameObject two array
		public static void Dispose(ref GameObject[,] objs)
		{
			if (objs != null)
			{
				GameObject obj;
				// foreach on a two-dimensional array visits every element, row by row.
				foreach(var obj2 in objs)
				{
					obj = obj2;
					UnityEngine.Object.Destroy(obj);
				}
			}
			objs = null;
		}
		//! IDispose array
		public static void Dispose<T>(ref T[] objs)where T : IDisposable
		{
			if(objs == null) { return; }
			foreach(var obj in objs)
			{
				if(obj == null) { continue; }
				try
				{
					obj.Dispose();
				}
				catch(Exception)
				{
				}
			}
			objs = null;
		}
		//! IDispose two array
		public static void Dispose<T>(ref T[,] objs)where T : IDisposable
		{
			if(objs == null) { return; }
			T obj;
			foreach(var obj2 in objs)
			{
				obj = obj2;
				if(obj == null) { continue; }
				try
				{
					obj.Dispose();
				}
				catch(Exception)
				{
				}
			}
			objs = null;
		}
	#endregion

	#region Delete of unity object
		public static void Dispose(ref Material obj)
		{
			// Material and Mesh references are only cleared, not destroyed.
			if (obj == null) { return; }
			obj = null;
		}
		public static void Dispose(ref Mesh obj)
		{
			if (obj == null) { return; }
			obj = null;
		}
		public static void Dispose(ref RenderTexture obj)
		{
			if (obj == null) { return; }
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}

		#endregion

	#region Screen operations

		/// <summary>
		/// Get screen size
		///ゲームオブジェクトを2D描画する場合はこのサイズでカメラ距離を設定してあげるとよろし
		/// </summary>
		public static Vector2 ScreenSize { get { return new Vector2(Screen.width, Screen.height); } }
	#endregion

	#region 文字列
		/// <summary>
		/// プレイヤー用オブジェクト名を生成する
		/// </summary>
		/// <param name="id">playerの識別子</param>
		/// <returns>プレイヤー用オブジェクト名</returns>
		/// <remarks>
		/// <para>プレイヤー用オブジェクト名は特殊な識別子から構成される</para>
		/// </remarks>
		public static string PlayerName(PlayerID id)
		{
			// Example: side value 1 and number 7 give "player1/7".
			return string.Format("player{0}/{1}", (int)id.Side, id.No);
		}
		/// <summary>
		/// プレイヤー用オブジェクト名よりSideを推測する
		/// </summary>
		/// <param name="name">プレイヤー用オブジェクト名</param>
		/// <returns>プレイヤーのサイド</returns>
		public static Side GetPlayerSideFromName(string name)
		{
			// Any name not starting with "player0" counts as Away, including names that are not
			// player names.
			return name.StartsWith("player0") ? Side.Home : Side.Away;
		}
		/// <summary>
		/// 審判用オブジェクト名を生成する
		/// </summary>
		/// <param name="id">審判の識別子</param>
		/// <returns>審判用オブジェクト名</returns>
		/// <remarks>
		/// <para>審判用オブジェクト名は特殊な識別子から構成される</para>
		/// </remarks>
		 public static string RefereeName(int id)
		{
			return string.Format("referee{0}", id);
		}
	#endregion

	#region 角度操作
		/// <summary>
		/// 角度を正規化する
		/// </summary>
		/// <param name="angle">角度度数値</param>
		/// <returns>正規化した値</returns>
		public static float NarrowAngle(float angle)
		{
			// C# % keeps the sign, so the value lands in (-360, 360) before being folded into
			// [-180, 180]. Example: 370 gives 10, -190 gives 170 and 190 gives -170.
			angle = angle % 360f;
			if (angle > 180f)
			{
				angle -= 360f;
			}
			else if (angle < -180f)
			{
				angle += 360f;
			}
			return angle;
		}

	#endregion

	#region シェーダ
		/// <summary>
		///　シェーダを取得する
		/// </summary>
		/// <param name="shaderName">シェーダ名</param>
		/// <returns>シェーダ名が有効なら指定したシェーダ、それ以外はDiffuseシェーダを返す</returns>
		public static Shader GetShader(string shaderName)
		{
			Shader shader = Shader.Find(shaderName);
			// The legacy diffuse shader is used when the name is not found; a null result is
			// possible only if that shader is missing too.
			if (shader == null){ shader = Shader.Find("Legacy Shaders/Diffuse");}
			return shader;
		}
	#endregion

	#region UIパネル操作
		/// <summary>
		///開いているダイアログを強制的に閉じる
		/// </summary>
		/// <remarks>
		/// <para>「接続中です」のダイアログ閉じる用</para>
		/// </remarks>
		public static void ForcedCloseDialog()
		{
			var dialog = UnityEngine.Object.FindObjectOfType<BasicMessageDialog>();
			if(dialog == null) {return;}

			var buttons = dialog.gameObject.GetComponentsInChildren<Button>();
			// The click listeners of the first button found in the dialog's hierarchy are invoked,
			// and only the first dialog found is handled.
			if(buttons == null || buttons.Length<=0) {return;}

			//! 一番最初にでてくるのは、CloseButtonかOKButton
			buttons[0].onClick.Invoke();
		}
	#endregion

	#region 乱数

		/// <summary>
		/// Max_ is the number of streams, not a stream itself.
		/// </summary>
		public enum RndType
		{
			Motion,	// モーション乱数
			Demo,   // デモ乱数
			Sound,  // サウンド乱数
			Camera, // カメラ乱数
			Max_,   // 最大値
		}
		public static void SetRndSeed(int seed)
		{
			// Every stream starts from the same seed, so each purpose gets the same sequence, and
			// draws for one purpose never shift another.
			g_rnd = new System.Random[(int)RndType.Max_];
			for (int i = 0; i < g_rnd.Length; ++i)
			{
				g_rnd[i] = new System.Random(seed);
			}
		}
		/// <summary>
		/// 0<=乱数<int.nの値を返す
		/// </summary>
		/// <param name="n">数値</param>
		/// <returns>乱数値</returns>
		public static int Rnd(RndType type, int n)
		{
			// Next(n) returns 0 to n-1; an n of 0 returns 0 and a negative n throws.
			return g_rnd[(int)type].Next(n);
		}
		/// <summary>
		/// 0<=乱数<floata.nの値を返す
		/// </summary>
		/// <param name="n">数値</param>
		/// <returns>乱数値</returns>
		public static float Rnd(RndType type, float n)
		{
			return (float)g_rnd[(int)type].NextDouble()*n;
		}
		/// <param name="v">配列</param>
		/// <returns>ランダムで選ばれた値</returns>
		public static T Rnd<T>(RndType type, T[] v)
		{
			// Null or empty input returns default without drawing, so the stream is not advanced.
			if (v == null || v.Length<=0) { return default(T); }
			return v[Rnd(type, v.Length)];
		}
		/// <summary>
		/// リストからランダムで選ぶ
		/// </summary>
		/// <param name="v">リスト</param>
		/// <returns>ランダムで選ばれた値</returns>
		public static T Rnd<T>(RndType type, List<T> v)
		{
			if (v == null || v.Count<=0) { return default(T); }
			return v[Rnd(type, v.Count)];
		}

		/// <summary>
		/// Stays null until SetRndSeed runs, then holds one System.Random per RndType below Max_.
		/// </summary>
		private static System.Random[] g_rnd;
	#endregion

	#region iOS用バックアップフラグ追加

		/// <summary>
		/// Calls to this method compile only when UNITY_IOS is defined.
		/// </summary>
		[Conditional("UNITY_IOS")]
		public static void SetNoBackupFlag(string path)
		{
		}
	#endregion

	#region エリア操作
		/// <summary>
		/// Side bands along z: below -SIDE_AREA_Z is the right side and above +SIDE_AREA_Z is the
		/// left, and the center band includes both edges.
		/// </summary>
		private const float SIDE_AREA_Z = 11.349999f;
		/// <summary>
		/// Beyond plus or minus this x value lies the attacking or defending third; the boundary
		/// value itself belongs to neither.
		/// </summary>
		private const float ATTACK_THIRD_AREA_X = 17.543333f;

		/// <summary>
		/// 右サイド(敵の陣地)の座標かどうか
		/// </summary>
		/// <param name="pos">座標</param>
		/// <returns>右サイドならtrue</returns>
		public static bool IsRightSideArea(Vector3 pos)
		{
			return IsRightSideArea(pos.z);
		}
		/// <summary>
		/// 右サイド(敵の陣地)の座標かどうか
		/// </summary>
		/// <param name="z">座標</param>
		/// <returns>右サイドならtrue</returns>
		public static bool IsRightSideArea(this float z)
		{
			return z < -SIDE_AREA_Z;
		}
		/// <summary>
		/// 左サイド(自陣)の座標かどうか
		/// </summary>
		/// <param name="pos">座標</param>
		/// <returns>左サイドならtrue</returns>
		public static bool IsLeftSideArea(Vector3 pos)
		{
			return IsLeftSideArea(pos.z);
		}
		/// <summary>
		/// 左サイド(自陣)の座標かどうか
		/// </summary>
		/// <param name="z">座標</param>
		/// <returns>左サイドならtrue</returns>
		public static bool IsLeftSideArea(this float z)
		{
			return z > SIDE_AREA_Z;
		}
		/// <summary>
		/// センターエリアの領域内かどうか
		/// </summary>
		/// <param name="z">座標</param>
		/// <returns>センターエリアならtrue</returns>
		public static bool IsCenterArea(this float z)
		{
			return -SIDE_AREA_Z <= z && z <=  SIDE_AREA_Z;
		}
		/// <summary>
		/// 敵の陣地側からみた右コーナー付近の地域かどうか
		/// </summary>
		/// <param name="pos">座標</param>
		/// <returns>敵の陣地側の右コーナー付近ならtrue</returns>
		public static bool IsAttackingThird(Vector3 pos)
		{
			return IsAttackingThird(pos.x);
		}
		/// <summary>
		/// 敵の陣地側からみた右コーナー付近の地域かどうか
		/// </summary>
		/// <param name="x">座標</param>
		/// <returns>敵の陣地側の右コーナー付近ならtrue</returns>
		public static bool IsAttackingThird(this float x)
		{
			return x > ATTACK_THIRD_AREA_X;
		}
		/// <summary>
		///自陣側からみた左コーナー付近の地域かどうか
		/// </summary>
		/// <param name="pos">座標</param>
		/// <returns>自陣側の左コーナー付近なのtrue</returns>
		public static bool IsDefendingThird(Vector3 pos)
		{
			return IsDefendingThird(pos.x);
		}
		/// <summary>
		/// 自陣側からみた左コーナー付近の地域かどうか
		/// </summary>
		/// <param name="x">座標</param>
		/// <returns>自陣側の左コーナー付近なのtrue</returns>
		public static bool IsDefendingThird(float x)
		{
			return x < -ATTACK_THIRD_AREA_X;
		}
	#endregion

	#region フレームレート操作
		private static bool g_isFrameRateSaved = false;
		private static int g_orgVSyncCount;
		private static int g_orgTargetFrameRate;
		private static void saveFrameRate() 
		{
			// Settings are saved only on the first call, so later SetFrameRate calls never
			// overwrite the original values.
			if (g_isFrameRateSaved) { return; }
			g_isFrameRateSaved = true;
			g_orgVSyncCount = QualitySettings.vSyncCount;
			g_orgTargetFrameRate = Application.targetFrameRate;
		}

		/// <summary>
		/// フレームレートを戻す
		/// </summary>
		public static void RestoreFrameRate()
		{
			// Nothing changes if SetFrameRate was never called. The saved flag stays set, so later
			// restores reuse the same original values.
			if (g_isFrameRateSaved)
			{
				Application.targetFrameRate = g_orgTargetFrameRate;
				QualitySettings.vSyncCount = g_orgVSyncCount;
			}
		}
		/// <summary>
		/// フレームレートを固定する
		/// </summary>
		/// <param name="rate">フレームレートの値</param>
		public static void SetFrameRate(int rate)
		{
			saveFrameRate();
			// 60 and 30 leave the target rate at 0 and wait for one or two vertical blanks per
			// frame. Any other value is set directly with vSync off; for example, 45 gives
			// targetFrameRate 45 and vSyncCount 0.
			if (rate == 60)
			{
				Application.targetFrameRate = 0;
				QualitySettings.vSyncCount = 1;
			}
			else if (rate == 30)
			{
				Application.targetFrameRate = 0;
				QualitySettings.vSyncCount = 2;
			}
			else
			{
				Application.targetFrameRate = rate;
				QualitySettings.vSyncCount = 0;
			}
		}
	#endregion
	}
}
