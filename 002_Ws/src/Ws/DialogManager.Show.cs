/*
 * Opens the dedicated dialogs and keeps the bookkeeping that IsActive relies on. Tournament
 * dialogs are keyed by TYPE_DEPLICATE in _deplicates. showDeplicate reserves the key with a null
 * value, and openDeplicateProc then loads the prefab from the tournament bundle, initialises it,
 * stores it and opens it. updateDeplicate runs every Update, deletes each dialog once it has fully
 * closed and frees its key. Other dialogs are tracked as predicates in _others that return true
 * while the dialog is open. Heal dialogs go through healProc, which opens the dialog, waits for it
 * to close, runs the result callback and then deletes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws.WorkData;

namespace Ws
{
	/// <summary>
	/// ダイアログ管理: 専用ダイアログ.
	/// 大会ダイアログ(TYPE_DEPLICATE)は種類ごとに 1 つだけ開き、閉じたら破棄する.
	/// </summary>
	public partial class DialogManager
	{
		/// <summary>
		/// 種類ごとに 1 つだけ開くダイアログ.
		/// </summary>
		public enum TYPE_DEPLICATE
		{
			TMDialogMatching,
			TMDialogHistory,
			TMDialogHistoryNormal,
			TMDialogRankFinal,
			TMDialogRewardList,
			TMDialogSchedule,
			TMDialogWatch,
			TMDialogGachaNotice,
		}

		/// <summary>
		/// カード所持数超過の確認結果.
		/// </summary>
		public enum CARDOVER_RESULT
		{
			None,			// 未回答(閉じられた)
			NoProblem,		// 超過していない
			Over,			// 超過している
		}

		/// <summary>
		/// サポート確認のボタン ID.
		/// </summary>
		public enum SupportConfirmButtonType
		{
			/// <summary>
			/// Declaration order gives the IDs: CANCEL is 0 and SUPPORT is 1. These match the
			/// left-to-right button IDs of the CancelOk template used by ShowSupportConfirm.
			/// </summary>
			CANCEL,
			SUPPORT,
		}

		// 種類ごとの prefab 名(大会アセットバンドル内)
		static readonly Dictionary<TYPE_DEPLICATE, string> DEPLICATE_ASSET = new Dictionary<TYPE_DEPLICATE, string> {
			{ TYPE_DEPLICATE.TMDialogMatching, TMDataManager.ASSET_TM_DIALOG_MATCHING },
			{ TYPE_DEPLICATE.TMDialogHistory, TMDataManager.ASSET_TM_DIALOG_HISTORY },
			{ TYPE_DEPLICATE.TMDialogHistoryNormal, TMDataManager.ASSET_TM_DIALOG_HISTORY_NORMAL },
			{ TYPE_DEPLICATE.TMDialogRankFinal, TMDataManager.ASSET_TM_DIALOG_RANK_FINAL },
			{ TYPE_DEPLICATE.TMDialogRewardList, TMDataManager.ASSET_TM_DIALOG_REWARD_LIST },
			{ TYPE_DEPLICATE.TMDialogSchedule, TMDataManager.ASSET_TM_DIALOG_SCHEDULE },
			{ TYPE_DEPLICATE.TMDialogWatch, TMDataManager.ASSET_TM_DIALOG_WATCH },
			{ TYPE_DEPLICATE.TMDialogGachaNotice, TMDataManager.ASSET_TM_DIALOG_GACHA_NOTICE },
		};

		/// <summary>
		/// 開いている専用ダイアログ. 読み込み中は null.
		/// </summary>
		Dictionary<TYPE_DEPLICATE, DialogBase> _deplicates = new Dictionary<TYPE_DEPLICATE, DialogBase>();

		/// <summary>
		/// 開いているその他のダイアログ(開いている間 true を返す).
		/// </summary>
		List<Func<bool>> _others = new List<Func<bool>>();

		/// <summary>
		/// Each public entry point maps to one type; a request for a type that is already open or
		/// still loading is ignored.
		/// </summary>
		public void ShowDialogTMMatching( bool isTournament ) { showDeplicate( TYPE_DEPLICATE.TMDialogMatching, isTournament ); }
		public void ShowDialogTMHistory( bool isTournament )
		{
			// Tournament and normal history are separate keys, so one of each may be open at the
			// same time.
			showDeplicate( isTournament ? TYPE_DEPLICATE.TMDialogHistory : TYPE_DEPLICATE.TMDialogHistoryNormal, isTournament );
		}
		public void ShowDialogTMRankFinal( bool isTournament ) { showDeplicate( TYPE_DEPLICATE.TMDialogRankFinal, isTournament ); }
		public void ShowDialogTMRewardList( bool isTournament ) { showDeplicate( TYPE_DEPLICATE.TMDialogRewardList, isTournament ); }
		public void ShowDialogTMSchedule( bool isTournament ) { showDeplicate( TYPE_DEPLICATE.TMDialogSchedule, isTournament ); }
		public void ShowDialogTMWatch( bool isTournament ) { showDeplicate( TYPE_DEPLICATE.TMDialogWatch, isTournament ); }
		public void ShowDialogTMGachaNotice( bool isTournament = false ) { showDeplicate( TYPE_DEPLICATE.TMDialogGachaNotice, isTournament ); }

		void showDeplicate( TYPE_DEPLICATE type, bool isTournament )
		{
			// The key alone blocks a second open, even while its value is still the null loading
			// placeholder.
			if( _deplicates.ContainsKey( type ) )
			{
				return;
			}
			// The null placeholder reserves the slot before the asynchronous load, so repeat calls
			// during loading are rejected. updateDeplicate skips null entries, so the placeholder
			// is not removed early.
			_deplicates.Add( type, null );
			StartCoroutine( openDeplicateProc( type, isTournament ) );
		}

		IEnumerator openDeplicateProc( TYPE_DEPLICATE type, bool isTournament )
		{
			// Every TYPE_DEPLICATE value needs an entry in DEPLICATE_ASSET. A missing key throws
			// KeyNotFoundException, the coroutine stops, and the placeholder stays, blocking that
			// type.
			AssetBundles.AssetBundleLoadAssetOperation op = AsBundleManager.LoadAssetAsync( TMDataManager.BUNDLE_PATH_TM_BASE, DEPLICATE_ASSET[ type ], typeof( GameObject ) );
			yield return op;
			GameObject go = Instantiate( op.GetAsset<GameObject>() );
			DialogBase dialog = go.GetComponent<DialogBase>();
			yield return dialog.Init();
			// The dialog replaces the placeholder only after Init has finished, which is what ends
			// the wait in CloseDialogDeplicate.
			_deplicates[ type ] = dialog;
			yield return dialog.Open( true, isTournament );
		}

		/// <summary>
		/// Returns true while the dialog is loading as well as while it is open.
		/// </summary>
		public bool IsActiveDeplicate( TYPE_DEPLICATE type )
		{
			return _deplicates.ContainsKey( type );
		}

		/// <summary>
		/// 専用ダイアログを閉じて破棄する.
		/// </summary>
		public IEnumerator CloseDialogDeplicate( TYPE_DEPLICATE type, bool isSE = true )
		{
			// Waits while the type still holds its null placeholder, so a close requested right
			// after opening takes effect once the dialog exists. If the type is not present at
			// all, the wait ends at once and nothing is closed.
			yield return new WaitWhile( () => _deplicates.ContainsKey( type ) && _deplicates[ type ] == null );
			DialogBase dialog;
			if( _deplicates.TryGetValue( type, out dialog ) )
			{
				// This only closes the dialog; deletion and key removal happen later in
				// updateDeplicate, once isOpen and isOpenProcess are both false.
				yield return dialog.Close( isSE );
			}
		}

		/// <summary>
		/// 閉じ終わった専用ダイアログを破棄する.
		/// </summary>
		void updateDeplicate()
		{
			// Iterates over a copy of the keys because entries are removed inside the loop, which
			// would break an enumeration of the live Keys collection.
			foreach( TYPE_DEPLICATE type in new List<TYPE_DEPLICATE>( _deplicates.Keys ) )
			{
				DialogBase dialog = _deplicates[ type ];
				// Null entries are still loading and are left in place.
				if( dialog != null && !dialog.isOpen && !dialog.isOpenProcess )
				{
					dialog.Delete();
					_deplicates.Remove( type );
				}
			}
			// Drops predicates that report closed, so _others does not keep growing with every
			// dialog opened.
			_others.RemoveAll( isOpen => !isOpen() );
		}

		bool isActiveDeplicate()
		{
			// A loading placeholder already counts as active because only the key count is
			// checked.
			return _deplicates.Count > 0 || _others.Exists( isOpen => isOpen() );
		}

		void closeAllDeplicate()
		{
			foreach( DialogBase dialog in _deplicates.Values )
			{
				if( dialog != null )
				{
					dialog.Delete();
				}
			}
			_deplicates.Clear();
		}

		//=========================================================================

		/// <summary>
		/// 報酬の獲得ダイアログ.
		/// </summary>
		public void ShowItemGet( ItemGetDialog.RewardItem[] rewards, string explainStr, string title, Action callback = null, bool isTournament = false )
		{
			ItemGetDialog dialog = instantiate<ItemGetDialog>();
			// The lambda captures the dialog, so IsActive sees it until IsOpen turns false;
			// updateDeplicate then removes the entry.
			_others.Add( () => dialog.IsOpen );
			dialog.Open( title, explainStr, rewards, callback, isTournament );
		}

		public void ShowItemGet( Ws.WorkData.Common.RewardWork[] rewards, string message, string title, Action callback = null, bool isTournament = false )
		{
			ItemGetDialog dialog = instantiate<ItemGetDialog>();
			_others.Add( () => dialog.IsOpen );
			dialog.Open( title, message, rewards, callback, isTournament );
		}

		public void ShowItemGet( Ws.WorkData.Common.RewardWork reward, string message, string title )
		{
			// Wraps the single reward in a one-element array and leaves the rest at the defaults:
			// no callback and not tournament.
			ShowItemGet( new Ws.WorkData.Common.RewardWork[] { reward }, message, title );
		}

		/// <summary>
		/// 並び替え/絞り込みポップアップ.
		/// </summary>
		public void ShowSortFilter( Constants.Card.SORT sort, List<Constants.Card.SORT> sortList, Dictionary<Constants.Card.FILTER, List<object>> filterDic, Action<SortFilterPopup> callback )
		{
			SortFilterPopup popup = instantiate<SortFilterPopup>();
			_others.Add( () => popup.IsOpened );
			popup.Show( sort, sortList, filterDic, callback );
		}

		/// <summary>
		/// カード所持数が上限を超えていないか確認し、超えていれば知らせる.
		/// </summary>
		public void ShowCardOverDialog( Action<CARDOVER_RESULT> callback, bool isTournament = false )
		{
			// A count equal to CardMax passes. For example, 200 cards with CardMax 200 gives
			// NoProblem synchronously without opening a dialog.
			if( Work.User.Cards.Count <= Work.User.CardMax )
			{
				callback( CARDOVER_RESULT.NoProblem );
				return;
			}
			MessageDialog.Option option = new MessageDialog.Option( MessageDialog.Option.Default ) { isTournament = isTournament };
			// Whichever way the dialog is answered, the callback receives Over; this method never
			// passes None.
			ShowDialog( "カードの所持数が上限を超えています。", TemplateType.OkOnly, string.Empty, id => callback( CARDOVER_RESULT.Over ),
				option: option );
		}

		/// <summary>
		/// サポート(応援)の確認. SupportConfirmButtonType の ID を返す.
		/// </summary>
		public void ShowSupportConfirm( Ws.WorkData.Common.OtherUserWork user, bool bEntry, Action<int> callback, bool isTournament = false, bool bShowCheck = true )
		{
			MessageDialog.Option option = new MessageDialog.Option( MessageDialog.Option.Default ) { isTournament = isTournament };
			// The callback gets the raw button ID, which lines up with SupportConfirmButtonType: 0
			// is CANCEL and 1 is SUPPORT.
			ShowDialog( user.TeamName, TemplateType.CancelOk, string.Empty, callback, option: option );
		}

		//=========================================================================
		// 回復ダイアログ

		public void ShowNBHealSelect( Constants.Menu.Match.CostType costType, List<NBDialogHealManager.TYPE_HEAL_SELECT> listTypeDisp, uint costValue, uint paramValue,
			Action<NBDialogHealManager.TYPE_HEAL_SELECT> callback, bool isTournament, bool bEnough, bool isActiveToStore )
		{
			NBDialogHealSelectObj dialog = instantiate<NBDialogHealSelectObj>();
			// Set runs before healProc calls Init; the selection is read from the dialog only
			// after it has closed.
			dialog.Set( costType, listTypeDisp, costValue, paramValue, bEnough, isActiveToStore );
			StartCoroutine( healProc( dialog, isTournament, () => callback( dialog.GetTypeSelect() ) ) );
		}

		public void ShowNBHealConfirm( Constants.Menu.Match.CostType costType, uint costValue, uint paramValue, NBDialogHealManager.TYPE_HEAL_SELECT typeSelect,
			Action<NBDialogHealConfirmObj.TYPE_BUTTON, uint> callback, bool isTournament )
		{
			NBDialogHealConfirmObj dialog = instantiate<NBDialogHealConfirmObj>();
			dialog.Set( costType, costValue, paramValue, typeSelect );
			// The pressed button and the consume count are both read only after the dialog has
			// finished closing.
			StartCoroutine( healProc( dialog, isTournament, () => callback( dialog.GetTypeButton(), dialog.GetConsumeNum() ) ) );
		}

		public void ShowNBHealResult( NBDialogHealManager.TYPE_HEAL_SELECT typeSelect, uint valueHeal, uint numConsume, bool isTournament )
		{
			NBDialogHealResultObj dialog = instantiate<NBDialogHealResultObj>();
			dialog.Set( typeSelect, valueHeal, numConsume );
			StartCoroutine( healProc( dialog, isTournament, null ) );
		}

		public void ShowDialogNBHealDiable( Action<NBDialogHealDisableObj.TYPE_BUTTON> callback, bool isTournament )
		{
			NBDialogHealDisableObj dialog = instantiate<NBDialogHealDisableObj>();
			StartCoroutine( healProc( dialog, isTournament, () => callback( dialog.GetTypeButton() ) ) );
		}

		/// <summary>
		/// 開いて、閉じたら結果を返して破棄する.
		/// </summary>
		IEnumerator healProc( DialogBase dialog, bool isTournament, Action onClosed )
		{
			// This local flag is captured by the _others predicate. It stays true through opening,
			// closing and the callback, and turns false only after Delete.
			bool open = true;
			_others.Add( () => open );
			yield return dialog.Init();
			yield return dialog.Open( true, isTournament );
			// Waits until the dialog is no longer open and its closing process has also ended, so
			// the callback sees the final state.
			yield return new WaitWhile( () => dialog.isOpen || dialog.isCloseProcess );
			if( onClosed != null )
			{
				onClosed();
			}
			// Delete comes after the callback so the callback can still read values from the
			// dialog.
			dialog.Delete();
			open = false;
		}
	}
}
