/*
 * Keeps a full-screen background on the BG canvas, built from four stacked children: a base image,
 * two effect roots (common and fest) and a work image used for crossfades. Each SetBg overload
 * either clears the base or, when fading, moves the base's look and children into the work layer.
 * It then puts the new bundled id, sprite or object on the base, and fadeProc fades the work layer
 * out over FADE_SEC. _bgType and _activeBundleBgId record what the base shows, so a repeat request
 * returns early, and _isFading blocks new switches until the fade ends. The effect roots stay
 * empty until ResetEffect fills them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Ws
{
	public class BgManager : SingletonMonoBehaviour<BgManager>
	{
		/// <summary>
		/// Table row for a bundled background: name is the file name under RESOURCE_PATH, and
		/// effect says whether its effect root may be shown.
		/// </summary>
		private class BgInfo
		{
			public string name { get; set; }
			public bool effect { get; set; }
		}

		// =====================================================
		// 初期化 / Awake
		// =====================================================

		void Awake()
		{
			// 設置場所、切り替えは、コメント参照
			if( !this.SetupUniqueComponent() ){
				// When SetupUniqueComponent reports false, none of the layers are built.
				return;
			}

			// ベース用、ワーク用のCanvasのオブジェクトを作る
			var bgCanvas = CanvasManager.Instance.GetCanvas(CanvasManager.CANVAS_ID.BG);
			// The layers are only built when CanvasManager already has a BG canvas registered at
			// this point.
			if(bgCanvas){
				var setup = new System.Func<GameObject,string,GameObject>(
				( canvasGo, name ) => {
					// An image layer with a CanvasGroup, so that fadeProc can fade the whole
					// layer, including children moved into it.
					var bgGo = new GameObject( name, typeof(RectTransform), typeof(Image), typeof(CanvasGroup) );
					bgGo.transform.SetParent( canvasGo.transform, false );
					var bgRt = bgGo.GetComponent<RectTransform>();
					bgRt.offsetMin = Vector2.zero;
					bgRt.offsetMax = Vector2.zero;
					bgRt.localScale = Vector3.one;
					// With the default anchors, zero offsets collapse the rect onto its anchor
					// point; sizeDelta then gives it a 1280 by 1280 size around that point.
					bgRt.sizeDelta = new Vector2(1280f,1280f);
					var bgImg = bgGo.GetComponent<Image>();
					// With no sprite the Image draws its plain color, which is how the empty white
					// and black backgrounds are shown.
					bgImg.sprite = null;
					bgImg.color = Color.white;
					return bgGo;
				});
				// The children are created in the order base, effect, fest effect, work; later
				// siblings draw on top, so the work layer covers the base and the effects while it
				// fades out.
				this._BgBase = setup(bgCanvas,"BgBase");

				this._BgEffect = this.createBgEffectRoot(bgCanvas,"BgEffect");
				this._BgEffect.SetActive(false);
				this._BundleBgEffectDic[BUNDLE_BG_ID.Basic] = this._BgEffect;

				// Only the common effect root gets a CanvasGroup; SetEffect and LateUpdate use it
				// to hide that effect for two frames after it is turned on.
				this._BgEffectCvg = this._BgEffect.AddComponent<CanvasGroup>();

				this._BgEffectFest = this.createBgEffectRoot(bgCanvas,"BgEffectFest");
				this._BgEffectFest.SetActive(false);
				this._BundleBgEffectDic[BUNDLE_BG_ID.Fest] = this._BgEffectFest;

				this._BgWork = setup(bgCanvas,"BgWork");
				this._BgWork.SetActive(false);
			}
		}

		/// <summary>
		/// Bare RectTransform holder with the same 1280 by 1280 layout as the image layers; returns
		/// null when canvas is null.
		/// </summary>
		private GameObject createBgEffectRoot( GameObject canvas, string name )
		{
			GameObject bgEffect = null;

			if( canvas != null ){
				bgEffect = new GameObject(
					name,
					typeof(RectTransform)
				);
				bgEffect.transform.SetParent( canvas.transform, false );
				var bgEffectRt = bgEffect.transform as RectTransform;
				bgEffectRt.offsetMin = Vector2.zero;
				bgEffectRt.offsetMax = Vector2.zero;
				bgEffectRt.localScale = Vector3.one;
				bgEffectRt.sizeDelta = new Vector2(1280f,1280f);
			}

			return bgEffect;
		}

		/// <summary>
		/// Replaces the children of parent with one LWF animation that LWFLoader creates from the
		/// common effect paths.
		/// </summary>
		private void createCommonBgEffectObj( GameObject parent )
		{
			if( parent != null ){
				// GameObject.Destroy takes effect at the end of the frame, so the old children
				// exist alongside the new one until then.
				foreach( Transform tr in parent.transform ){
					GameObject.Destroy(tr.gameObject);
				}
	
				var parentRt = parent.transform as RectTransform;
				LWFLoader.CreateLWF(
					parentRt,
					null,
					"Anim_2d/BG/Obj_ani_bg_com_lwf/Obj_ani_bg_com_lwf",
					"Anim_2d/BG/Obj_ani_bg_com_lwf/Obj_ani_bg_com_info"
				);
			}
		}

		/// <summary>
		/// Does the same replacement for the fest root, using an instance of the prefab loaded from
		/// Resources.
		/// </summary>
		private void createFestBgEffectObj( GameObject parent )
		{
			if( parent != null ) {
				foreach( Transform tr in parent.transform ){
					GameObject.Destroy(tr.gameObject);
				}
	
				var effectGo = Resources.Load( "BackGround/bg_fest_01_effect" ) as GameObject;
				GameObject.Instantiate( effectGo, parent.transform, false );
			}
		}

		/// <summary>
		/// Refills both effect roots; until this is called they have no children, so enabling an
		/// effect shows nothing.
		/// </summary>
		public void ResetEffect()
		{
			this.createCommonBgEffectObj(this._BgEffect);
			this.createFestBgEffectObj(this._BgEffectFest);
		}

		// =====================================================
		// 更新
		// =====================================================

		void Start()
		{
			// 黒で始める
			this._activeBundleBgId = BUNDLE_BG_ID.EmptyBlack;
			// _bgType starts as Bundle and _activeBundleBgId would otherwise start as EmptyWhite,
			// so SetBg(EmptyWhite) would count as already shown and return; setting EmptyBlack
			// first makes the call apply.
			this.SetBg( BUNDLE_BG_ID.EmptyWhite );
		}

		void LateUpdate()
		{
			// SetEffect sets the counter to 2, so alpha 0 lasts through two LateUpdate calls: 2
			// becomes 1, then 1 becomes 0 and full alpha is restored.
			if( this._BgEffectCounter > 0 ){
				// 背景切り替えによるエフェクト非表示の処理
				this._BgEffectCounter--;
				if( this._BgEffectCounter == 0 ){
					this._BgEffectCvg.alpha = 1.0f;
				}
			}
		}

		// =====================================================
		// public
		// =====================================================

		public enum BUNDLE_BG_ID
		{
			EmptyWhite = 0,
			EmptyBlack,
			Basic,
			Basic2,
			MatchBefore,
			Fest
		}

		/// <summary>
		/// Only these four ids load a texture; EmptyWhite and EmptyBlack have no row, so they get
		/// no sprite and no effect.
		/// </summary>
		private static readonly Dictionary<BUNDLE_BG_ID, BgInfo> s_BundleBgDic = new Dictionary<BUNDLE_BG_ID, BgInfo>
		{
			{ BUNDLE_BG_ID.Basic      , new BgInfo { name = "bg_com_02"    , effect = true  } },
			{ BUNDLE_BG_ID.Basic2     , new BgInfo { name = "bg_com_01"    , effect = false } },
			{ BUNDLE_BG_ID.MatchBefore, new BgInfo { name = "bg_mb_01"      , effect = false } },
			{ BUNDLE_BG_ID.Fest       , new BgInfo { name = "bg_fest_01"    , effect = true  } },
		};
		/// <summary>
		/// Effect roots per id, filled in Awake; for ids missing here or mapped to null, SetEffect
		/// does nothing.
		/// </summary>
		private Dictionary<BUNDLE_BG_ID, GameObject> _BundleBgEffectDic = new Dictionary<BUNDLE_BG_ID, GameObject>
		{
			{ BUNDLE_BG_ID.Basic, null },
			{ BUNDLE_BG_ID.Fest, null },

		};

		/// <summary>
		/// The kind of content on the base layer, checked by the isSameBgDisplayed overloads.
		/// </summary>
		private enum Type
		{
			Bundle = 0,
			Sprite,
			Other,
		}

		private const string RESOURCE_PATH = "BackGround/";
		private const string EFFECT_BASE_PATH = "Anim_2d/BG/Obj_ani_bg_com_lwf/";
		private const string EFFECT_LWF  = "Anim_2d/BG/Obj_ani_bg_com_lwf/Obj_ani_bg_com_lwf";
		private const string EFFECT_INFO = "Anim_2d/BG/Obj_ani_bg_com_lwf/Obj_ani_bg_com_info";
		private const string EFFECT_FEST  = "BackGround/bg_fest_01_effect";

		private GameObject  _BgBase;
		private GameObject  _BgWork;
		private GameObject  _BgEffect;
		private CanvasGroup _BgEffectCvg;
		/// <summary>
		/// Frames left, counted down in LateUpdate, before the common effect becomes visible again.
		/// </summary>
		private int         _BgEffectCounter;
		private GameObject  _BgEffectFest;

		/// <summary> 表示中のタイプ一式(bundleかどうか判定用) /// </summary>
		private Type _bgType;
		/// <summary> 表示中のタイプ一式 /// </summary>
		private BUNDLE_BG_ID _activeBundleBgId;

		private	const float	FADE_SEC	= 0.5f;
		/// <summary>
		/// Set when a fade coroutine starts and cleared when it finishes; while it is set, SetBg
		/// does not change the base.
		/// </summary>
		private	bool		_isFading	= false;

		/// <summary>
		/// 指定の背景に切り替え / Change background
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="fade">前のものと切り替わるときにフェード処理をするか？ / Do fade or not</param>
		/// <param name="effect">背景エフェクトを表示するか？ / Show the background effect or not</param>
		public void SetBg( BUNDLE_BG_ID id, bool fade=false, bool effect=true )
		{
			// Basic is swapped for Fest before any check when WSCCommon.IsDispFest() is true, so
			// the recorded id becomes Fest.
			if( id == BUNDLE_BG_ID.Basic && WSCCommon.IsDispFest() ){
				id = BUNDLE_BG_ID.Fest;
			}

			// フェード中の場合は、切り替えない
			if( this._isFading && !isSameBgDisplayed( id ) ){
				// During a fade, only a request for the bundled background already shown gets
				// through, and then only to change its effect.
				return;
			}

			// The old effect stays on only when the same id is requested again with effect true
			// and its row allows an effect. The new id's effect is set next, so on a repeat
			// request both calls agree. For example, going from Basic to MatchBefore hides the
			// Basic root, and the second call does nothing because MatchBefore has no root.
			this.SetEffect( this._activeBundleBgId, ( effect && isSameBgDisplayed( id ) && isBundleBgEffectEnable( this._activeBundleBgId ) ) ? true : false );
			this.SetEffect( id, ( effect && isBundleBgEffectEnable( id ) ) ? true : false );

			// 変更なし
			if( isSameBgDisplayed( id ) ){
				return;
			}
			// フェード中の場合は、切り替えない
			if( this._isFading ){
				return;
			}

			// With fade, the old look is kept on the work layer above the base; without it, the
			// base is wiped.
			if( fade ){
				this.moveBaseToWork();
			}else{
				this.clearBg( this._BgBase );
			}

			var spr = getBundleBgSprite( id );
			// EmptyBlack is the only id drawn black; other ids tint white, which shows the texture
			// unchanged, or plain white if none loaded.
			var col = id == BUNDLE_BG_ID.EmptyBlack ? Color.black : Color.white ;
			this.setSprite( this._BgBase, spr, col );
			this.setType( Type.Bundle , id );

			if( fade ){
				this._isFading = true;
				// The base has already been switched; the coroutine only fades the work layer out.
				this.StartCoroutine( this.fadeProc() );
			}
		}
		
		/// <summary>
		/// 指定の背景に切り替え / Change background
		/// </summary>
		/// <param name="spr">スプライト / Sprite</param>
		/// <param name="fade">前のものと切り替わるときにフェード処理をするか？ / Do fade or not</param>
		/// <param name="effect">背景エフェクトを表示するか？ / Show the background effect or not</param>
		public void SetBg( Sprite spr, bool fade=false, bool effect=false )
		{
			// Applies effect to whichever bundled id is recorded, so the default false hides that
			// id's effect; after a switch, setType resets the id to EmptyWhite, which has no
			// effect root.
			this.SetEffect( this._activeBundleBgId, effect );

			// 変更なし
			if( isSameBgDisplayed( spr ) ){
				return;
			}
			// フェード中の場合は、切り替えない
			if( this._isFading ){
				return;
			}

			if( fade ){
				this.moveBaseToWork();
			}else{
				this.clearBg( this._BgBase );
			}

			this.setSprite( this._BgBase, spr, Color.white );
			this.setType( Type.Sprite );

			if( fade ){
				this._isFading = true;
				this.StartCoroutine( this.fadeProc() );
			}
		}

		/// <summary>
		/// 指定の背景に切り替え / Change background
		/// </summary>
		/// <param name="obj">ゲームオブジェクト / GameObject</param>
		/// <param name="fade">前のものと切り替わるときにフェード処理をするか？ / Do fade or not</param>
		/// <param name="effect">背景エフェクトを表示するか？ / Show the background effect or not</param>
		public void SetBg( GameObject obj, bool fade=false, bool effect=false )
		{
			this.SetEffect( this._activeBundleBgId, effect );

			// 変更なし
			if( isSameBgDisplayed( obj ) || this._isFading ){
				// This method takes over obj: it is destroyed when a same-named object is shown or
				// a fade is running, and otherwise it becomes a child of the base.
				UnityEngine.GameObject.Destroy( obj );
				obj = null;
				return;	// return で終わるので、フェードの状態はチェックしない
			}

			if( fade ){
				this.moveBaseToWork();
			}else{
				this.clearBg( this._BgBase );
			}

			// The base image is disabled so that only the passed object is visible.
			this.setSprite( this._BgBase, null, Color.white, false );
			obj.transform.SetParent( this._BgBase.transform, false );
			this.setType( Type.Other );

			if( fade ){
				this._isFading = true;
				this.StartCoroutine( this.fadeProc() );
			}
		}


		/// <summary>
		/// Tints only the base image; the work layer and effects are untouched, and the next SetBg
		/// sets its own color.
		/// </summary>
		public void SetColor( Color col )
		{
			var image = this._BgBase.GetComponent<Image>();
			image.color = col;
		}

		// ========================================

		private void SetEffect( BUNDLE_BG_ID id, bool isEnable )
		{
			if( this._BundleBgEffectDic.ContainsKey( id ) && this._BundleBgEffectDic[id] != null ){
				bool before = this._BundleBgEffectDic[id].activeSelf;
				this._BundleBgEffectDic[id].SetActive( isEnable );
				// Only a Basic root that goes from inactive to active is hidden for two frames
				// through the counter.
				if( id == BUNDLE_BG_ID.Basic && !before && isEnable ){
					this._BgEffectCvg.alpha = 0f;
					this._BgEffectCounter = 2;
				}
			}
		}

		/// <summary>
		/// Returns false for ids with no row in s_BundleBgDic.
		/// </summary>
		private static bool isBundleBgEffectEnable( BUNDLE_BG_ID id )
		{
			bool isEnable = false;
			BgInfo info;
			if( s_BundleBgDic.TryGetValue( id, out info ) ){
				isEnable = info.effect;
			}
			return isEnable;
		}

		// ========================================

		private void moveBaseToWork()
		{
			// ワークを表示
			this._BgWork.SetActive(true);

			// BASEの内容をコピー
			var image = this._BgBase.GetComponent<Image>();
			// Copies the sprite, color and enabled state so the work layer looks the way the base
			// did, including a disabled image for object backgrounds.
			this.setSprite( this._BgWork, image.sprite, image.color, image.enabled );
			// BASEの子をWorkに移す
			foreach( Transform tr in this._BgBase.transform ){
				tr.SetParent( this._BgWork.transform, false );
			}
		}

		private void clearBg( GameObject bgObj )
		{
			// Resets the image to white, with no sprite and enabled, then destroys every child.
			this.setSprite( bgObj, null , Color.white );
			foreach( Transform tr in bgObj.transform ){
				GameObject.Destroy( tr.gameObject );
			}
		}

		private void setSprite( GameObject bgObj, Sprite spr, Color col, bool enable = true )
		{
			var image = bgObj.GetComponent<Image>();
			image.sprite = spr;
			image.color = col;
			image.enabled = enable;
		}
		/// <summary>
		/// Non-bundle types record EmptyWhite as the id; isSameBgDisplayed(id) also checks the
		/// type, so such a state never matches a bundle request.
		/// </summary>
		private void setType( Type type, BUNDLE_BG_ID id = BUNDLE_BG_ID.EmptyWhite )
		{
			this._bgType = type;
			this._activeBundleBgId = id;
		}

		/// <summary>
		/// Fades the work layer linearly from alpha 1 to 0; for example, after 0.25 s the timer is
		/// 0.25 and alpha is 0.25 / 0.5 = 0.5.
		/// </summary>
		private IEnumerator fadeProc()
		{
			var calcAlpha = new System.Func<float,float>(
				( sec ) => {
					var a = Mathf.Clamp01( sec / BgManager.FADE_SEC );
					return a;
				});

			var	timer = BgManager.FADE_SEC;
			var cvg = this._BgWork.GetComponent<CanvasGroup>();
			cvg.alpha = 1;

			// One frame passes at full alpha before the countdown starts.
			yield return null;

			yield return new WaitWhile(
				( ) => {
					timer -= Time.deltaTime;
					cvg.alpha = calcAlpha( timer );
					// Once the timer reaches zero or below, alpha is 0 and the wait ends.
					return timer > 0;
				});

			// The work layer is emptied and hidden, then switches are allowed again.
			this.clearBg( this._BgWork );
			this._BgWork.SetActive(false);
			this._isFading=false;
		}

		// ========================================


		private bool isSameBgDisplayed( BUNDLE_BG_ID id )
		{
			return ( this._bgType == Type.Bundle && this._activeBundleBgId == id );
		}
		private bool isSameBgDisplayed( Sprite spr )
		{
			// Sprites match by name only; a null sprite never counts as shown.
			if( this._bgType == Type.Sprite && spr != null ){
				var image = this._BgBase.GetComponent<Image>();
				if( image.sprite != null && string.Compare( image.sprite.name, spr.name ) == 0 ){
					return true;
				}
			}
			return false;
		}
		private bool isSameBgDisplayed( GameObject obj )
		{
			// Matches only when the base holds exactly one child and that child's name equals
			// obj's name.
			if( this._bgType == Type.Other && obj != null && this._BgBase.transform.childCount == 1 ){
				var child = this._BgBase.transform.GetChild(0).gameObject;
				if( string.Compare( obj.name, child.name ) == 0 ){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the Texture2D at RESOURCE_PATH plus the row name and wraps the whole texture in a
		/// new Sprite with a bottom-left pivot, named after the row. Returns null for ids without a
		/// row or when the texture fails to load. Each call creates a new Sprite.
		/// </summary>
		private static Sprite getBundleBgSprite( BUNDLE_BG_ID id )
		{
			Sprite spr = null;
			BgInfo info;
			if( s_BundleBgDic.TryGetValue( id, out info ) ){
				var resStr = RESOURCE_PATH + info.name;
				var tex = Resources.Load( resStr ) as Texture2D;
				if( tex != null ){
					spr = Sprite.Create( tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero );
					spr.name = info.name;
				}
			}
			return spr;
		}
	}
}
