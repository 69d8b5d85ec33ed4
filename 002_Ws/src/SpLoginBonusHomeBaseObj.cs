/*
 * Runs the special login bonus screen. init reads the user's special bonus master row and either
 * opens the reward dialogs at once in simple mode or first plays an LWF animation, whose named
 * events trigger sounds and, on the box-open event, the dialogs. showDialog steps through every
 * reward in the bonus's group in one reused dialog. onClickOk moves on by clearing isActive and,
 * on the last reward, returns to the home scene; isActive and isLastDialog are shared between the
 * two.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LWF;
using USnd;
using match;
using Ws;
using System.Linq;

public class SpLoginBonusHomeBaseObj : MonoBehaviour, IBackKeyMessage
{

    public GameObject _objSpLoginBonusBase;

    public GameObject _objPopUp;
    public Image _imgPopUpSpItemIcon;
    public Text _txtPopUpHeader;
    public Text _txtPopUpItemName;

    [SerializeField]
    private LWFObject _lwf = null;

    /// <summary>
    /// Set by the CreateLWF callback; SetLWF waits until it is non-null.
    /// </summary>
    private LWFObject lwf;

    [SerializeField]
    private ParticleSystem _particleEffect = null;

    private LoginBonusDialog _objLBDialog;
    // スペシャルダイアログ用
    private bool isLastDialog;

    // 紐についているSpボーナス
    private MasterSpLoginBonus msSpLoginBonus;

    private readonly string SP_LWF_PATH = "Assets/BundleData/LoginBonus/Sub/";
    private readonly string SP_LWF_NAME = "/Login_ani_login_bonus_lwf";

    /// <summary>
    /// Event names bound on the LWF movie; OnFsCommand maps each one to sounds or an action.
    /// </summary>
    private enum FSCOMMAND
    {
        preBoxTap,
        preBoxBall,
        preBoxHit,
        preBoxRibbon,
        preBoxOpen,
        loginBonusEnd,
    }

    /// <summary>
    /// True while a reward dialog is waiting for OK. showDialog sets it before each open, and
    /// onClickOk clears it.
    /// </summary>
    private bool isActive = true;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void init()
    {
        _objLBDialog = _objPopUp.GetComponent<LoginBonusDialog>();
        // SpLoginBonusId must resolve in master data; nothing here handles a missing entry.
        msSpLoginBonus = MasterData.SpLoginBonus[WorkData.Work.User.LoginBonus.SpLoginBonusId];

        Debug.Log("タイトルの名前は？？" + msSpLoginBonus.DispText);
        Debug.Log("msSpLoginBonus.IsSimple？？" + msSpLoginBonus.IsSimple);
        // 簡易版のLBか否か
        if (msSpLoginBonus.IsSimple)
        {
            _objSpLoginBonusBase.SetActive(false);
            StartCoroutine(showDialog());
        }
        else
        {
            _objSpLoginBonusBase.SetActive(true);

            StartCoroutine(SetLWF());
        }
    }

    private IEnumerator SetLWF(){

        
        // Builds the animation from the sub bundle; the callback stores the object and binds each
        // event name to OnFsCommand.
        LWFLoader.CreateLWF(_lwf.gameObject.GetComponent<RectTransform>(), "ws/loginbonus/login_bonus_sub", "Login_ani_login_bonus_lwf", "Login_ani_login_bonus_info", 0,
            null, (id, obj) =>
            {
                lwf = obj;
                // イベントハンドラの登録
                obj.lwf.AddEventHandler("preBoxTap", (m, b) => OnFsCommand(FSCOMMAND.preBoxTap, m, b));
                obj.lwf.AddEventHandler("preBoxBall", (m, b) => OnFsCommand(FSCOMMAND.preBoxBall, m, b));
                obj.lwf.AddEventHandler("preBoxHit", (m, b) => OnFsCommand(FSCOMMAND.preBoxHit, m, b));
                obj.lwf.AddEventHandler("preBoxRibbon", (m, b) => OnFsCommand(FSCOMMAND.preBoxRibbon, m, b));
                obj.lwf.AddEventHandler("preBoxOpen", (m, b) => OnFsCommand(FSCOMMAND.preBoxOpen, m, b));
                obj.lwf.AddEventHandler("loginBonusEnd", (m, b) => OnFsCommand(FSCOMMAND.loginBonusEnd, m, b));
            });
        // Finishes once the callback has run, so the handlers are attached by then.
        yield return new WaitWhile(() => lwf == null);

    }


    private void OnFsCommand(FSCOMMAND command, LWF.Movie movie, LWF.Button button)
    {
        switch (command)
        {
            case FSCOMMAND.preBoxTap:
                USnd.AudioManager.Play(SoundManager.SE_GC_ITEM_BEFORE1);
                break;
            case FSCOMMAND.preBoxBall:
                USnd.AudioManager.Play(SoundManager.SE_GC_KICK1);
                break;
            case FSCOMMAND.preBoxHit:
                USnd.AudioManager.Play(SoundManager.SE_GC_FALL1);
                USnd.AudioManager.Play(SoundManager.SE_GC_ITEM_GET1);
                USnd.AudioManager.Play(SoundManager.SE_GC_GHEER2);
                break;
            case FSCOMMAND.preBoxRibbon:
                USnd.AudioManager.Play(SoundManager.SE_RM_CHALLENGE_IN01);
                break;
            case FSCOMMAND.preBoxOpen:
                // Box open is the only event that starts the dialogs; loginBonusEnd only logs.
                _particleEffect.Play();
                USnd.AudioManager.Play(SoundManager.SE_GC_FLASH1);
                StartCoroutine(showDialog());
                break;
            case FSCOMMAND.loginBonusEnd:
                Debug.Log("演出終了");
                break;
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
	/// 各ダイアログデータ
	/// </summary>
	private IEnumerator showDialog()
    {
        // Waits 1 s after the trigger before the first dialog.
        yield return new WaitForSeconds(1f);

        _txtPopUpHeader.text = msSpLoginBonus.DispText;

        // Every reward row in the bonus's group is shown, in master order; an empty group opens no
        // dialog.
        List<MasterReward> spRewards = MasterData.Reward.Where(ms => (ms.RewardGroupId == msSpLoginBonus.RewardGroupId)).ToList();
        Debug.Log("spRewards.Count>" + spRewards.Count);

        int spRewardsAmount = spRewards.Count;
        var _count = 0;

        foreach (MasterReward reward in spRewards)
        {
            _count++;

            // The icon load is not awaited; the callback sets the sprite whenever it arrives.
            TextureLoader.IconAgent.ExecSprite(
            tex =>
            {
                _imgPopUpSpItemIcon.SetSpriteAndEnabled(tex);
            },
                reward.RewardCat1Id,
                reward.RewardCat2Id,
                reward.RewardCat3Id);

            _txtPopUpItemName.text = ItemUtil.GetRewardName(reward.RewardCat1Id, reward.RewardCat2Id, reward.RewardCat3Id, reward.OptValue1, reward.RewardNum);

            // Money rewards get no count suffix, and neither does a count of zero.
            if (reward.RewardCat1Id != CSDEF.REWARD.CATE.MONEY)
            {
                if (reward.RewardNum != 0)
                {
                    _txtPopUpItemName.text += " ×" + reward.RewardNum.ToString();
                }
            }

            // With three rewards, isLastDialog is false for the first two and true for the third.
            if (_count == spRewardsAmount)
            {
                isLastDialog = true;
            }
            else
            {
                isLastDialog = false;
            }

            isActive = true;
            _objLBDialog.SetBackKeyMessageTransferObject(gameObject);
            _objLBDialog.onOpenPopUp();
            yield return new WaitForSeconds(0.2f);
            AudioManager.Play(SoundManager.SE_ITEM_GET);

            // The loop pauses here until onClickOk clears isActive for a reward that is not the
            // last; isActive is set before the dialog opens, so an OK during the wait above counts.
            yield return new WaitWhile(() => isActive == true);
        }

    }

    /// <summary>
    /// The back key behaves exactly like the OK button.
    /// </summary>
    void IBackKeyMessage.OnBackKeyRecieved()
    {
        onClickOk();
    }

    /// <summary>
    /// 完了ボタン OK
    /// </summary>
    public void onClickOk()
    {
        AudioManager.Play(SoundManager.SE_OK);
        // On the last reward, this leaves for home after 0.2 s. Otherwise it hides the dialog and
        // releases showDialog's wait so the next reward opens.
        if (isLastDialog)
        {
            StartCoroutine(turnToHome());
            return;
        } else {
                _objLBDialog.gameObject.SetActive(false);
                isActive = false;
        }
    }
    private IEnumerator turnToHome()
    {
        yield return new WaitForSeconds(0.2f);

        // ホーム画面へ
        SceneManager.Instance.RequestScene(SceneManager.Action.Reset, "MainHome");

    }

}
