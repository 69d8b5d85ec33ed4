/*
 * Shows a wait spinner on one of two UI canvases, optionally over a full-screen invisible panel
 * that swallows input, and cycles Tips text from master data while waiting. Awake builds the
 * blocker and spinner once, hidden under the FG canvas. StartSpinner re-parents both to the chosen
 * canvas and places the spinner, and StopSpinner hides them. Setup builds the Tips window lazily,
 * StartTips runs a coroutine that swaps its text every TIPS_SEC seconds, and Reset stops both.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Ws
{
	/// <summary>
	/// くるくる(処理待ち表示)管理.
	/// 指定キャンバスの指定位置にくるくるを出し、必要なら全面の板で入力を止める.
	/// 待ち時間に Tips(マスターの題と本文)を順に表示する.
	/// </summary>
	public class SpinnerManager : SingletonMonoBehaviour<SpinnerManager>
	{
		/// <summary>
		/// くるくるの表示位置.
		/// </summary>
		public enum PosType
		{
			Center,
			RightBottom,
		}

		/// <summary>
		/// くるくるを出すキャンバス.
		/// </summary>
		public enum CanvasID
		{
			Fore,
			Overlap,
		}

		const float TIPS_SEC = 5f;		// Tips 1 件の表示秒数

		GameObject _blocker;
		GameObject _spinner;
		GameObject _tips;
		Text _tipsText;
		Coroutine _tipsProc;

		public bool IsBusy { get; private set; }
		public bool TipsBusy { get; private set; }

		void Awake()
		{
			// When SetupUniqueComponent reports false, nothing is built, so the blocker and
			// spinner stay null on that instance.
			if( !SetupUniqueComponent() )
			{
				return;
			}
			_blocker = createObject( "SpinnerBlocker" );
			RectTransform rt = (RectTransform)_blocker.transform;
			// Anchors 0..1 with a zero sizeDelta stretch the blocker over the whole canvas. Its
			// clear Image is invisible but still a raycast target, which is what catches taps.
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.sizeDelta = Vector2.zero;
			_blocker.AddComponent<Image>().color = Color.clear;
			_spinner = createObject( "Spinner" );
			_spinner.AddComponent<Image>();
		}

		GameObject createObject( string name )
		{
			GameObject go = new GameObject( name, typeof( RectTransform ) );
			go.SetActive( false );
			// Every object starts under the Fore canvas; StartSpinner moves the blocker and
			// spinner each time it runs.
			setCanvas( go, CanvasID.Fore );
			return go;
		}

		void setCanvas( GameObject go, CanvasID canvasId )
		{
			// Fore maps to the FG canvas and Overlap to Overlap2. If the canvas is missing, the
			// object keeps its current parent.
			GameObject canvas = CanvasManager.Instance.GetCanvas( canvasId == CanvasID.Overlap ? CanvasManager.CANVAS_ID.Overlap2 : CanvasManager.CANVAS_ID.FG );
			if( canvas != null )
			{
				go.transform.SetParent( canvas.transform, false );
				// Being the last sibling makes it draw above everything already on the canvas,
				// including things added since the last call.
				go.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// マスターデータ読み込み後の準備: Tips の表示板を作る.
		/// </summary>
		public void Setup()
		{
			if( _tips != null )
			{
				return;
			}
			_tips = createObject( "TipsWindow" );
			_tipsText = _tips.AddComponent<Text>();
		}

		public void StartSpinner( PosType pos = PosType.Center, bool isBlock = true )
		{
			StartSpinner( CanvasID.Fore, pos, isBlock );
		}

		public void StartSpinner( CanvasID canvasId, PosType pos, bool isBlock = true )
		{
			setCanvas( _blocker, canvasId );
			setCanvas( _spinner, canvasId );
			RectTransform rt = (RectTransform)_spinner.transform;
			// The pivot equals the anchor, so a zero anchoredPosition sits flush: either centred,
			// or with the spinner's bottom-right corner on the canvas corner.
			Vector2 anchor = pos == PosType.Center ? new Vector2( 0.5f, 0.5f ) : new Vector2( 1f, 0f );
			rt.anchorMin = anchor;
			rt.anchorMax = anchor;
			rt.pivot = anchor;
			rt.anchoredPosition = Vector2.zero;
			_blocker.SetActive( isBlock );
			_spinner.SetActive( true );
			IsBusy = true;
		}

		public void StopSpinner()
		{
			_blocker.SetActive( false );
			_spinner.SetActive( false );
			IsBusy = false;
		}

		/// <summary>
		/// 指定の Tips を順に繰り返し表示する.
		/// </summary>
		public void StartTips( uint[] tipsIds )
		{
			StopTips();
			// Setup builds the window on first use, so StartTips works without an earlier Setup
			// call.
			Setup();
			TipsBusy = true;
			_tips.SetActive( true );
			_tipsProc = StartCoroutine( tipsProc( tipsIds ) );
		}

		IEnumerator tipsProc( uint[] tipsIds )
		{
			// The index wraps by modulo: with 3 ids it shows 0, 1, 2, 0, ... until StopTips ends
			// the coroutine.
			for( int i = 0; ; i = ( i + 1 ) % tipsIds.Length )
			{
				MasterTips tips = MasterData.Tips[ (int)tipsIds[ i ] ];
				_tipsText.text = tips.Title + "\n" + tips.Message;
				yield return new WaitForSeconds( TIPS_SEC );
			}
		}

		public void StopTips()
		{
			if( _tipsProc != null )
			{
				StopCoroutine( _tipsProc );
				_tipsProc = null;
			}
			if( _tips != null )
			{
				_tips.SetActive( false );
			}
			TipsBusy = false;
		}

		/// <summary>
		/// くるくると Tips を消す.
		/// </summary>
		public void Reset()
		{
			StopTips();
			StopSpinner();
		}
	}
}
