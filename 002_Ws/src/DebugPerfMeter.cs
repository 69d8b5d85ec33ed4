/*
 * Shows a bar meter of per-frame timing laps and an FPS readout on a UI object. Callers register
 * colored bars by name with SetEntry, then call LapStart and LapTime(name) through a frame; each
 * LapTime stores the ticks since the previous lap call in that bar. LateUpdate lays the bars side
 * by side, scaled by MeterRate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// パフォーマンスメーター
/// </summary>
public class DebugPerfMeter : MonoBehaviour {
	public enum Rate {
		x1 = 1,
		x2 = 2,
		x4 = 4,
	}
	public Rate MeterRate { get; set; }

	const int MERGIN = 10;
	const int SCREEN_WIDTH = 720;
	Stopwatch mStopwatch;
	long mLapTick;
	Dictionary<string, Entry> mDic = new Dictionary<string, Entry>();
	Text mRateText;
	int tick;
	float elapsed;
	float fps;

	class Entry {
		public GameObject obj;
		public long tick;
		public Entry(GameObject go) {
			this.obj = go;
			this.tick = 0;
		}
	}

	void Awake() {
		MeterRate = Rate.x1;

		mRateText = transform.FindChild("Text").GetComponent<Text>();

		mStopwatch = new Stopwatch();
	}

	// Use this for initialization
	void Start() {
		mStopwatch.Start();
		mLapTick = mStopwatch.ElapsedTicks;
	}

	// Update is called once per frame
	void Update() {
		checkFps();
	}

	void LateUpdate() {
		int divisor = (int)MeterRate;
		// 1fの長さ、左右マージンを除いたスクリーン幅と同じになる
		float r = (SCREEN_WIDTH - MERGIN * 2) / divisor;
		float x = MERGIN;
		foreach (var e in mDic.Values) {
			// 1frame（60fps）を100%とした表示幅とする・１フレーム遅延の処理と見做す
			RectTransform rt = e.obj.GetComponent<RectTransform>();
			// (1 / fps)に対するTickをrateを加味して求める
			long freq = Stopwatch.Frequency;
			// A lap of Frequency/120 ticks is half a 60fps frame, so it is 350 wide at x1.
			float width = (float)e.tick / (freq / 60f) * r;
			rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
			rt.offsetMin = new Vector2(x, 0);
			x += width;
		}

		mRateText.text = "FPS:" + fps.ToString("F1") + "     " + MeterRate.ToString();
	}

	void checkFps() {
		tick++;
		elapsed += Time.deltaTime;

		if (elapsed >= 1.0f) {
			// Averages frames over at least one second of deltaTime, then restarts the count.
			fps = tick / elapsed;
			tick = 0;
			elapsed = 0f;
		}
	}
	
	/// <summary>
	/// エントリー
	/// </summary>
	public void SetEntry(string name, Color color) {
		if (mDic.ContainsKey(name)) {
			var e = mDic[name];
			e.obj.GetComponent<Image>().color = color;
		}
		else {
			GameObject go = new GameObject("PerfMeter", new System.Type[] { typeof(RectTransform), typeof(Image) });
			go.transform.SetParent(this.transform, false);
			var rt = go.GetComponent<RectTransform>();
			// Left pivot with a 10%-90% vertical stretch; LateUpdate then sets each bar's width
			// and left offset.
			rt.pivot = new Vector2(0, 0.5f);
			rt.anchorMin = new Vector2(0, 0.1f);
			rt.anchorMax = new Vector2(0, 0.9f);
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
			rt.localScale = Vector3.one;
			var img = go.GetComponent<Image>();
			img.raycastTarget = false;
			img.color = color;
			mDic.Add(name, new Entry(go));
		}
	}

	/// <summary>
	/// ラップを計測開始
	/// </summary>
	public void LapStart() {
		LapTime(null);
	}

	/// <summary>
	/// ラップ計測を開始から終了した時間を間を指定したエントリーに登録する。
	/// </summary>
	public void LapTime(string name) {
		// Before Awake no stopwatch exists, so lap calls are ignored.
		if (mStopwatch == null)
			return;

		long tick = mStopwatch.ElapsedTicks;

		Entry e;
		// A null, empty or unregistered name only moves the lap start, so that span goes to no
		// bar.
		if (!string.IsNullOrEmpty(name) && mDic.TryGetValue(name, out e)) {
			e.tick = tick - mLapTick;
		}

		// 起点時刻を更新
		mLapTick = tick;
	}
}
