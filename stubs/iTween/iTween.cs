// Stand-in for iTween (the tweening library): each tween is an iTween component on the target
// GameObject that, frame by frame, eases a float (ValueTo: "onupdate" gets the value by message), the
// position (MoveTo) or the scale (ScaleFrom, PunchScale) over "time" seconds after "delay", loops as
// "looptype" says and sends "oncomplete" at each end. Argument names are case-insensitive.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>
	/// Only these eases exist here, so an "easetype" string naming another iTween ease such as
	/// easeInOutSine makes Enum.Parse in launch throw, where iTween accepts it.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeOutCubic,
		easeOutQuart,
		easeInOutQuart,
		easeOutSine,
		easeOutExpo,
		easeOutBack,
		easeOutElastic,
		linear,
		punch,
	}

	private enum Kind
	{
		Value,
		Move,
		Scale,
		Punch,
	}

	public float delay;

	private Kind m_kind;
	private Hashtable m_args;
	private float m_time = 1f;
	private float m_elapsed;
	private bool m_reverse;
	private bool m_started;
	private bool m_paused;
	private EaseType m_ease = EaseType.easeOutExpo;
	private LoopType m_loop = LoopType.none;
	private Vector3 m_from;
	private Vector3 m_to;
	private bool m_local;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { launch(target, args, Kind.Value); }

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.Move); }

	public static void ScaleFrom(GameObject target, Hashtable args) { launch(target, args, Kind.Scale); }


	/// <summary>
	/// The punch size is read only from "x", "y" and "z" in begin; iTween's "amount" Vector3 is
	/// ignored here.
	/// </summary>
	public static void PunchScale(GameObject target, Hashtable args) { launch(target, args, Kind.Punch).m_ease = EaseType.punch; }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			Destroy(tween);
		}
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.m_paused = true;
		}
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.m_paused = false;
		}
	}

	private static iTween launch(GameObject target, Hashtable args, Kind kind)
	{
		var tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			tween.m_args[((string)e.Key).ToLowerInvariant()] = e.Value;
		}
		tween.m_time = tween.getFloat("time", 1f);
		tween.delay = tween.getFloat("delay", 0f);
		object ease = tween.m_args["easetype"];
		if (ease != null)
		{
			tween.m_ease = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		}
		object loop = tween.m_args["looptype"];
		if (loop != null)
		{
			tween.m_loop = loop is LoopType ? (LoopType)loop : (LoopType)Enum.Parse(typeof(LoopType), (string)loop, true);
		}
		return tween;
	}

	private float getFloat(string key, float defaultValue)
	{
		object v = m_args[key];
		return v != null ? Convert.ToSingle(v) : defaultValue;
	}

	void Update()
	{
		if (m_paused)
		{
			return;
		}
		if (!m_started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
			{
				return;
			}
			begin();
		}
		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		apply(m_reverse ? 1f - t : t);
		if (t < 1f)
		{
			return;
		}
		switch (m_loop)
		{
			case LoopType.loop: m_elapsed = 0f; break;
			case LoopType.pingPong: m_elapsed = 0f; m_reverse = !m_reverse; break;
			default: Destroy(this); break;
		}
		callBack("oncomplete", null);
	}

	/// <summary>Takes the start and end values; a moving or scaling tween ends older tweens of its kind on the object.</summary>
	private void begin()
	{
		m_started = true;
		if (m_kind != Kind.Value)
		{
			foreach (iTween other in GetComponents<iTween>().Where(o => o != this && o.m_kind == m_kind && o.m_started))
			{
				Destroy(other);
			}
		}
		m_local = m_args["islocal"] is bool && (bool)m_args["islocal"];
		switch (m_kind)
		{
			case Kind.Value:
				m_from = new Vector3(getFloat("from", 0f), 0f, 0f);
				m_to = new Vector3(getFloat("to", 0f), 0f, 0f);
				break;
			case Kind.Move:
				m_from = m_local ? transform.localPosition : transform.position;
				m_to = new Vector3(getFloat("x", m_from.x), getFloat("y", m_from.y), getFloat("z", m_from.z));
				break;
			case Kind.Scale:
				m_to = transform.localScale;
				m_from = m_args["scale"] is Vector3 ? (Vector3)m_args["scale"] : new Vector3(getFloat("x", m_to.x), getFloat("y", m_to.y), getFloat("z", m_to.z));
				break;
			case Kind.Punch:
				m_from = transform.localScale;
				m_to = m_from + new Vector3(getFloat("x", 0f), getFloat("y", 0f), getFloat("z", 0f));
				break;
		}
	}

	private void apply(float t)
	{
		float e = ease(m_ease, t);
		Vector3 v = m_from + (m_to - m_from) * e;
		switch (m_kind)
		{
			case Kind.Value:
				callBack("onupdate", v.x);
				break;
			case Kind.Move:
				if (m_local) { transform.localPosition = v; } else { transform.position = v; }
				break;
			default:
				transform.localScale = v;
				break;
		}
	}

	private void callBack(string key, object value)
	{
		// "oncomplete" always gets null here, where iTween passes "oncompleteparams", and only
		// value tweens send "onupdate", which iTween sends every frame for every tween.
		string method = m_args[key] as string;
		if (method == null)
		{
			return;
		}
		GameObject target = m_args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	private static float ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return t < 0.5f ? 8f * Mathf.Pow(t, 4f) : 1f - 8f * Mathf.Pow(1f - t, 4f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBack: return 1f + 2.70158f * Mathf.Pow(t - 1f, 3f) + 1.70158f * Mathf.Pow(t - 1f, 2f);
			case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
			// The punch curve here is sin(4πt)·(1−t), two swings shrinking linearly to 0, not
			// iTween's exponentially decaying punch.
			default: return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
		}
	}
}
