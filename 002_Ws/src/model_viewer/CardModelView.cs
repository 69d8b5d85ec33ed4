namespace model_viewer
{
	using UnityEngine;
    using System;
	using UnityEngine.UI;
    using AssetBundles;
	using Ws;

	/// <summary>
	/// Shows a card's 3D player model next to the card image and its appearance data. A
	/// ModelTranslate added at Start holds and turns the model. A slider sets the camera's
	/// orthographic size (value × 100), and any slider change pauses the turning until Update sees
	/// no touches. Camera presets frame the belly, head or spike bones. OnChangeCard clears the old
	/// model and asks the scene's ModelViewerController to build a new one. The callback hides the
	/// loading marker, sets the level of detail and stores the new parameters.
	/// </summary>
	public class CardModelView : ViewBase
	{
		private enum CameraMode
		{
			Normal,
			FaceUp,
			SpikeUp
		}

		// モデル
		[SerializeField]
		private GameObject mModelRoot;
		private ModelTranslate mModelTranslate;

		// カード
		[SerializeField]
		private CardView mCard;

		// カメラ
		[SerializeField]
		private Camera mModelCamera; 
	
		[SerializeField]
		private Slider mSlider;

		// ロード中
		[SerializeField]
		private GameObject mLoadingObj;

		// メタ情報
		[SerializeField] Text mSpikeID;
		[SerializeField] Text mPESID;
		[SerializeField] Text mFacePkg;
		[SerializeField] Text mMontage;

		// ロード失敗用エラー
		[SerializeField] Text mErrorTitle;
		[SerializeField] Text mErrorText;

		// 回転フラグ
		[SerializeField] Text mIsRollText;

		// 前回ロードした時のパラメータ
		private CardParam					mCardParam;

		private readonly string ERROR_MANIFEST_TITLE_TEXT = "Manifestに登録されていないアセットバンドル";

		public float OrthSize
		{
			// A slider value of 0.5 gives a size of 50, which matches the Normal preset.
			get {return this.mSlider.value * 100; }
		}

		void Start()
		{
			mModelTranslate = this.gameObject.AddComponent< ModelTranslate >();
			mModelTranslate.Init( 
				new Vector3( 0, 0, 0 ), 
				new Vector3( 0, 180, 0 ), 
				new Vector3( 300, 300, 300 ) );

			// スライダーのイベント登録
			this.mSlider.onValueChanged.AddListener(( float value) => 
			{
				// 描画サイズを変更
				mModelCamera.orthographicSize = this.OrthSize;
				// Any slider change pauses the rotation. Update turns it back on once no finger is
				// touching the screen.
				mModelTranslate.SetActiveFlg( false );
			});

			mCardParam = new CardParam();
			mCardParam.cardId = -1;
		}

		void Update()
		{
			// ドットが凄い見えるので回転させる
			if( !mModelTranslate.IsActive && Input.touchCount == 0 )
			{
				// Rotation resumes only when no touch is active, so it does not fight a drag.
				mModelTranslate.SetActiveFlg( true );
			}
		}

		// ドットが潰れて見えるのでマッチ画面のサイズまで一旦カメラ引く
		private void ChangeCamera( CameraMode mode )
		{
			// Does nothing until a model has been loaded.
			if( this.mModelTranslate.Object == null ){ return; }
			
			switch( mode )
			{
			case CameraMode.Normal:
				{
					mModelCamera.orthographicSize = 50.0f;
					var origin = mModelTranslate.Belly.transform.position;
					var offset  = new Vector3( 0.0f, 0.0f, -100.0f );
					// Each preset places the camera 100 units in front of a bone along -z and sets
					// how much is shown. For example, FaceUp shows 10 units around the head.
					mModelCamera.transform.position = origin + offset;
				}
				break;
			case CameraMode.FaceUp:
				{
					mModelCamera.orthographicSize = 10.0f;
					var origin = mModelTranslate.Head.transform.position;
					var offset  = new Vector3( 0.0f, 0.0f, -100.0f );
					mModelCamera.transform.position = origin + offset;
				}
				break;
			case CameraMode.SpikeUp:
				{
					mModelCamera.orthographicSize = 20.0f;
					var origin = mModelTranslate.Root.transform.position;
					var offset  = new Vector3( 0.0f, 10.0f, -100.0f );
					mModelCamera.transform.position = origin + offset;
				}
				break;
			default:
				break;
			}

			// The camera draws into the upper-right part of the screen: starting halfway across
			// and 40% up, half the width and half the height.
			mModelCamera.rect = new Rect(0.5f, 0.4f, 0.5f, 0.5f);
			// Writes the size back to the slider scale, so 10 becomes 0.1 and OrthSize reads 10
			// again. If the value changes, the slider listener fires, which reapplies the size and
			// pauses rotation.
			this.mSlider.value = mModelCamera.orthographicSize * 0.01f;
		}

		// 顔アップボタン
		public void OnClickFaceUp()
		{
			var modelObject = this.mModelTranslate.Object;
			if( modelObject == null ){ return; }

			ChangeCamera( CameraMode.FaceUp );
		}

		// 金具アップボタン
		public void OnClickSpikeUp()
		{
			var modelObject = this.mModelTranslate.Object;
			if( modelObject == null ){ return; }

			ChangeCamera( CameraMode.SpikeUp );
		}

		// 初期化ボタン
		public void OnInitForm()
		{
			// Resets the model's transform before the camera is framed on its belly bone.
			this.mModelTranslate.Reset();
			ChangeCamera( CameraMode.Normal );
		}

		public void OnClickRotateChange()
		{
			mModelTranslate.IsRoll = !mModelTranslate.IsRoll;
			// The label turns red while rotation is on.
			mIsRollText.color = mModelTranslate.IsRoll ? Color.red : Color.white;
		}

		public override 
		void OnChangeCard( CardParam param, Action<CardParam> loaded = null )
		{
			var card = MasterData.Card[ param.cardId ];
			if( !CardParam.IsChange( mCardParam, param ) )
			{
				if( loaded != null ){ loaded.Invoke( mCardParam ); }
				return;	
			}

			// The loading marker stays visible until the model callback runs.
			mLoadingObj.SetActive( true );

			// 金具、PES、FacePkg、Montageを取得
			var cardAppearance = MasterData.CardAppearance[ card.Id ];
			mSpikeID.text  = cardAppearance.SpikeId.ToString();
			mPESID.text    = cardAppearance.PesPlayerId.ToString();
			mFacePkg.text  = cardAppearance.FacePkg;
			mMontage.text  = cardAppearance.Montage;

			mErrorTitle.text = string.Empty;
			mErrorText.text  = string.Empty;
			// カード
			var SmallAssetPaths = TextureLoader.CardAgent.getResources( (uint)card.Id, CSDEF.CARD.SIZE.SMALL );
			// Availability is judged by the SMALL-size resource entry, and only that entry is
			// reported when it is missing.
			if( AssetBundleManager.ContainsAssetBundle( SmallAssetPaths[ 0 ] ) )
			{
				mCard.SetCardSize( CSDEF.CARD.SIZE.LARGE );
				mCard.SetCard( (uint)card.Id, false, null );
			}
			else
			{
				mErrorTitle.text = ERROR_MANIFEST_TITLE_TEXT;
				mErrorText.text += string.Format( "{0}\n",
					SmallAssetPaths[ 0 ] );
			}

			// 既存のモデルを削除
			for( int i = this.mModelRoot.transform.childCount - 1; i >= 0; i-- )
			{
				// DestroyImmediate takes each child out of the hierarchy at once, so the loop
				// walks from the last index down to keep the remaining indices valid.
				GameObject.DestroyImmediate( this.mModelRoot.transform.GetChild( i ).gameObject );
			}

			var modelView = GameObject.FindObjectOfType< ModelViewerController >();
			modelView.CreateModel( 
				mModelRoot,
				(uint)card.Id,
				1,
                1,
                1,
                1,
                false,
				( GameObject modelObject ) =>
				{
					mLoadingObj.SetActive( false );
					if( modelObject != null )
					{
						// High quality uses LOD 0 and anything else uses LOD 1. The scale starts
						// at zero so the model stays hidden until it is reset.
						modelObject.GetComponent< model3d.PlayerModel >().LOD = param.isHigh ? 0 : 1;
						modelObject.transform.localScale = Vector3.zero;
						mModelTranslate.Object = modelObject;
					}

					// キャラクターが選択されていない場合はリフレッシュする
					// NOTE:このタイミングじゃないとスケールが決定しない
					if( mCardParam.cardId == -1 )
					{
						OnInitForm();
					}

					// The parameters are stored only when the model callback runs. Until then, a
					// repeated request with the same card is still treated as a change.
					mCardParam = param;
					if( loaded != null ){ loaded.Invoke( mCardParam ); }
				}
			);
		}

		public override
		void OnViewerEnd()
		{
			// 既存のモデルを削除
			for( int i = this.mModelRoot.transform.childCount - 1; i >= 0; i-- )
			{
				GameObject.DestroyImmediate( this.mModelRoot.transform.GetChild( i ).gameObject );
			}
			// Marks the stored parameters as destroyed after removing the model.
			mCardParam.isDestroy = true;
		}
	}
}
