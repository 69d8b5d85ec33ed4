/*
 * Turns a horizontal ScrollRect into a looping banner carousel whose pages are the Images under
 * content, spaced one cell plus its spacing apart. When a drag is released, or when the auto-slide
 * coroutine fires, the code decides how many pages to move. setPageIndex then rotates the
 * children's sibling order by that many pages and snaps the content back to its resting offset, so
 * the position never runs off either end. Dragging stops the auto-slide and releasing restarts it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

/* <summary>
 * メインホーム画面バナー処理
 */
public class BannerPageScrollRect : UnityEngine.UI.ScrollRect {
	private float		pageWidth { get; set; }
	private int		prevPageIndex { get; set; }
	private UnityEngine.Coroutine _corBannerImage{ get; set; }

	private PointerEventData	_pointerEvent;
	private bool				_bStillDrag = false;
	private bool				b_run_banner = false;
	
	protected override void Awake ()
	{
		base.Awake();
		
		var layout = content.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		pageWidth = layout.cellSize.x + layout.spacing.x;
	}
	
	public override void OnBeginDrag (PointerEventData eventData)
	{
		_bStillDrag = true;
		_pointerEvent = eventData;
		
		if (_corBannerImage != null)
		{
			StopCoroutine(_corBannerImage);
			_corBannerImage = null;
			
			b_run_banner = false;
		}
		
		base.OnBeginDrag (eventData);
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		_bStillDrag = false;
		
		base.OnEndDrag (eventData);
		
		StopMovement();
		
		// With an even banner count the rest position sits half a page over, so that offset is
		// removed before rounding; e.g. with pageWidth 400 and four banners, x = -150 gives
		// round(-350 / 400) = -1.
		float restX = 0f;
		if (content.GetComponentsInChildren<UnityEngine.UI.Image>().Length % 2 == 0)
			restX = pageWidth * 0.5f;
		int pageIndex = Mathf.RoundToInt((content.anchoredPosition.x - restX) / pageWidth);
		
		// prevPageIndex is always 0 after setPageIndex, so a release short of half a page still
		// turns one page, in the direction of the last pointer movement, when that movement was 5
		// units or more.
		if (pageIndex == prevPageIndex)
		{
			if (Mathf.Abs(eventData.delta.x) >= 5f)
			{
				pageIndex += (int)Mathf.Sign (eventData.delta.x);
			}
		}
		
		setPageIndex(pageIndex);
		
		if (_corBannerImage == null)
			_corBannerImage = StartCoroutine( autoBannerImage() );
		
		_pointerEvent = null;
	}
	
	/// <summary>
	/// A positive pageIndex moves the last pageIndex children to the front and a negative one moves
	/// the first -pageIndex children to the end; e.g. with five banners and pageIndex 2, old
	/// children 3 and 4 land at sibling indices 0 and 1. Each Image found must carry a
	/// MainHomeBannerInfo with its carousel info set.
	/// </summary>
	public void setPageIndex(int pageIndex) {
		UnityEngine.UI.Image[] datas = content.GetComponentsInChildren<UnityEngine.UI.Image>();
		
		int o_idx = 0;
		foreach( UnityEngine.UI.Image n_d in datas ) {
			n_d.GetComponent<MainHomeBannerInfo>()._objMainHomeCarouselInfo._objCarouselOn.SetActive(false);

			if (pageIndex > 0)
			{
				if( o_idx >= datas.Length - pageIndex )
					n_d.transform.SetSiblingIndex(o_idx - (datas.Length - pageIndex));
			}
			else if (pageIndex < 0)
			{
				if( o_idx < pageIndex * -1 )
					n_d.transform.SetAsLastSibling();
			}
			
			++o_idx;
		}
		
		// カルーセル活性
		foreach( UnityEngine.UI.Image n_d in datas ) {
			if( n_d.transform.GetSiblingIndex() == 1) {
				n_d.GetComponent<MainHomeBannerInfo>()._objMainHomeCarouselInfo._objCarouselOn.SetActive(true);
				break;
			}
		}
		
		// 初期化
		pageIndex = 0;
		float destX = pageIndex * pageWidth;
		
		if( datas.Length % 2 == 0 )
			destX += pageWidth * 0.5f;
		
		content.anchoredPosition = new Vector2(destX, content.anchoredPosition.y);
		
		prevPageIndex = pageIndex;
	}
	
	// バナーをページとして加える
	public void SetObjBanner(GameObject objBanner) {
		objBanner.transform.SetParent(content, false);
	}
	
	// バナー自動スライド開始
	public void startAutoBannerImage() {
		if (b_run_banner)
			return;
		_corBannerImage = StartCoroutine( autoBannerImage() );
	}
	
	/// <summary>
	/// The Image list is read once, when the coroutine starts. Every 5 seconds the content slides
	/// left 10 units per 0.01 s until it has covered a full page, then setPageIndex(-1) sends the
	/// first banner to the end and snaps back.
	/// </summary>
	private IEnumerator autoBannerImage() {
		if (b_run_banner)
			yield break;
		
		UnityEngine.UI.Image[] datas = content.GetComponentsInChildren<UnityEngine.UI.Image>();

		b_run_banner = true;
		while(true) {
			yield return new WaitForSeconds(5.0f);
			
			float start_dest_x = 0f;
			if( datas.Length % 2 == 0 )
				start_dest_x += pageWidth * 0.5f;
			
			float dest_x = 0f;
			while(true) {
				
				yield return new WaitForSeconds(0.01f);
				
				dest_x -= 10f;
				content.anchoredPosition = new Vector2(start_dest_x + dest_x, content.anchoredPosition.y);

				if ( -dest_x >= pageWidth )
				{
					setPageIndex(prevPageIndex - 1);
					break;
				}
			}
		}
	}
	
	private void OnApplicationPause(bool isPause) {
		if (!isPause && _bStillDrag && _pointerEvent != null) {
			OnEndDrag(_pointerEvent);		
		}
	}
}
