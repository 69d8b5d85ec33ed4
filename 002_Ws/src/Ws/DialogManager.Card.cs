/*
 * Opens card detail views. One is a user-card popup built from its prefab, which can first animate
 * a card changing from one state to another. The other is a master-card dialog loaded
 * asynchronously from an asset bundle. The latest user-card popup is kept in _userCardPopup so the
 * skip query and the skip request reach it, and it is registered in _others so IsActive reports it
 * while it is open. _isLoadingMasterCard is true from ShowMasterCard until the dialog has been
 * instantiated and set up, and IsLoading reports it during that time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws.WorkData.Common;

namespace Ws
{
	/// <summary>
	/// ダイアログ管理: カードの詳細.
	/// </summary>
	public partial class DialogManager
	{
		/// <summary>
		/// Holds only the most recently opened user card popup, so skip calls always target that
		/// one.
		/// </summary>
		UserCardDetailInfoPopup _userCardPopup;
		bool _isLoadingMasterCard;

		/// <summary>
		/// ユーザーのカードの詳細. 閉じたら callback にポップアップ(押されたボタン, お気に入りの変化)が渡る.
		/// </summary>
		public void ShowUserCard( CardWork card, Action<UserCardDetailInfoPopup> callback = null, UserCardDetailInfoPopup.EditMode mode = UserCardDetailInfoPopup.EditMode.Normal )
		{
			openUserCard( card, null, mode, callback, null, null );
		}

		/// <summary>
		/// カードが before から after になる演出をしてから詳細を見せる. 演出が終わったら directionEnd を呼ぶ.
		/// </summary>
		public void ShowUserCard( CardWork before, CardWork after, Action<UserCardDetailInfoPopup> callback = null, Action directionEnd = null, Dictionary<string, object> option = null )
		{
			openUserCard( before, after, UserCardDetailInfoPopup.EditMode.Normal, callback, directionEnd, option );
		}

		void openUserCard( CardWork before, CardWork after, UserCardDetailInfoPopup.EditMode mode, Action<UserCardDetailInfoPopup> callback, Action directionEnd, Dictionary<string, object> option )
		{
			UserCardDetailInfoPopup popup = instantiate<UserCardDetailInfoPopup>();
			_userCardPopup = popup;
			// The null check makes a destroyed popup count as closed under Unity's overloaded null
			// comparison, so updateDeplicate can drop this entry.
			_others.Add( () => popup != null && popup.IsOpened );
			popup.Open( before, after, mode, callback, directionEnd, option );
		}

		/// <summary>
		/// カードの演出を飛ばせるか.
		/// </summary>
		public bool IsEnableSkipUserCard()
		{
			return _userCardPopup != null && _userCardPopup.IsEnableSkip;
		}

		public void SkipUserCard()
		{
			if( _userCardPopup != null )
			{
				_userCardPopup.Skip();
			}
		}

		/// <summary>
		/// マスターのカードの詳細(図鑑のダイアログ). isGet は入手済みか.
		/// </summary>
		public void ShowMasterCard( uint cardId, bool isGet )
		{
			_isLoadingMasterCard = true;
			StartCoroutine( masterCardProc( cardId, isGet ) );
		}

		IEnumerator masterCardProc( uint cardId, bool isGet )
		{
			AssetBundles.AssetBundleLoadAssetOperation op = AsBundleManager.LoadAssetAsync( DTDataManager.BUNDLE_PATH_DT_SUB, DTDataManager.ASSET_DT_DIALOG_DETAIL, typeof( GameObject ) );
			yield return op;
			DTDialogDetailObj dialog = Instantiate( op.GetAsset<GameObject>() ).GetComponent<DTDialogDetailObj>();
			dialog.SetUp( cardId, isGet );
			// The dialog goes to healProc with no callback, so it is tracked in _others and
			// deleted once it has closed.
			StartCoroutine( healProc( dialog, false, null ) );
			_isLoadingMasterCard = false;
		}
	}
}
