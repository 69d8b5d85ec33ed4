/*
 * Loads icons, banners, cards and pictures asynchronously and hands each result to a caller's
 * callback. A static Exec or ExecSprite call adds an agent of the chosen subclass to the
 * ResidentManager object, fills the shared category and _sub1 to _sub4 fields and sets _paramSet
 * last. Start waits for that flag, runs the subclass's loadTextureProc override, then onPostLoad
 * passes the texture or sprite to the callback and removes the component. Each subclass turns its
 * slot values into a bundle path and asset name; the base agent falls back to a dummy icon from
 * Resources. Which callback was set decides whether a Sprite or a Texture2D is loaded.
 */
using AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ws.TextureLoader
{
    // /////////////////////////////////////////////////////////////////////////////

    public class AgentBase : MonoBehaviour
    // AgentBase
        {
            /// <summary>
            /// Every Exec and ExecSprite overload sets this after all other fields, and Start polls
            /// it, so loading never reads fields before they are filled.
            /// </summary>
            protected bool _paramSet = false;

            /// <summary>
            /// Read by loadUnspecifiedTexture to number the dummy icon, so it matters for plain
            /// AgentBase agents; subclasses pass NONE, CARD or EMBLEM.
            /// </summary>
            protected CSDEF.REWARD.CATE _cate;
            /// <summary>
            /// Generic parameter slots; each subclass decides their meaning and casts them back in
            /// its loadTextureProc, e.g. CardAgent keeps the card id in _sub1 and the size in
            /// _sub2.
            /// </summary>
            protected uint _sub1;
            protected uint _sub2;
            protected uint _sub3;
            protected uint _sub4;
            /// <summary>
            /// Set only by the debug Exec overloads; when both this and _assetName are non-null the
            /// base loadTextureProc loads that asset. Subclass overrides never read them.
            /// </summary>
            private string _bundlePath;
            private string _assetName;

            protected Action<Texture2D> _procTex = null; // 作成したテクスチャを利用する側へ返す
            protected Texture2D _texture; // 作成テクスチャ

            protected Action<Sprite> _procSpr = null; // 作成したスプライトを利用する側へ返す
            protected Sprite _sprite; // 作成スプライト

            /// <summary>
            /// Unity runs Start as a coroutine, so the wait, the load and onPostLoad run in that
            /// order across frames and the callback sees the finished load result.
            /// </summary>
            private IEnumerator Start()
            {

                yield return new WaitWhile(() => !_paramSet);
                // パラメータが設定されて初めて処理を始める

                yield return loadTextureProc();
                // ロード本体

                onPostLoad();
                // 終了処理
            }

            /// <summary>
            /// A texture callback wins when set; otherwise the sprite callback gets _sprite. A
            /// failed load passes null to whichever callback exists.
            /// </summary>
            protected void onPostLoad()
            {
                // Action にぶん投げて自身は削除

                if (_procTex != null)
                {
                    _procTex(_texture);
                }
                else if (_procSpr != null)
                {
                    // Covers loads that produced a texture but no sprite by building one through
                    // Util.CreateSprite; when both are null the sprite callback receives null.
                    if (_sprite == null && _texture != null)
                    {
                        _sprite = Util.CreateSprite(_texture);
                    }
                    _procSpr(_sprite);
                }
                // Destroys only this component, not gameObject: agents are added to the
                // ResidentManager object, which other agents and the manager share.
                Destroy(this); // 自身消滅
            }

            // ----------------------------------------------
            // メインの処理
            protected virtual IEnumerator loadTextureProc()
            {
                // A non-null path and name come only from the debug overloads; agents created by
                // category fall back to the dummy icon.
                if (_bundlePath != null && _assetName != null) // パスとアセット名が指定されていればそれを優先
                {
                    yield return loadTextureFromAssetBundle(_bundlePath, _assetName);
                }
                else
                {
                    yield return loadUnspecifiedTexture();
                }
            }

            ///< カテゴリだけを指定して非同期ロード
            protected virtual IEnumerator loadUnspecifiedTexture()
            {
                // The requested type follows the callback: a sprite callback loads a Sprite,
                // otherwise a Texture2D.
                Type t = (_procSpr != null) ? typeof(Sprite) : typeof(Texture2D);
                // The category is written as a three-digit number: a category with value 7 gives
                // UI/DummyIcon/dummy_ico_reward_007.
                string path = string.Format("UI/DummyIcon/dummy_ico_reward_{0:d3}", (int)_cate);
                ResourceRequest req = Resources.LoadAsync (path, t);
				// Waits frame by frame until the request is done; the as cast leaves _texture null
				// when the asset is missing or not a Texture2D.
				yield return new WaitWhile (() => !req.isDone);
                if (_procSpr != null)
                {
                    _sprite = req.GetAssetSprite();
                }
                else
                {
                    _texture = req.asset as Texture2D;
                }
            }

            ///< Resources読み込み
            protected virtual IEnumerator loadTextureFromResources(string path)
            {
				// Same steps as the dummy load but with a path from the caller; CardAgent uses it
				// for card ids that MasterData.Card does not contain.
				Type t = (_procSpr != null) ? typeof(Sprite) : typeof(Texture2D);
				ResourceRequest req = Resources.LoadAsync(path, t);
				yield return new WaitWhile(() => !req.isDone);
                if (_procSpr != null)
				{
					_sprite = req.GetAssetSprite();
				}
				else
				{
					_texture = req.asset as Texture2D;
				}
            }

            ///< AssetBundle から読み出し
            protected virtual IEnumerator loadTextureFromAssetBundle(string bundlePath, string assetName)
            {
                Type t = (_procSpr != null) ? typeof(Sprite) : typeof(Texture2D);
                // Yielding the request holds this coroutine until the bundle load finishes, after
                // which the asset is taken out as Sprite or Texture2D.
                var req = AsBundleManager.LoadAssetAsync(bundlePath, assetName, t);
                yield return req;
                if (_procSpr != null)
                {
                    _sprite = req.GetAssetSprite();
                }
                else
                {
                    _texture = req.GetAsset<Texture2D>();
                }
                // Runs only after the asset has been taken out of the request; each call pairs its
                // own LoadAssetAsync with this unload, so a retry such as ElevenMatchDispAgent's
                // goes through the bundle manager again.
                AsBundleManager.UnloadAssetBundle(bundlePath);
            }

            // 指定したテクスチャを取得する
            public Texture2D GetTexture()
            {
                // Prefers the loaded texture, then the texture behind the sprite, else null; only
                // meaningful after loading, and onPostLoad destroys the component right after the
                // callback.
                return _texture ?? ((_sprite != null) ? _sprite.texture : null);
            }

            // 指定したスプライトを取得する
            public Sprite GetSprite()
            {
                return _sprite;
            }

            ///< 画像の読み込みを開始(テクスチャ)
            public static T Exec<T>(Action<Texture2D> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0, uint sub3 = 0, uint sub4 = 0) where T : AgentBase
            {
                // T selects which loadTextureProc override runs; the component goes onto the
                // ResidentManager object rather than onto the caller's object.
                T self = ResidentManager.Instance.gameObject.AddComponent<T>();
                self._procTex = proc;
                self._cate = cate;
                self._sub1 = sub1;
                self._sub2 = sub2;
                self._sub3 = sub3;
                self._sub4 = sub4;
                // Assigned last so Start starts loading only with every field filled.
                self._paramSet = true;
                return self;
            }

            ///< 画像の読み込みを開始(スプライト)
            public static T ExecSprite<T>(Action<Sprite> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0, uint sub3 = 0, uint sub4 = 0) where T : AgentBase
            {
                // Same as Exec<T> except the sprite callback is stored, which makes the loaders
                // request Sprite assets.
                T self = ResidentManager.Instance.gameObject.AddComponent<T>();
                self._procSpr = proc;
                self._cate = cate;
                self._sub1 = sub1;
                self._sub2 = sub2;
                self._sub3 = sub3;
                self._sub4 = sub4;
                self._paramSet = true;
                return self;
            }

            /// <summary>
            /// Creates a plain AgentBase; with no bundle path set, its loadTextureProc loads the
            /// dummy icon for cate.
            /// </summary>
            public static AgentBase Exec(Action<Texture2D> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0, uint sub3 = 0, uint sub4 = 0)
            {
                return Exec<AgentBase>(proc, cate, sub1, sub2, sub3, sub4);
            }

            public static AgentBase ExecSprite(Action<Sprite> proc, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0, uint sub3 = 0, uint sub4 = 0)
            {
                return ExecSprite<AgentBase>(proc, cate, sub1, sub2, sub3, sub4);
            }

            ///< デバッグ用チェック処理
            public static AgentBase Exec(Action<Texture2D> proc, string bundlePath, string assetName)
            {
                // Unlike the category overloads, this stores bundle path and asset name, so the
                // base loadTextureProc loads exactly that asset; the category and slots are
                // zeroed.
                AgentBase self = ResidentManager.Instance.gameObject.AddComponent<AgentBase>();
                self._procTex = proc;
                self._cate = CSDEF.REWARD.CATE.NONE;
                self._sub1 = 0;
                self._sub2 = 0;
                self._sub3 = 0;
                self._sub4 = 0;
                self._bundlePath = bundlePath;
                self._assetName = assetName;
                self._paramSet = true;
                return self;
            }

            ///< デバッグ用チェック処理
            public static AgentBase ExecSprite(Action<Sprite> proc, string bundlePath, string assetName)
            {
                AgentBase self = ResidentManager.Instance.gameObject.AddComponent<AgentBase>();
                self._procSpr = proc;
                self._cate = CSDEF.REWARD.CATE.NONE;
                self._sub1 = 0;
                self._sub2 = 0;
                self._sub3 = 0;
                self._sub4 = 0;
                self._bundlePath = bundlePath;
                self._assetName = assetName;
                self._paramSet = true;
                return self;
            }
            // ----------------------------------------------

            ///< 言語チェック (引数値が来ていなければ LocalSaveData を参照)
            public static CSDEF.OPTION.LANGUAGE CheckLanguage(CSDEF.OPTION.LANGUAGE lang)
            {
                // NONE means the caller gave no language, so the saved setting is used;
                // BannerAgent resolves it at Exec time and stores the result in _sub2.
                if (lang == CSDEF.OPTION.LANGUAGE.NONE)
                {
                    lang = LocalSaveData.LoadLanguage();
                }
                return lang;
            }

            public static uint GetGroupId(uint assetId)
            {
                // Integer division rounds down to the hundred: 12345 gives 12300 and 99 gives 0.
                // Banners, cards and emblems use this to pick their pack directory.
                uint groupId = (assetId / 100) * 100;
                return groupId;
            }
        }

    // /////////////////////////////////////////////////////////////////////////////


        public class CampaignEventIconAgent : AgentBase
        // キャンペーンイベントアイコンローダ
        {
            /// <summary>
            /// Every event icon shares this one bundle; only the asset name changes with the id.
            /// </summary>
            private readonly string BUNDLE_PATH_BASE = "ws/menu/campaign_icon/menu_campaign_icon";
            private readonly string ASSET_NAME_BASE = "CP_event_ico_{0:d4}";
            public CampaignEventIconAgent() { }

            public static void Exec(Action<Texture2D> proc, uint eventIconId)
            {
                Exec<CampaignEventIconAgent>(proc, CSDEF.REWARD.CATE.NONE, eventIconId, 0, 0, 0);
            }

            public static void ExecSprite(Action<Sprite> proc, uint eventIconId)
            {
                ExecSprite<CampaignEventIconAgent>(proc, CSDEF.REWARD.CATE.NONE, eventIconId, 0, 0, 0);
            }

            private string GetBundlePath(uint eventIconId)
            {
                string base_path = BUNDLE_PATH_BASE;
                return base_path;
            }

            private string GetAssetName(uint eventIconId)
            {
                // The id is padded to four digits: 7 gives CP_event_ico_0007, while ids above 9999
                // print in full.
                string asset_name = string.Format(ASSET_NAME_BASE, eventIconId);
                return asset_name;
            }


            ///< キャンペーンアイコン用バンドルからのテクスチャ取得
            protected override IEnumerator loadTextureProc()
            {
                CSDEF.REWARD.CATE cate = this._cate;
                // The icon id arrives in _sub1 from Exec; the category is NONE and plays no part
                // in the path.
                uint eventIconId = this._sub1;

                string bundlePath = GetBundlePath(eventIconId);
                string assetName = GetAssetName(eventIconId);
                // Both strings come from non-empty constants, so the load runs for every id,
                // including 0.
                if (!string.IsNullOrEmpty(bundlePath) && !string.IsNullOrEmpty(assetName))
                {
                    yield return loadTextureFromAssetBundle(bundlePath, assetName);
                }
            }
        }


        // /////////////////////////////////////////////////////////////////////////////

        public class CampaignIconAgent : AgentBase
        // キャンペーンアイコンローダ
        {
            private readonly string BUNDLE_PATH_BASE = "ws/menu/campaign_icon/menu_campaign_icon";
            /// <summary>
            /// Same bundle as the event icons but a different prefix: id 12 gives CP_ico_0012.
            /// </summary>
            private readonly string ASSET_NAME_BASE = "CP_ico_{0:d4}";
            public CampaignIconAgent() { }

            public static void Exec(Action<Texture2D> proc, uint campaignIconId)
            {
                Exec<CampaignIconAgent>(proc, CSDEF.REWARD.CATE.NONE, campaignIconId, 0, 0, 0);
            }

            public static void ExecSprite(Action<Sprite> proc, uint campaignIconId)
            {
                ExecSprite<CampaignIconAgent>(proc, CSDEF.REWARD.CATE.NONE, campaignIconId, 0, 0, 0);
            }

            private string GetBundlePath(uint campaignIconId)
            {
                string base_path = BUNDLE_PATH_BASE;
                return base_path;
            }

            private string GetAssetName(uint campaignIconId)
            {
                string asset_name = string.Format(ASSET_NAME_BASE, campaignIconId);
                return asset_name;
            }


            ///< キャンペーンアイコン用バンドルからのテクスチャ取得
            protected override IEnumerator loadTextureProc()
            {
                CSDEF.REWARD.CATE cate = this._cate;
                // The icon id arrives in _sub1; the bundle path does not depend on it.
                uint campaignIconId = this._sub1;

                string bundlePath = GetBundlePath(campaignIconId);
                string assetName = GetAssetName(campaignIconId);
                if (!string.IsNullOrEmpty(bundlePath) && !string.IsNullOrEmpty(assetName))
                {
                    yield return loadTextureFromAssetBundle(bundlePath, assetName);
                }
            }
        }

        // /////////////////////////////////////////////////////////////////////////////

        public class CardLotteryIconAgent : AgentBase
        // ガチャアイコンローダ
        {
            /// <summary>
            /// All lottery icons live in this one bundle.
            /// </summary>
            private readonly string BUNDLE_PATH = "ws/menu/ws_menu_lottery_icon_sub";
            private readonly string ASSET_NAME_BASE = "Obj_lottery_icon_{0:d7}";
            public CardLotteryIconAgent() { }

            public static void Exec(Action<Texture2D> proc, uint lotteryId)
            {
                Exec<CardLotteryIconAgent>(proc, CSDEF.REWARD.CATE.NONE, lotteryId, 0, 0, 0);
            }

            public static void ExecSprite(Action<Sprite> proc, uint lotteryId)
            {
                ExecSprite<CardLotteryIconAgent>(proc, CSDEF.REWARD.CATE.NONE, lotteryId, 0, 0, 0);
            }
            
            ///< ガチャアイコン用バンドルからのテクスチャ取得
            protected override IEnumerator loadTextureProc()
            {
                uint lotteryId = this._sub1;
                // Id 0 skips loading, so the callback receives null.
                if (lotteryId != 0) 
                {
					// Seven-digit padding: id 42 gives Obj_lottery_icon_0000042.
					string assetName = string.Format(this.ASSET_NAME_BASE, lotteryId);
					yield return base.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
                }
            }
        }

        // /////////////////////////////////////////////////////////////////////////////

		public class CardRole4IconAgent : AgentBase
		// ロールアイコンローダ
		{
			private readonly string BUNDLE_PATH = "ws/menu/menu_common";
			private readonly string ASSET_NAME_BASE = "Obj_role4_";
			public CardRole4IconAgent() { }
			
			public static void Exec(Action<Texture2D> proc, CSDEF.CARD.ROLE4 role4)
			{
				// The enum is stored in _sub1 as uint and cast back in loadTextureProc.
				AgentBase.Exec<CardRole4IconAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)role4, 0, 0, 0);
			}
			
			public static void ExecSprite(Action<Sprite> proc, CSDEF.CARD.ROLE4 role4)
			{
				AgentBase.ExecSprite<CardRole4IconAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)role4, 0, 0, 0);
			}
			
			///< ロール用用バンドルからのテクスチャ取得
			protected override IEnumerator loadTextureProc()
			{
				CSDEF.CARD.ROLE4 role4 = (CSDEF.CARD.ROLE4)this._sub1;
				if (role4 != CSDEF.CARD.ROLE4.NONE)
				{
					// The asset name is Obj_role4_ followed by the enum member's name in lower
					// case; NONE loads nothing and the callback gets null.
					string assetName = this.ASSET_NAME_BASE + role4.ToString().ToLower();
					yield return base.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
				}
			}
		}			

        // /////////////////////////////////////////////////////////////////////////////

		public class CardTypeIconAgent : AgentBase
		// カードタイプアイコンローダ
		{
			private readonly string BUNDLE_PATH = "ws/menu/menu_common";
			private readonly string ASSET_NAME_BASE = "Obj_ico_cardtype_";
			public CardTypeIconAgent() { }
			
			public static void Exec(Action<Texture2D> proc, CSDEF.CARD.TYPE cardType)
			{
				// The card type is stored in _sub1 as uint and cast back in loadTextureProc.
				AgentBase.Exec<CardTypeIconAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)cardType, 0, 0, 0);
			}
			
			public static void ExecSprite(Action<Sprite> proc, CSDEF.CARD.TYPE cardType)
			{
				AgentBase.ExecSprite<CardTypeIconAgent>(proc, CSDEF.REWARD.CATE.NONE, (uint)cardType, 0, 0, 0);
			}
			
			///< カードタイプアイコン用バンドルからのテクスチャ取得
			protected override IEnumerator loadTextureProc()
			{
				CSDEF.CARD.TYPE cardType = (CSDEF.CARD.TYPE)this._sub1;
				if (cardType != CSDEF.CARD.TYPE.NONE)
				{
					// Uses the member name in upper case, unlike the lower-case role icons; NONE
					// loads nothing and the callback gets null.
					string assetName = this.ASSET_NAME_BASE + cardType.ToString().ToUpper();
					yield return base.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);
				}
			}
		}			
				
        // /////////////////////////////////////////////////////////////////////////////

        public class BannerAgent : AgentBase
        // バナーローダ
        {
            private readonly string BUNDLE_PATH = "packdata/banner/{1:d5}/bnrpack_{0:d5}";
            private readonly string ASSET_NAME_BASE = "bnr_{0:d5}_{1}";
            public BannerAgent() { }

            public static void Exec(Action<Texture2D> proc, uint bannerId, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
            {
                // The language is resolved before queuing and kept in _sub2 as uint, so a later
                // change of the saved language does not affect this load.
                Exec<BannerAgent>(proc, CSDEF.REWARD.CATE.NONE, bannerId, (uint)CheckLanguage(lang), 0, 0);
            }

            public static void ExecSprite(Action<Sprite> proc, uint bannerId, CSDEF.OPTION.LANGUAGE lang = CSDEF.OPTION.LANGUAGE.NONE)
            {
                ExecSprite<BannerAgent>(proc, CSDEF.REWARD.CATE.NONE, bannerId, (uint)CheckLanguage(lang), 0, 0);
            }

            ///< バナー用バンドルからのテクスチャ取得
            protected override IEnumerator loadTextureProc()
            {
                uint bannerId = this._sub1;
                CSDEF.OPTION.LANGUAGE lang = (CSDEF.OPTION.LANGUAGE)this._sub2;

				// Banner id 0 loads nothing and the callback receives null.
				if (bannerId != 0)
				{
					// The arguments are id then group, so {1:d5} is the group directory: id 12345
					// gives packdata/banner/12300/bnrpack_12345.
					string bundleName = string.Format(this.BUNDLE_PATH, bannerId, GetGroupId(bannerId));
					// The asset name adds the lower-case language name to the padded id, e.g.
					// bnr_12345_ followed by that name.
					string assetName = string.Format(this.ASSET_NAME_BASE, bannerId, lang.ToString().ToLower());
					yield return base.loadTextureFromAssetBundle(bundleName, assetName);
				}
            }
        }

        // /////////////////////////////////////////////////////////////////////////////

		public class CardAgent : AgentBase
		// カード画像取得
		{
			private static readonly string HIGH_CARD_DIR = "card";
			private static readonly string LOW_CARD_DIR = "card_low";
			
			/// <summary>
			/// Format slots: {0} is the group id, {1} the bundle name and {2} the quality
			/// directory.
			/// </summary>
			private static readonly string BUNDLE_PATH_BASE = "packdata/{2}/{0:d9}/{1}";
			private static readonly string BUNDLE_NAME_BASE = "cardpack_{0:d9}";
			private static readonly string ASSET_NAME_BASE = "card_{0:d9}_{1}";
			
			public CardAgent() { }
            
			public static void Exec(Action<Texture2D> proc, uint cardId, CSDEF.CARD.SIZE cardSize)
			{
				Exec<CardAgent>(proc, CSDEF.REWARD.CATE.CARD, cardId, (uint)cardSize, 0, 0);
			}
			
			public static void ExecSprite(Action<Sprite> proc, uint cardId, CSDEF.CARD.SIZE cardSize)
			{
				// A cached sprite is handed to proc synchronously and no agent is created;
				// loadTextureProc fills this cache after bundle loads. Exec for textures does not
				// consult it.
				Sprite s = SingletonMonoBehaviour<CardManager>.Instance.GetCardFromCache(cardId, cardSize);
				if (s != null)
				{
					proc(s);
					return;
				}
				ExecSprite<CardAgent>(proc, CSDEF.REWARD.CATE.CARD, cardId, (uint)cardSize, 0, 0);
			}
            
            // アセットバンドル,テクスチャを文字列として返す
            public static string[] getResources(uint cardId, CSDEF.CARD.SIZE cardSize)
            {
                // Card ids that MasterData.Card lacks collapse to 0 for both the id and the pack,
                // which sends them to a single Resources path.
                uint master_id = (MasterData.Card.Exists(cardId)) ? cardId : 0;
                // マスターにカードが無い場合
                if (master_id == 0)
                {
                    cardId = 0;
                }
                uint groupId = GetGroupId(cardId);
                // Maps the size to a one-letter suffix; SMALL and any size not listed give s.
                Func<uint, CSDEF.CARD.SIZE, string> Filepath = (cid, sz) =>
                {
                    string c;
                    switch (sz)
                    {
                        case CSDEF.CARD.SIZE.SMALL:
                        default:
                            c = "s";
                            break;
                        case CSDEF.CARD.SIZE.MIDDLE:
                            c = "m";
                            break;
                        case CSDEF.CARD.SIZE.LARGE:
                            c = "l";
                            break;
                        case CSDEF.CARD.SIZE.MATCH_FRONT:
                            c = "a";
                            break;
                        case CSDEF.CARD.SIZE.MATCH_BACK:
                            c = "b";
                            break;
                        case CSDEF.CARD.SIZE.MATCH_BUSTUP:
                            c = "c";
                            break;
                    }
                    return string.Format(ASSET_NAME_BASE, cid, c);
                };

                // The low-quality directory applies only to known cards; the fallback path always
                // uses card.
                bool dataLess = master_id != 0 && (LocalSaveData.LoadCardGraphic() == CSDEF.OPTION.GRAPHIC.LOW);
                string bundleName = string.Format(BUNDLE_NAME_BASE, master_id);
                string bundlePath = string.Format(BUNDLE_PATH_BASE, groupId, bundleName, dataLess ? LOW_CARD_DIR : HIGH_CARD_DIR);
                string fname = Filepath(cardId, cardSize);
                // Trace: an unknown id at SMALL gives one element,
                // packdata/card/000000000/cardpack_000000000/card_000000000_s. Id 123456789 at
                // MIDDLE with LOW graphics gives packdata/card_low/123456700/cardpack_123456789
                // and card_123456789_m.
                if (master_id == 0)
                {
                    return new string[] { bundlePath + "/" + fname };
                } 
                return new string[] { bundlePath, fname };
            }

			protected override IEnumerator loadTextureProc()
			{
				uint cardId = this._sub1;
				CSDEF.CARD.SIZE cardSize = (CSDEF.CARD.SIZE)this._sub2;


                var resources = getResources(cardId, cardSize);
                // The array length picks the source: one element is a Resources path, two are a
                // bundle path and an asset name.
                switch (resources.Length)
                {
                    case 1:  // アセットバンドルを使わない
                        {
                            Log.Info(Log.Category.TextureLoader, "[CardAgent] Resources Data Load: " + resources[0]);
                            yield return loadTextureFromResources(resources[0]);
                        }
                        break;
                    case 2:  // アセットバンドル
                        {
                            Log.Info(Log.Category.TextureLoader, "[CardAgent] AssetBundle Data Load: " + resources[0] + ", " + resources[1]);
                            yield return loadTextureFromAssetBundle(resources[0], resources[1]);
                            // Stores _sprite under the id and size for the cache check in
                            // ExecSprite; Resources loads are not cached.
                            SingletonMonoBehaviour<CardManager>.Instance.SetCardToCache(cardId, cardSize, _sprite);
                        }
                        break;
                    default:  // データ無し
                        yield return loadUnspecifiedTexture();
                        break;
                }
            }
		}
				

        // /////////////////////////////////////////////////////////////////////////////

        public class ElevenMatchDispAgent : AgentBase
        // エレメンデータ探索
        {
            private readonly string BUNDLE_PATH = "ws/menu/match/tb/menu_match_tb_eleven_match_disp";
            private readonly string ASSET_NAME_BASE = "vs22_disp_{0:d4}";

            public ElevenMatchDispAgent() { }

            public static void Exec(Action<Texture2D> proc, uint dispId)
            {
                Exec<ElevenMatchDispAgent>(proc, CSDEF.REWARD.CATE.NONE, dispId, 0, 0, 0);
            }

            public static void ExecSprite(Action<Sprite> proc, uint dispId)
            {
                ExecSprite<ElevenMatchDispAgent>(proc, CSDEF.REWARD.CATE.NONE, dispId, 0, 0, 0);
            }

            ///< 表示用バンドルからのテクスチャ取得
            protected override IEnumerator loadTextureProc()
            {
                uint dispId = this._sub1;
                // The id is padded to four digits: 5 gives vs22_disp_0005.
                string assetName = string.Format(this.ASSET_NAME_BASE, dispId);
                yield return base.loadTextureFromAssetBundle(this.BUNDLE_PATH, assetName);

				// When nothing loaded for the id, retries with id 0, i.e. vs22_disp_0000; id 0
				// itself is not retried, which avoids a second identical load.
				if((_sprite == null && _texture == null) && dispId != 0)
				{
					assetName = string.Format(ASSET_NAME_BASE, 0);
					yield return base.loadTextureFromAssetBundle(BUNDLE_PATH, assetName);
				}
            }
        }

        // /////////////////////////////////////////////////////////////////////////////

        public class EmblemAgent : AgentBase
        // エンブレム画像ローダ
        {
            public static readonly uint INITIAL_STRAT_ID = 1386;
                        
            private readonly string BUNDLE_PATH_BASE = "packdata/emblem/";
            private readonly string BUNDLE_NAME_BASE = "embpack_{0:d5}";
            private readonly string ASSET_NAME_BASE = "emb{0:d5}_{1}";

            public EmblemAgent() { }
            

            public static void Exec(Action<Texture2D> proc, uint emblemId, bool isLarge = false)
            {
                // isLarge travels in _sub2 as 1 or 0.
                Exec<EmblemAgent>(proc, CSDEF.REWARD.CATE.EMBLEM, emblemId, isLarge ? 1u : 0u, 0, 0);
            }

			public static void ExecSprite(Action<Sprite> proc, uint emblemId, bool isLarge = false)
			{
				ExecSprite<EmblemAgent>(proc, CSDEF.REWARD.CATE.EMBLEM, emblemId, isLarge ? 1u : 0u, 0, 0);
			}

			///< エンブレム用バンドルからのテクスチャ取得
			protected override IEnumerator loadTextureProc()
			{
				uint embId = this._sub1;
				// A non-zero slot selects the l suffix, zero selects s.
				char mark = (this._sub2 != 0) ? 'l' : 's';
                uint packId = GetGroupId(embId);
                string bundleName = string.Format(this.BUNDLE_NAME_BASE, packId);
				string bundlePath = this.BUNDLE_PATH_BASE + bundleName;
				// Trace: emblem 2517, small, gives bundle packdata/emblem/embpack_02500 and asset
				// emb02517_s.
				string assetName = string.Format(this.ASSET_NAME_BASE, embId, mark);
                yield return base.loadTextureFromAssetBundle(bundlePath, assetName);
            }
        }
        // /////////////////////////////////////////////////////////////////////////////

        public class EpMedalAgent : AgentBase
        // EPメダル画像ローダ
        {
            private readonly string BUNDLE_PATH = "ws/menu/menu_common";
            private readonly string ASSET_NAME_BASE = "EpMedal_ico_{0:d3}";
            public EpMedalAgent() { }

            public static void Exec(Action<Texture2D> proc, uint epLevel)
            {
                // Only _sub1 is passed; the default arguments leave the other slots at 0.
                Exec<EpMedalAgent>(proc, CSDEF.REWARD.CATE.NONE, epLevel);
            }

			public static void ExecSprite(Action<Sprite> proc, uint epLevel)
			{
				ExecSprite<EpMedalAgent>(proc, CSDEF.REWARD.CATE.NONE, epLevel);
			}

			protected override IEnumerator loadTextureProc()
			{
				uint epLevel = this._sub1;
                // The level is padded to three digits: 5 gives EpMedal_ico_005. Level 0 still
                // loads, since there is no zero check.
                string assetName = string.Format(ASSET_NAME_BASE, epLevel);
				yield return loadTextureFromAssetBundle(BUNDLE_PATH, assetName);
            }
        }

        // ////////////////////////////////////////////////////////////////
        public class FirstExplainPictureAgent : AgentBase
        // はじめに！のページ画像ローダ
        {
            private readonly string BUNDLE_PATH = "ws/misc/firstexplain/ws_misc_firstexplain";
            private readonly string ASSET_NAME_BASE = "firstexplain_pic_{0:d3}_{1}";
            public FirstExplainPictureAgent() { }
            
			public static void Exec(Action<Texture2D> proc, uint explainId, uint pageNo)
			{
				// The explain id goes to _sub1 and the page number to _sub2.
				Exec<FirstExplainPictureAgent>(proc, CSDEF.REWARD.CATE.NONE, explainId, pageNo);
			}
			
			public static void ExecSprite(Action<Sprite> proc, uint explainId, uint pageNo)
			{
				ExecSprite<FirstExplainPictureAgent>(proc, CSDEF.REWARD.CATE.NONE, explainId, pageNo);
			}
			
			protected override IEnumerator loadTextureProc()
			{
				uint explainId = _sub1;
                uint pageNo = _sub2;
                // Explain id 0 skips loading and the callback gets null; the page is not padded,
                // so id 3 with page 2 gives firstexplain_pic_003_2.
                if (explainId != 0)
                {
					string assetName = string.Format(ASSET_NAME_BASE, explainId, pageNo);
					yield return loadTextureFromAssetBundle(BUNDLE_PATH, assetName);
                }
			}
        }
}
