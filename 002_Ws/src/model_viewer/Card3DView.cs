/*
 * Shows a card as a 3D object by loading its background and player textures and passing both to
 * the card component. OnChangeCard starts two asynchronous loads under a new request number. Each
 * callback stores its texture and raises its own flag. RequestLoadTexture applies the images only
 * after both flags are set. Callbacks from an older request are dropped, and assets missing from
 * the manifest are reported in the error texts.
 */
namespace model_viewer
{
	using model3d;
	using UnityEngine;
	using System;
	using UnityEngine.UI;
    using Ws;
    using AssetBundles;

	public class Card3DView : ViewBase
	{
		[SerializeField] Card3DComponent	mCard3DComponent;
		[SerializeField] RuntimeAnimatorController mCardAnimatorSrc;

		// ロード失敗用エラー
		[SerializeField] Text mErrorTitle;
		[SerializeField] Text mErrorText;

		private readonly string ERROR_MANIFEST_TITLE_TEXT = "Manifestに登録されていないアセット";
		private readonly string ERROR_LOAD_TITLE_TEXT	  = "テクスチャ読み込みエラー";

		private readonly string ANIMATOR_TRIGGER = "EnterLeft";
		private readonly string CARD_LAYER_NAME	 = "UI";

		// カードをロードしてキャッシュしておくもの
		private Texture2D		   			mCardBgTex;
		private Texture2D		   			mCardPlayerTex;
		private bool 			   			mCardBgLoaded     = false;
		private bool 			   			mCardPlayerLoaded = false;

		/// <summary>
		/// Incremented for each real load. A callback that captured an older number ignores its
		/// result, so a slow earlier load cannot overwrite a newer card.
		/// </summary>
		private int							mLoadRequestId = 0;

		// 前回ロードした時のパラメータ
		private CardParam					mCardParam;
		
		private void OnEnable ()
		{
      		// Replays the entry animation each time the view is re-enabled.
      		var animator = mCard3DComponent.gameObject.GetComponentInChildren< Animator >();
      		if( animator != null ) 
      		{
            	animator.SetTrigger( ANIMATOR_TRIGGER );
		    }
		}

		private void Start()
		{
			// UIレイヤーを代入する
			var child = mCard3DComponent.transform.GetComponentsInChildren< Transform >( true );
			foreach( var obj in child )
			{
				// Every child, including inactive ones, is moved to the UI layer.
				obj.gameObject.layer = LayerMask.NameToLayer( CARD_LAYER_NAME );
			}

			mCard3DComponent.gameObject.AddComponent< RectTransform >();

			mCard3DComponent.transform.localScale = new Vector3( 96f, 96f, 1f );
			mCard3DComponent.transform.localPosition = new Vector3( 0f, 128f, -100f );

            var animator = mCard3DComponent.gameObject.GetComponentInChildren< Animator >();
            animator.runtimeAnimatorController = mCardAnimatorSrc;
            animator.SetTrigger( ANIMATOR_TRIGGER );

			mCardParam = new CardParam();
			// A cardId of -1 is a starting value that CardParam.IsChange compares against on the
			// first request.
			mCardParam.cardId = -1;
		}

		public override 
		void OnChangeCard( CardParam param, Action< CardParam > loaded = null )
		{
			var card = MasterData.Card[ param.cardId ];
			// When nothing has changed, the caller gets the stored parameters at once and nothing
			// is reloaded.
			if( !CardParam.IsChange( mCardParam, param ) )
			{
				if( loaded != null ){ loaded.Invoke( mCardParam ); }
				return;	
			}

			var requestId = ++mLoadRequestId;
			mCardBgLoaded     = false;
			// Both flags are cleared so the new card is shown only after both of its textures have
			// arrived.
			mCardPlayerLoaded = false;

			mErrorTitle.text = string.Empty;
			mErrorText.text  = string.Empty;
			// カード背景のロード
			var BgAssetPaths = TextureLoader.CardAgent.getResources( (uint)param.cardId, CSDEF.CARD.SIZE.MATCH_BACK );
			// Only the first entry of the resource list is checked against the manifest. If it is
			// missing, no load starts, its flag stays false, and the card image is not updated for
			// this request.
			if( AssetBundleManager.ContainsAssetBundle( BgAssetPaths[ 0 ] ) )
			{
				TextureLoader.CardAgent.Exec(
					( Texture2D texture) =>
					{
						if( requestId != mLoadRequestId ){ return; }
						if( texture == null )
						{
							mErrorTitle.text = ERROR_LOAD_TITLE_TEXT;
							// A null texture is still stored and flagged as loaded, so the
							// component may receive a null image alongside the other one.
							mErrorText.text  += string.Format( "ID:{0}の背景画像がありません\n", param.cardId );
						}

						mCardBgTex    = texture;
						mCardBgLoaded = true;
						RequestLoadTexture();
					}, 
					(uint)param.cardId, 
					CSDEF.CARD.SIZE.MATCH_BACK );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				// Errors from the two loads are appended to the same text, while the title shows
				// whichever error was written last.
				mErrorText.text += string.Format( "{0}\n{1}\n",
					BgAssetPaths[ 0 ],
					BgAssetPaths[ 1 ] );
			}

			// カード画像のロード
			var FrontAssetPaths = TextureLoader.CardAgent.getResources( (uint)param.cardId, CSDEF.CARD.SIZE.MATCH_FRONT );
			if( AssetBundleManager.ContainsAssetBundle( FrontAssetPaths[ 0 ] ) )
			{
				TextureLoader.CardAgent.Exec(
					( Texture2D texture) =>
					{
						if( requestId != mLoadRequestId ){ return; }
						if( texture == null )
						{
							mErrorTitle.text = ERROR_LOAD_TITLE_TEXT;
							mErrorText.text  += string.Format( "ID:{0}の選手画像がありません\n", param.cardId );
						}

						mCardPlayerTex    = texture;
						mCardPlayerLoaded = true;
						RequestLoadTexture();
					}, 
					(uint)param.cardId, 
					CSDEF.CARD.SIZE.MATCH_FRONT );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n{1}\n",
					FrontAssetPaths[ 0 ],
					FrontAssetPaths[ 1 ] );
			}

			mCardParam = param;
			// Called right after the loads are started, before the textures arrive.
			if( loaded != null ){ loaded.Invoke( mCardParam ); }
		}

		public override
		void OnViewerEnd()
		{
		}

		void RequestLoadTexture()
		{
			// Both textures must be in before applying them, because they are set on the component
			// in a single call.
			if( !mCardBgLoaded     ){ return; }
			if( !mCardPlayerLoaded ){ return; }

			mCard3DComponent.SetCardImage( mCardPlayerTex, mCardBgTex );
		}

		void OnDestroy()
		{
			mCardBgTex     = null;
			mCardPlayerTex = null;
		}
	}
}
