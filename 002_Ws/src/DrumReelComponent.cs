/*
 * Scrolls a vertical strip of UI symbols and wraps it so it reads as an endless drum. Update
 * slides the strip at a fixed speed while Play is in effect, and the Move...Shortest methods tween
 * it to a named symbol with iTween. Every position change goes through moveTo, which keeps the
 * strip between minus and plus half the reel height.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class DrumReelComponent : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Height includes the layout spacing, so summed heights give the strip distance covered by a
	/// run of symbols.
	/// </summary>
	private class ReelSymbol {
		private readonly UnityEngine.GameObject _obj;
		private readonly float _heightSpace;

		public ReelSymbol(UnityEngine.GameObject obj, float heightSpace) {
			_obj = obj;
			_heightSpace = heightSpace;
		}

		public float Height { get {
				return _obj.GetComponent<UnityEngine.RectTransform>().sizeDelta.y + _heightSpace;
			}
		}

		public string Name { get {
				return _obj.name;
			}
		}
	}

	private class InnerUtil {
	}

	[UnityEngine.SerializeField]
	private iTween.EaseType _easeType;

	private List<ReelSymbol> _reelSymbols = new List<ReelSymbol>();
	private bool _playing;
	private bool _isMoveForward;

	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _reelObj;

	[UnityEngine.SerializeField]
	private float _verocity;

	private void Awake() {
		var heightSpace = _reelObj.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;

		// Child order is symbol order, and getReelPos indexes by it.
		foreach(UnityEngine.Transform child in _reelObj.transform) {
			_reelSymbols.Add(new ReelSymbol(child.gameObject, heightSpace));
		}
	}

	private void Start () {
	
	}
	
	private void Update () {
		if(!_playing) {
			return;
		}

		var amount = UnityEngine.Time.deltaTime * _verocity;

		moveTo(_reelObj.transform.localPosition.y + (_isMoveForward ? amount : -amount));
	}

	public void Play(bool isMoveForward) {
		_playing = true;
		_isMoveForward = isMoveForward;
	}

	public void Stop() {
		_playing = false;
	}

	public void MoveForwardShortest(string name, float duration) {
		var pos = getReelPos(_reelSymbols.FindIndex(s => s.Name == name));

		var currentPos = getCurrentReelPos();

		// 現在位置がほぼ目的の位置に等しいならスルー
		if(UnityEngine.Mathf.Abs(pos - currentPos) < 1) {
			return;
		}

		// A negative distance is turned upward by adding one reel height: current 50, target -50,
		// height 200 gives 100, and moveTo wraps 150 back to -50.
		float moveLength = pos - currentPos;
		if(moveLength < 0) {
			moveLength += getReelHeight();
		}

		move(moveLength, duration, _easeType);
	}

	public void MoveBackwardShortest(string name, float duration) {
		var pos = getReelPos(_reelSymbols.FindIndex(s => s.Name == name));

		var currentPos = getCurrentReelPos();

		// 現在位置がほぼ目的の位置に等しいならスルー
		if(UnityEngine.Mathf.Abs(pos - currentPos) < 1) {
			return;
		}

		float moveLength = pos - currentPos;
		// Mirror of the forward case: a positive distance becomes a downward one.
		if(moveLength > 0) {
			moveLength -= getReelHeight();
		}

		move(moveLength, duration, _easeType);
	}

	private float getReelHeight() {
		// The last symbol is left out, so the strip repeats every sum of the other heights.
		return _reelSymbols.Take(_reelSymbols.Count - 1).Sum(r => r.Height);
	}

	private float getCurrentReelPos() {
		return _reelObj.transform.localPosition.y;
	}

	/// <summary>
	/// Start position plus the heights of symbols 0 to index, less half of the first and half of
	/// the target: with three symbols of height 100, index 1 gives -100+200-50-50 = 0. An unknown
	/// name passes -1, and the list indexer throws.
	/// </summary>
	private float getReelPos(int reelSymbolIndex) {
		if(reelSymbolIndex == 0) {
			return getStartReelPos();
		}

		var halfReelHeight = _reelSymbols[0].Height / 2;
		var halfReelSymbolHeight = _reelSymbols[reelSymbolIndex].Height / 2;
		var symbolHeight = _reelSymbols.Take(reelSymbolIndex + 1).Sum(s => s.Height);

		return getStartReelPos() + symbolHeight - halfReelHeight - halfReelSymbolHeight;
	}

	private float getStartReelPos() {
		return -getReelHeight() / 2;
	}

	private float getEndReelPos() {
		return getReelHeight() / 2;
	}

	/// <summary>
	/// Overshoot past one end carries over from the other: end 100 and y 130 gives -100+30 = -70.
	/// </summary>
	private void moveTo(float pos) {
		_reelObj.transform.localPosition = new UnityEngine.Vector3(_reelObj.transform.localPosition.x, pos);

		if(_reelObj.transform.localPosition.y > getEndReelPos()) {
			var over = _reelObj.transform.localPosition.y - getEndReelPos();
			_reelObj.transform.localPosition = new UnityEngine.Vector3(_reelObj.transform.localPosition.x, getStartReelPos() + over);
		}
		else if(_reelObj.transform.localPosition.y < getStartReelPos()) {
			var over = _reelObj.transform.localPosition.y - getStartReelPos();
			_reelObj.transform.localPosition = new UnityEngine.Vector3(_reelObj.transform.localPosition.x, getEndReelPos() + over);
		}
	}

	private void move(float amount, float duration, iTween.EaseType easeType = iTween.EaseType.linear) {
		// A duration of zero or less jumps at once and clears _playing, halting any Play scroll.
		if(duration <= 0) {
			moveTo(_reelObj.transform.localPosition.y + amount);

			_playing = false;
			return;
		}

		// The tween drives a float, not the transform, so each value passes through moveTo and
		// wraps even though 'to' may lie outside the range.
		var tweenParam = new Hashtable();
		tweenParam.Add ("from", _reelObj.transform.localPosition.y);
		tweenParam.Add ("to", _reelObj.transform.localPosition.y + amount);
		tweenParam.Add ("time", duration);
		tweenParam.Add ("delay", 0f);
		tweenParam.Add ("easeType", easeType);
		tweenParam.Add ("loopType", iTween.LoopType.none);
		tweenParam.Add("onupdate", "OnUpdateITween");
		tweenParam.Add("onupdatetarget", gameObject);
		tweenParam.Add("oncomplete", "OnCompleteITween");
		tweenParam.Add("oncompletetarget", gameObject);
		iTween.ValueTo(gameObject, tweenParam);
	}

	private void OnCompleteITween() {
		_playing = false;
	}

	private void OnUpdateITween(float v) {
		moveTo(v);
	}
}
