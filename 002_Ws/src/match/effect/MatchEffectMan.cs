/*
 * Tracks live effects and pools inactive objects for the single current instance. CreateEffect
 * instantiates a prefab found in the effect DB and lists it so that Quit can destroy it.
 * CreateObject and DeleteObject form a separate pool keyed by object name, reactivating a pooled
 * object or creating a fresh one. The static methods still work without an instance, but then
 * nothing is tracked or pooled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match.effect
{
	/// <summary>
	/// 試合のエフェクト (スキル、EP獲得...) の生成と破棄. 使い終わったオブジェクトは種類ごとに取っておき再利用する
	/// </summary>
	internal class MatchEffectMan
	{
		private static MatchEffectMan g_instance;

		private Dictionary<string, Stack<GameObject>> m_cache = new Dictionary<string, Stack<GameObject>>();
		private List<GameObject> m_effects = new List<GameObject>();

		public static MatchEffectMan Init()
		{
			g_instance = new MatchEffectMan();
			return g_instance;
		}

		public void Quit()
		{
			foreach (GameObject effect in m_effects)
			{
				Object.Destroy(effect);
			}
			foreach (Stack<GameObject> objs in m_cache.Values)
			{
				foreach (GameObject obj in objs)
				{
					Object.Destroy(obj);
				}
			}
			m_effects.Clear();
			m_cache.Clear();
			if (g_instance == this)
			{
				g_instance = null;
			}
		}

		/// <summary>破棄されたエフェクト (付けた先と一緒に消えたもの) を一覧から外す</summary>
		public void UpdateDelta(float deltaTime)
		{
			// Unity objects destroyed elsewhere compare equal to null, which is how these entries
			// are found.
			m_effects.RemoveAll((effect) => effect == null);
		}

		/// <summary>名前のエフェクトを出す. DB に無ければ null</summary>
		public static GameObject CreateEffect(EffectID effectId)
		{
			MatchEffectDB db = MatchCommon.Common.EffectDB;
			GameObject prefab = db != null && !string.IsNullOrEmpty(effectId.ID) ? db[effectId.ID] : null;
			if (prefab == null || g_instance == null)
			{
				return null;
			}
			GameObject effect = Object.Instantiate(prefab);
			g_instance.m_effects.Add(effect);
			return effect;
		}

		public static void DeleteEffect(GameObject effect)
		{
			if (g_instance != null)
			{
				g_instance.m_effects.Remove(effect);
			}
			if (effect != null)
			{
				Object.Destroy(effect);
			}
		}

		/// <summary>エフェクトのオブジェクト: 取っておいたものがあれば使う</summary>
		public static GameObject CreateObject(GameObject prefab)
		{
			if (prefab == null)
			{
				return null;
			}
			Stack<GameObject> objs;
			// Pool keys are names, and they only match because created objects are renamed below,
			// dropping the name Unity gives clones.
			if (g_instance != null && g_instance.m_cache.TryGetValue(prefab.name, out objs) && objs.Count > 0)
			{
				GameObject obj = objs.Pop();
				obj.SetActive(true);
				return obj;
			}
			GameObject created = Object.Instantiate(prefab);
			created.name = prefab.name;
			return created;
		}

		public static void DeleteObject(GameObject obj, bool cache)
		{
			if (obj == null)
			{
				return;
			}
			if (!cache || g_instance == null)
			{
				Object.Destroy(obj);
				return;
			}
			// Deactivated before pooling, so it stays hidden until CreateObject pops and
			// reactivates it.
			obj.SetActive(false);
			Stack<GameObject> objs;
			if (!g_instance.m_cache.TryGetValue(obj.name, out objs))
			{
				objs = new Stack<GameObject>();
				g_instance.m_cache.Add(obj.name, objs);
			}
			objs.Push(obj);
		}
	}
}
