/*
 * Builds the daily login bonus screen from master data and the user's work data, then hands
 * control to the dialog and finally to the next scene. init reads the current campaign and login
 * count, fills the reward row, the popup and the premium area, and starts several coroutines that
 * run side by side: icon loads, an optional luxury background load, timed sound effects and the
 * delayed dialog open. Closing the dialog, by the OK button or the back key, goes through
 * onClickOk, which waits briefly and then requests either the special login bonus scene or the
 * home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LWF;
using USnd;
using LitJson;
using AssetBundles;
using match;
using System.Linq;

public class LoginBonusHomeBaseObj : MonoBehaviour, Ws.IBackKeyMessage
{

    public GameObject _objLoginBonusBase;

    public RectTransform _objPopUpTransform;

    // image
    public Image _imgItemFront;
    public Image _imgItemSub1;
    public Image _imgItemSub2;
    public Image _imgItemSub3;
    public Image _imgItemSub4;

    // loginbonus_img
    public Image _imgBgStadium;
    public Image _imgBgGoldHeader;
    public Image _imgBgGoldFooter;
    public Image _imgSpRewardFrame;
    public Image _imgSpGoalnet1;
    public Image _imgSpGoalnet2;
    public Image _imgSpTitle;

    // loginbonus frame
    public Image _imgHeaderBorder;
    public Image _imgFooterBorder;

    // popup image
    public Image _imgPopUpItemIcon;
    public Image _imgPremiumItemIcon;

    // popup text
    public Text _txtPopUpItemName;
    public Text _txtPremiumItemName;

    //effect
    public GameObject _objEffectLightFront;
    public GameObject _objEffectLightSub1;
    public GameObject _objEffectLightSub2;
    public GameObject _objEffectLightSub3;
    public GameObject _objEffectLightSub4;

    // loginbonus_img
    public GameObject _objPopUpBody;
    public GameObject _objBG_Stadium_Night;
    public LoginBonusDialog _objPopUp;
    public GameObject _objImgTxtNext;
    public Text _txtLimitDay;
    public Text _txtLimitDate;
    public Text _txtPopUpHeader;
    public Text _txtPremiumItemTime;
    public GameObject _objTxtPremiumItemGet;
    public GameObject _objFrameGetPremiumItemGet;

    /// <summary>
    /// Holds the sprite from the most recent LoadLuxuryBgSprite call; each load overwrites it,
    /// which works because ReadyToLoadLuxuryBgSprite runs the loads one after another.
    /// </summary>
    private Sprite _sprite = null;

    /// <summary>
    /// Every luxury sprite comes from LB_ASSET_PATH except the title image, which
    /// LoadLuxuryBgSprite fetches from LB_ASSET_PATH_SUB.
    /// </summary>
    private readonly string LB_ASSET_PATH = "ws/loginbonus/login_bonus";
    private readonly string LB_ASSET_PATH_SUB = "ws/loginbonus/login_bonus_sub";
    /// <summary>
    /// Name prefixes that ReadyToLoadLuxuryBgSprite joins with a suffix to form asset names inside
    /// the bundles.
    /// </summary>
    private readonly string LB_ASSET_IMG = "Login_img_KRS_";
    private readonly string LB_ASSET_BG = "Login_bg_KRS_";
    private readonly string LB_ASSET_FRM = "Login_frm_KRS_";

    /// <summary>
    /// CanvasGroup on _objLoginBonusBase, found or added in init; its alpha hides the base while
    /// the luxury sprites are loading.
    /// </summary>
    private CanvasGroup _objLoginBonusBaseAlpha = null;

    //--------------------------------------------------

    private float delay1 = 0.375f;
    private float delay2 = 1.250f;

    /// <summary>
    /// 初期化処理. 今回のログイン回数の報酬を先頭に続く日の報酬を並べ、
    /// プレミアム報酬(HighlightLoginCnt 回目)と期限を表示してダイアログを出す.
    /// tex_name が "SIMPLE" ならダイアログだけを出す.
    /// </summary>
    public void init()
    {
        // The user's LoginBonusId must resolve in master data; nothing here handles a missing
        // entry.
        Ws.MasterLoginBonus ms = Ws.MasterData.LoginBonus[Ws.WorkData.Work.User.LoginBonus.LoginBonusId];
        uint loginCnt = Ws.WorkData.Work.User.LoginBonus.LoginCnt;
        List<Ws.MasterReward> rewards = Ws.MasterData.Reward.Where(r => r.RewardGroupId == ms.RewardGroupId).ToList();
        // Returns the first reward whose inclusive range RewardRangeStart..RewardRangeEnd covers
        // the given count, or null if none does. With ranges 1-1 and 2-3, a count of 3 picks the
        // second row.
        System.Func<uint, Ws.MasterReward> rewardAt = cnt => rewards.FirstOrDefault(r => r.RewardRangeStart <= cnt && cnt <= r.RewardRangeEnd);

        // Slot i shows the reward for loginCnt + i, so the front image is today's reward and the
        // four sub images are the following days. A slot whose count falls in no range is hidden,
        // as happens past the campaign's last reward.
        Image[] images = { _imgItemFront, _imgItemSub1, _imgItemSub2, _imgItemSub3, _imgItemSub4 };
        for (int i = 0; i < images.Length; i++)
        {
            Ws.MasterReward reward = rewardAt(loginCnt + (uint)i);
            images[i].gameObject.SetActive(reward != null);
            if (reward != null)
            {
                StartCoroutine(loadIcon(images[i], reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id));
            }
        }
        // The popup shows today's reward; the premium area always shows the reward of login number
        // HighlightLoginCnt, whatever today's count is.
        setReward(rewardAt(loginCnt), _imgPopUpItemIcon, _txtPopUpItemName);
        setReward(rewardAt(ms.HighlightLoginCnt), _imgPremiumItemIcon, _txtPremiumItemName);
        bool isPremiumDay = (loginCnt == ms.HighlightLoginCnt);
        // Logins left until the premium reward, clamped at 0 because both counts are unsigned:
        // HighlightLoginCnt 7 and loginCnt 3 give "4", while loginCnt 9 gives "0" instead of a
        // wrapped value.
        _txtPremiumItemTime.text = (ms.HighlightLoginCnt > loginCnt ? ms.HighlightLoginCnt - loginCnt : 0).ToString();
        _objTxtPremiumItemGet.SetActive(isPremiumDay);
        _objFrameGetPremiumItemGet.SetActive(isPremiumDay);
        // Whole days until EndDt measured in JST. TimeSpan.Days truncates toward zero, so 2 days
        // 23 hours shows 2, and Max keeps the value from going negative once the end has passed.
        _txtLimitDay.text = System.Math.Max(0, (ms.EndDt - Ws.WTTime.GetNowJST()).Days).ToString();
        _txtLimitDate.text = ms.EndDt.ToString("yyyy/MM/dd HH:mm");

        // Reuses an existing CanvasGroup or adds one, so the alpha below can always be set.
        _objLoginBonusBaseAlpha = _objLoginBonusBase.GetComponent<CanvasGroup>() ?? _objLoginBonusBase.AddComponent<CanvasGroup>();
        // The "SIMPLE" texture name skips the decorated base and its sounds entirely, leaving only
        // the dialog.
        _objLoginBonusBase.SetActive(ms.TexName != "SIMPLE");
        if (ms.TexName != "SIMPLE")
        {
            // プレミアム報酬の日は豪華な背景. 読み終わるまで透明にしておく
            _objLoginBonusBaseAlpha.alpha = isPremiumDay ? 0f : 1f;
            if (isPremiumDay)
            {
                // Alpha returns to 1 only after all seven luxury sprites have been processed.
                StartCoroutine(ReadyToLoadLuxuryBgSprite());
            }
            StartCoroutine(onPlayAudio());
        }
        StartCoroutine(showDialog(ms.TexName));
    }

    /// <summary>
    /// 報酬のアイコンと名前(お金以外は個数付き)を表示する. 報酬が無ければ何もしない.
    /// </summary>
    private void setReward(Ws.MasterReward reward, Image icon, Text name)
    {
        if (reward == null)
        {
            return;
        }
        StartCoroutine(loadIcon(icon, reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id));
        name.text = Ws.ItemUtil.GetRewardName(reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id, reward.OptValue1, reward.RewardNum);
        // Money rewards get no count suffix, and neither does a count of zero; an item with
        // RewardNum 3 reads "name ×3".
        if (reward.RewardCat1Id != CSDEF.REWARD.CATE.MONEY && reward.RewardNum != 0)
        {
            name.text += " ×" + reward.RewardNum;
        }
    }
    /// <summary>
	/// 各ダイアログデータ
	/// </summary>
	private IEnumerator showDialog(string texture)
    {
        // Waits 0.5 s in simple mode and 2.5 s otherwise, which lands after onPlayAudio's last
        // sound at 2.0 s.
        if (texture == "SIMPLE")
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }

        // Hands this object to the dialog as its back key target before the dialog opens.
        _objPopUp.SetBackKeyMessageTransferObject(gameObject);
        _objPopUp.onOpenPopUp();
    }

    private IEnumerator ReadyToLoadLuxuryBgSprite()
    {
        // Each load waits for the previous one to finish; the header and footer use the same asset
        // name.
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgBgStadium, LB_ASSET_BG + "0004"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgBgGoldHeader, LB_ASSET_BG + "0005_gold"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgBgGoldFooter, LB_ASSET_BG + "0005_gold"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgSpGoalnet1, LB_ASSET_IMG + "0008_goalnet_sp"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgSpGoalnet2, LB_ASSET_IMG + "0009_goalnet_sp"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgSpRewardFrame, LB_ASSET_FRM + "0002_sp_reward"));
        yield return StartCoroutine(LoadLuxuryBgSprite(_imgSpTitle, LB_ASSET_IMG + "0010_LoginBonus"));
        // Reached after every load has finished, including loads that returned no sprite.
        _objLoginBonusBaseAlpha.alpha = 1f;
    }
    private IEnumerator LoadLuxuryBgSprite(Image _imgSpLoginBonus, string LB_ASSET_NAME)
    {
        string asset_path_select;
        // The bundle is chosen by comparing the full asset name, so only the title image uses the
        // sub bundle.
        if (LB_ASSET_NAME == LB_ASSET_IMG + "0010_LoginBonus")
        {
            asset_path_select = LB_ASSET_PATH_SUB;
        }
        else
        {
            asset_path_select = LB_ASSET_PATH;
        }
        AssetBundles.AssetBundleLoadAssetOperation bundleOperation =
            Ws.AsBundleManager.LoadAssetAsync(
                asset_path_select, LB_ASSET_NAME, typeof(Sprite));
        yield return StartCoroutine(bundleOperation);
        _sprite = bundleOperation.GetAssetSprite();
        // When no sprite comes back, the image is left unchanged and no unload is requested.
        if (_sprite != null)
        {
            _imgSpLoginBonus.SetSpriteAndEnabled(_sprite);
            Ws.AsBundleManager.UnloadAssetBundle(asset_path_select);
        }
    }

    /// <summary>
    /// The back key behaves exactly like the OK button.
    /// </summary>
    void Ws.IBackKeyMessage.OnBackKeyRecieved()
    {
        onClickOk();
    }

    /// <summary>
    /// 完了ボタン OK
    /// </summary>
    public void onClickOk()
    {
        AudioManager.Play(Ws.SoundManager.SE_OK);
        StartCoroutine(turnToNextScene());

    }
    /// <summary>
    /// Waits 0.2 s after the OK sound starts, then resets to SpLoginBonusHome when a special bonus
    /// id is positive, otherwise to MainHome.
    /// </summary>
    private IEnumerator turnToNextScene()
    {
        yield return new WaitForSeconds(0.2f);
        if (Ws.WorkData.Work.User.LoginBonus.SpLoginBonusId > 0)
        {
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "SpLoginBonusHome");
        }
        else
        {
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MainHome");
        }
    }



    /// <summary>
    /// Requests an icon sprite, passing as many sub ids as the category uses: ITEM passes both,
    /// STORE_COIN passes one, and EB, MONEY and GACHA_TICKET pass none. The callback sets
    /// isLoadEnd, and the coroutine waits on that flag before showing the sprite and making the
    /// image fully opaque.
    /// </summary>
    private IEnumerator loadIcon(Image go, CSDEF.REWARD.CATE cate, uint sub1 = 0, uint sub2 = 0)
    {
        Sprite loadTexture = null;
        var isLoadEnd = false;

        switch (cate)
        {
            case CSDEF.REWARD.CATE.ITEM:
                {
                    Ws.TextureLoader.IconAgent.ExecSprite(
                        tex =>
                        {
                            loadTexture = tex;
                            isLoadEnd = true;
                        }, cate, sub1, sub2);
                    break;
                }
            case CSDEF.REWARD.CATE.STORE_COIN:
                {
                    Ws.TextureLoader.IconAgent.ExecSprite(
                        tex =>
                        {
                            loadTexture = tex;
                            isLoadEnd = true;
                        }, cate, sub1);
                    break;
                }
            case CSDEF.REWARD.CATE.EB:
            case CSDEF.REWARD.CATE.MONEY:
            case CSDEF.REWARD.CATE.GACHA_TICKET:
                {
                    Ws.TextureLoader.IconAgent.ExecSprite(
                        tex =>
                        {
                            loadTexture = tex;
                            isLoadEnd = true;
                        }, cate);
                    break;
                }
        }

        yield return new WaitWhile(() => !isLoadEnd);
        go.SetSpriteAndEnabled(loadTexture);
        // Adds a CanvasGroup when one is missing so that alpha can be set to 1.
        if(!go.gameObject.GetComponent<CanvasGroup>()){
            go.gameObject.AddComponent<CanvasGroup>();
        }
        go.gameObject.GetComponent<CanvasGroup>().alpha = 1f;
    }

    private IEnumerator onPlayAudio()
    {
        // The first sound lands 1.625 s after init starts this coroutine.
        yield return new WaitForSeconds(delay1+delay2);
    	AudioManager.Play(Ws.SoundManager.SE_ITEM_GET);

        yield return new WaitForSeconds(delay1);
        AudioManager.Play(Ws.SoundManager.SE_GC_GHEER2);
    }
}
