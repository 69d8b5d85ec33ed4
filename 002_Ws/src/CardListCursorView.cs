/*
 * After each frame's updates, moves this object to _content's local x and y with z 0, so it tracks
 * the content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardListCursorView : MonoBehaviour {
	[SerializeField] private RectTransform _content = null;

	private void LateUpdate() {
		var rTrans = base.GetComponent<RectTransform>();
		rTrans.localPosition = new Vector3(_content.localPosition.x, _content.localPosition.y);
	}
}
