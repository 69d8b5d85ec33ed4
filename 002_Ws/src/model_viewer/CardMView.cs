namespace model_viewer
{
	using UnityEngine;
    using System;
	using UnityEngine.UI;
    using AssetBundles;
	using Ws;

	/// <summary>
	/// Shows one card at four sizes (small, middle, large and match bust-up), each in its own
	/// CardView. For each size, OnChangeCard checks the first resource entry against the asset
	/// bundle manifest. If it is present, the view's size and card id are set. If not, both
	/// resource entries are appended to the error text. All of this happens synchronously, and the
	/// caller's callback runs once all four checks are done.
	/// </summary>
	public class CardMView : ViewBase
	{
		[SerializeField] CardView mSmallCard;  
		[SerializeField] CardView mMiddleCard;
		[SerializeField] CardView mLargeCard;
		[SerializeField] CardView mBustUpCard;

		// ロード失敗用エラー
		[SerializeField] Text mErrorTitle;
		[SerializeField] Text mErrorText;

		// 前回ロードした時のパラメータ
		private CardParam					mCardParam;

		private readonly string ERROR_MANIFEST_TITLE_TEXT = "Manifestに登録されていないアセット";

		void Start()
		{
			mCardParam = new CardParam();
			// The -1 id is the starting value that the first OnChangeCard compares against through
			// CardParam.IsChange.
			mCardParam.cardId = -1;
		}

		public override 
		void OnChangeCard( CardParam param, Action< CardParam > loaded = null )
		{
			var card = MasterData.Card[ param.cardId ];
			// An unchanged request returns the stored parameters without touching the four views.
			if( !CardParam.IsChange( mCardParam, param ) )
			{
				if( loaded != null ){ loaded.Invoke( mCardParam ); }
				return;	
			}

			mErrorTitle.text = string.Empty;
			// The error texts are cleared once here, so messages from all four sizes can be
			// appended below.
			mErrorText.text  = string.Empty;
			// The id comes from the master-data card record rather than straight from the
			// parameters.
			var SmallAssetPaths = TextureLoader.CardAgent.getResources( (uint)card.Id, CSDEF.CARD.SIZE.SMALL );
			if( AssetBundleManager.ContainsAssetBundle( SmallAssetPaths[ 0 ] ) )
			{
				mSmallCard.SetCardSize( CSDEF.CARD.SIZE.SMALL );
				mSmallCard.SetCard( (uint)card.Id, false, null );
			}
			else
			{
				// When a size is missing, that CardView keeps whatever it showed before.
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n{1}\n",
					SmallAssetPaths[ 0 ],
					SmallAssetPaths[ 1 ] );
			}

			var MiddleAssetPaths = TextureLoader.CardAgent.getResources( (uint)card.Id, CSDEF.CARD.SIZE.MIDDLE );
			if( AssetBundleManager.ContainsAssetBundle( MiddleAssetPaths[ 0 ] ) )
			{
				mMiddleCard.SetCardSize( CSDEF.CARD.SIZE.MIDDLE );
				mMiddleCard.SetCard( (uint)card.Id, false, null );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n{1}\n",
					MiddleAssetPaths[ 0 ],
					MiddleAssetPaths[ 1 ] );
			}

			var LargeAssetPaths = TextureLoader.CardAgent.getResources( (uint)card.Id, CSDEF.CARD.SIZE.LARGE );
			if( AssetBundleManager.ContainsAssetBundle( LargeAssetPaths[ 0 ] ) )
			{
				mLargeCard.SetCardSize( CSDEF.CARD.SIZE.LARGE );
				mLargeCard.SetCard( (uint)card.Id, false, null );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n{1}\n",
					LargeAssetPaths[ 0 ],
					LargeAssetPaths[ 1 ] );
			}

			var BustupAssetPaths = TextureLoader.CardAgent.getResources( (uint)card.Id, CSDEF.CARD.SIZE.MATCH_BUSTUP );
			if( AssetBundleManager.ContainsAssetBundle( BustupAssetPaths[ 0 ] ) )
			{
				mBustUpCard.SetCardSize( CSDEF.CARD.SIZE.MATCH_BUSTUP );
				mBustUpCard.SetCard( (uint)card.Id, false, null );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n{1}\n",
					BustupAssetPaths[ 0 ],
					BustupAssetPaths[ 1 ] );
			}

			// Stored after every size has been tried, even if some were reported missing.
			mCardParam = param;
			if( loaded != null ){ loaded.Invoke( mCardParam ); }
		}

		public override
		void OnViewerEnd()
		{

		}
	}
}
