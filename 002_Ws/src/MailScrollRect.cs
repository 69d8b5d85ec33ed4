/*
 * A ScrollRect that, when a drag ends near either end of the content, changes which mail rows are
 * active so that a window of 99 rows (MAIL_DISP_MAX times 33) stays active, then moves the content
 * by 155 per newly activated row. Rows are found by sibling index under content. The first active
 * MailBoxItemInfo anchors the window, since GetComponentsInChildren skips inactive objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// メールリスト.
/// </summary>
public class MailScrollRect : ScrollRect {

	/// <summary>
	/// メール1Pageあたりの最大数.
	/// </summary>
	public const int MAIL_DISP_MAX = 3;

	/// <summary>
	/// メール1Page最大表示数.
	/// </summary>
	public const int MAIL_DISP_PAGE_MAX = 33;

	/// <summary>
	/// メール行の高さ.
	/// </summary>
	public const int MAIL_HEIGHT_SIZE = 155;

	/// <summary>
	/// ドラッグ終了時に表示するメール項目を入れ替える.
	/// </summary>
	public override void OnEndDrag (PointerEventData e) {
		base.OnEndDrag (e);

		int dispMax = MAIL_DISP_MAX * 33;
		int scrollTimer = 465; 
		int count = 0;

		// 上スクロールの場合
		if ((e.pressPosition.y - e.position.y) < 0) {
			// Upward drag near the bottom, with content y above its height minus 930. The window
			// starts 9 rows after the first active row: first active 0 with 200 children gives
			// rows 9 to 107. With 100 children, 100 is not above 108, so the last 99 rows, 1 to
			// 99, are used instead.
			if (content.anchoredPosition.y > content.sizeDelta.y - (scrollTimer * 2)) {

				MailBoxItemInfo[] mailInfos = content.GetComponentsInChildren<MailBoxItemInfo> (); 
				if (mailInfos.Length == 0) {
					return;
				}
				int startMailInfosIndex = mailInfos [0].gameObject.transform.GetSiblingIndex ();
				int endMailInfosIndex = startMailInfosIndex + 9;

				foreach (Transform tran in content.transform) {
					int itemIndex = tran.gameObject.transform.GetSiblingIndex();

					if (((content.transform.childCount > endMailInfosIndex + dispMax)
						&& itemIndex >= endMailInfosIndex 
						&& itemIndex < endMailInfosIndex + dispMax) 
						|| (content.transform.childCount <= endMailInfosIndex + dispMax
							&& itemIndex >= content.transform.childCount - dispMax)) {
						if(!tran.gameObject.activeInHierarchy){
							count++;
						}
						tran.gameObject.SetActive(true);
					} else {
						tran.gameObject.SetActive(false);
					}
				}

				// Only rows that were inactive are counted, and each moves the content 155 down; 9
				// newly shown rows give 1395.
				int heightSizeOffsetSum = MAIL_HEIGHT_SIZE * count;
				content.anchoredPosition = new Vector2 (content.anchoredPosition.x, content.anchoredPosition.y - (heightSizeOffsetSum));
			}

		// 下スクロールの場合
		} else if ((e.pressPosition.y - e.position.y) > 0) {
			// Downward drag near the top, with y below 930. The window ends 12 rows after the
			// first active row: first active 120 gives start 132 and rows 33 to 131. First active
			// 30 gives 42 minus 99, not above 0, so rows 0 to 98 are used.
			if (content.anchoredPosition.y < scrollTimer * 2) {

				MailBoxItemInfo[] mailInfos = content.GetComponentsInChildren<MailBoxItemInfo> (); 
				if (mailInfos.Length == 0) {
					return;
				}
				int endMailInfosIndex = mailInfos [0].gameObject.transform.GetSiblingIndex ();
				int startMailInfosIndex = endMailInfosIndex + 12;

				foreach (Transform tran in content.transform) {
					int itemIndex = tran.gameObject.transform.GetSiblingIndex();

					if ((startMailInfosIndex - dispMax > 0 

						&& itemIndex >= startMailInfosIndex - dispMax 
						&& itemIndex < startMailInfosIndex) 
						|| (startMailInfosIndex - dispMax <= 0 
							&& itemIndex < dispMax)) {
						if(!tran.gameObject.activeInHierarchy){
							count++;
						}
						tran.gameObject.SetActive(true);
					} else {
						tran.gameObject.SetActive(false);
					}
				}

				int heightSizeOffsetSum = MAIL_HEIGHT_SIZE * count;
				content.anchoredPosition = new Vector2 (content.anchoredPosition.x, content.anchoredPosition.y + (heightSizeOffsetSum));

			}
		}

	}

}
