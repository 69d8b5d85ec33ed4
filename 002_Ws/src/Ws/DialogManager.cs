/*
 * A singleton that opens stacked message dialogs on the overlay canvas and reports whether any
 * dialog is open or loading. Every ShowDialog overload ends in open, which creates a
 * BasicMessageDialog from its type-named prefab and adds it to _dialogs. Update destroys the
 * dialogs whose IsOpened is false and then runs updateDeplicate for the dedicated dialogs.
 * IsActive and IsLoading combine _dialogs with the state kept by the other parts of this class,
 * and ForceCloseDialog clears the message dialogs and the dedicated dialogs together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ws
{
	/// <summary>
	/// ダイアログ管理.
	/// メッセージダイアログ(BasicMessageDialog)を重ねて開き、閉じたら破棄する.
	/// 各種の専用ダイアログ(DialogManager.Show.cs)も開いている間はここで保持する.
	/// </summary>
	public partial class DialogManager : SingletonMonoBehaviour<DialogManager>
	{
		/// <summary>
		/// ボタン構成. ボタン ID は左から 0, 1, 2.
		/// </summary>
		public enum TemplateType
		{
			OkOnly,			// OK
			CancelOk,		// キャンセル, OK
			NoYes,			// いいえ, はい
			CancelNoYes,	// キャンセル, いいえ, はい
			Button1,		// ボタン 1 つ(文言は buttonTexts)
			Single,			// ボタン無し
		}

		/// <summary>
		/// ウィンドウの大きさ(高さ).
		/// </summary>
		public enum SizeType
		{
			Default,
			Small,
			Large,
			Size4x2,		// アイコン 4x2 並び
		}

		/// <summary>
		/// ダイアログに並べるアイコン.
		/// </summary>
		public class IconInfo
		{
			public Sprite[] spriteList;
		}

		/// <summary>
		/// Default window height for each SizeType, used when ShowDialog gets no positive height.
		/// Every SizeType needs an entry here, or the lookup throws.
		/// </summary>
		static readonly Dictionary<SizeType, int> HEIGHT_TBL = new Dictionary<SizeType, int> {
			{ SizeType.Default, 500 },
			{ SizeType.Small, 350 },
			{ SizeType.Large, 1100 },
			{ SizeType.Size4x2, 800 },
		};

		/// <summary>
		/// 開いているダイアログ. 閉じ終わったものは Update で破棄する.
		/// </summary>
		List<BasicMessageDialog> _dialogs = new List<BasicMessageDialog>();

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
		}

		void Update()
		{
			// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
			for( int i = _dialogs.Count - 1; i >= 0; --i )
			{
				if( !_dialogs[ i ].IsOpened )
				{
					// Destroys the whole GameObject, not just the dialog component.
					Destroy( _dialogs[ i ].gameObject );
					_dialogs.RemoveAt( i );
				}
			}
			// Dedicated dialogs and _others are pruned in the same frame as the message dialogs.
			updateDeplicate();
		}

		/// <summary>
		/// メッセージダイアログを開く. callback には押されたボタン ID が渡る.
		/// width, height が 0 なら size の大きさ.
		/// </summary>
		public void ShowDialog( string message, TemplateType type = TemplateType.OkOnly, string ddTitle = "", Action<int> callback = null,
			int width = 0, int height = 0, SizeType size = SizeType.Default, string[] buttonTexts = null, IconInfo iconInfo = null,
			MessageDialog.Option option = null, GameObject[] append = null )
		{
			string[] buttons = buttonTexts;
			// Every template uses 0 here except Single. Single gets no buttons and -1, the same
			// value the string-array overload passes when canClose is false.
			int backKey = 0;
			switch( type )
			{
			// Buttons passed in buttonTexts take priority over the default captions through ??;
			// only Single ignores them.
			case TemplateType.OkOnly:		buttons = buttons ?? new string[] { "OK" }; break;
			case TemplateType.CancelOk:		buttons = buttons ?? new string[] { "キャンセル", "OK" }; break;
			case TemplateType.NoYes:		buttons = buttons ?? new string[] { "いいえ", "はい" }; break;
			case TemplateType.CancelNoYes:	buttons = buttons ?? new string[] { "キャンセル", "いいえ", "はい" }; break;
			case TemplateType.Button1:		buttons = buttons ?? new string[] { "OK" }; break;
			case TemplateType.Single:		buttons = new string[ 0 ]; backKey = -1; break;
			}
			// A positive height overrides the size table. For example, height 0 with Small gives
			// 350, while height 600 gives 600 whatever the size.
			BasicMessageDialog dialog = open( message, buttons, ddTitle, callback, height > 0 ? height : HEIGHT_TBL[ size ], backKey, option, append );
			// Width is applied after open and changes only the RectTransform's x size, keeping the
			// height that open set.
			if( width > 0 )
			{
				RectTransform rt = dialog.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2( width, rt.sizeDelta.y );
			}
			if( iconInfo != null )
			{
				dialog.SetIconList( iconInfo.spriteList );
			}
		}

		public void ShowDialog( string message, TemplateType type, string title, Action<int> callback, int width, int height, SizeType size,
			IconInfo iconInfo, MessageDialog.Option option, GameObject[] appendage )
		{
			ShowDialog( message, type, title, callback, width, height, size, null, iconInfo, option, appendage );
		}

		public void ShowDialog( string message, TemplateType type, string title, Action<int> callback, int width, int height, SizeType size,
			GameObject[] appendContent )
		{
			ShowDialog( message, type, title, callback, width, height, size, null, null, null, appendContent );
		}

		public void ShowDialog( string msg, TemplateType type, string title, UnityEngine.Events.UnityAction<int> callback, int layer, int index, SizeType sizeType,
			string[] buttonTexts, IconInfo icon, MessageDialog.Option option, GameObject[] exRoot, Action<int> callbackAnswer )
		{
			// Merges the UnityAction callback and callbackAnswer into one Action; both run,
			// callback first. Width and height are passed as 0, so sizeType alone decides the
			// height.
			ShowDialog( msg, type, title, id => {
				if( callback != null ) callback( id );
				if( callbackAnswer != null ) callbackAnswer( id );
			}, 0, 0, sizeType, buttonTexts, icon, option, exRoot );
		}

		/// <summary>
		/// ボタン文言を指定して開く. canClose が false なら戻るキーでは閉じない.
		/// </summary>
		public void ShowDialog( string message, string[] buttons, string title = "", Action<int> callback = null, int defaultFocus = 0,
			SizeType size = SizeType.Default, MessageDialog.Option option = null, bool canClose = true )
		{
			// defaultFocus is passed in the backKey slot and becomes -1 when canClose is false.
			open( message, buttons, title, callback, HEIGHT_TBL[ size ], canClose ? defaultFocus : -1, option, null );
		}

		/// <summary>
		/// ボタン文言を指定して開く. 押されたボタンの SE(seLabels)を鳴らす.
		/// </summary>
		public void ShowDialog( string message, string[] buttons, string title, Action<int> callback, int width, int height, SizeType size,
			string[] seLabels = null )
		{
			// Routes through Button1 so the given buttons are used as they are.
			ShowDialog( message, TemplateType.Button1, title, id => {
				// The ID is range-checked before indexing seLabels, so -1 or an ID past a shorter
				// list plays no SE. The SE plays before the caller's callback.
				if( seLabels != null && id >= 0 && id < seLabels.Length ) USnd.AudioManager.Play( seLabels[ id ] );
				if( callback != null ) callback( id );
			}, width, height, size, buttons );
		}

		BasicMessageDialog open( string message, string[] buttons, string title, Action<int> callback, int height, int backKey,
			MessageDialog.Option option, GameObject[] append )
		{
			BasicMessageDialog dialog = instantiate<BasicMessageDialog>();
			// The dialog is added before Open, so Update tracks it from the start.
			_dialogs.Add( dialog );
			dialog.Open( message, buttons, title, callback, height, backKey, true, option, append );
			return dialog;
		}

		/// <summary>
		/// ダイアログの部品(型名の prefab)を上のキャンバスに作る.
		/// </summary>
		T instantiate<T>() where T : Component
		{
			// The prefab must be in a Resources folder under exactly the component's type name,
			// for example BasicMessageDialog.
			GameObject prefab = Resources.Load<GameObject>( typeof( T ).Name );
			GameObject canvas = CanvasManager.Instance.GetCanvas( CanvasManager.CANVAS_ID.Overlap );
			// With no overlay canvas the dialog is created at the scene root. worldPositionStays
			// false keeps the prefab's local layout.
			GameObject go = Instantiate( prefab, canvas != null ? canvas.transform : null, false );
			// The last sibling draws on top, so newer dialogs cover older ones.
			go.transform.SetAsLastSibling();
			return go.GetComponent<T>();
		}

		/// <summary>
		/// ダイアログを開いているか.
		/// </summary>
		public bool IsActive()
		{
			foreach( BasicMessageDialog dialog in _dialogs )
			{
				if( dialog.IsOpened )
				{
					return true;
				}
			}
			// Open message dialogs are checked first; only if none is open are the dedicated
			// dialogs and _others consulted.
			return isActiveDeplicate();
		}

		/// <summary>
		/// 開いた直後の準備中か.
		/// </summary>
		public bool IsLoading()
		{
			// Only master-card loading and message dialogs count here; dedicated dialogs still
			// loading in openDeplicateProc do not.
			if( _isLoadingMasterCard )
			{
				return true;
			}
			foreach( BasicMessageDialog dialog in _dialogs )
			{
				if( dialog.IsLoading )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 開いているダイアログを全て即座に破棄する.
		/// </summary>
		public void ForceCloseDialog()
		{
			foreach( BasicMessageDialog dialog in _dialogs )
			{
				// Destroy takes effect at the end of the frame, and the list is cleared right
				// after, so Update never sees these entries again.
				Destroy( dialog.gameObject );
			}
			_dialogs.Clear();
			closeAllDeplicate();
		}

		public void Reset()
		{
			// Shares its name with Unity's editor Reset message, so the editor can also call it
			// when the component is reset.
			ForceCloseDialog();
		}
	}
}
