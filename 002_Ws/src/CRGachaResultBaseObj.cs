/*
 * Builds and shows the gacha reward list, and picks the scene that follows it. `init` clears any
 * earlier rows under `_objLoopTop`, loads the local play data, and adds one card row or item row
 * for each reward. After a short wait it turns scrolling on or off depending on whether the
 * content fits. Until `init` finishes, `IsEnd` stays false and the `CanvasGroup` alpha stays at 0,
 * so the panel is hidden and long touches are ignored. A long touch on an owned card opens its
 * detail dialog, and `onClickOk` chooses the next scene from the last stage and rank in
 * `CRDataManager`.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CRGachaResultBaseObj : MonoBehaviour, TouchEx.ILongTouchMessage {
  public GameObject _objLoopTop;
  public GameObject _objLoopCard;
  public GameObject _objLoopItem;
  public ScrollRect _scrMain;

  public bool IsEnd { get; private set; }

  void Awake() {
    // Starts transparent so the panel is not seen before `init` fills it.
    gameObject.GetComponent<CanvasGroup>().alpha = 0;
  }
  void Start() {
  }
  void Update() {
  }

  public IEnumerator init() {
    gameObject.GetComponent<CanvasGroup>().alpha = 0;
    IsEnd = false;

    // Removes rows left by an earlier `init` call so repeated calls do not stack entries.
    foreach (Transform tf in _objLoopTop.transform) {
      Destroy(tf.gameObject);
    }

    GachaCommon.LocalPlayData local = GachaCommon.GetLocalPlayData();
    // Yielded so that `rewardItemList` is filled before the loop reads it.
    yield return local.Setup(Ws.WorkData.Work.Result.Mode.Rtg.DoRtgGacha.GachaDisp);
    foreach (GachaCommon.RewardItemElm ele in local.rewardItemList) {
      GameObject curObj = null;

      if (ele.isCard) {
        curObj = Instantiate(_objLoopCard, _objLoopTop.transform, false);

        CRGachaResultCardInfo objScript = curObj.GetComponent<CRGachaResultCardInfo>();

        // A nonzero `userCardId` shows that owned card instance; otherwise the card is shown from
        // `cardId` together with its kira flag.
        if (ele.userCardId != 0) {
          objScript._objCardView.SetCard(ele.userCardId);
        }
        else {
          objScript._objCardView.SetCard(ele.cardId, ele.isKira);
        }

        if (ele.isNew) {
          objScript._objNew.SetActive(true);
        }
        else {
          objScript._objNew.SetActive(false);
        }

        // Only owned cards get a long-touch target; for the rest, `TouchEx` gets a null target and
        // long touch is disabled.
        bool detailFlag = ele != null && ele.userCardId != 0;

        TouchEx tex = objScript._objCardView.GetComponent<TouchEx>();
        if (tex != null) {
          tex.NotifyTarget = detailFlag ? gameObject : null;
          tex.Longtouch.Enable = detailFlag;
        }
      }
      else {
        curObj = Instantiate(_objLoopItem, _objLoopTop.transform, false);

        CRGachaResultItemInfo objScript = curObj.GetComponent<CRGachaResultItemInfo>();
        // The sprite is assigned inside the callback, so it is set whenever the loader calls back,
        // not necessarily before `init` moves on.
        Ws.TextureLoader.IconAgent.ExecSprite((tex2d) => {
          objScript._imgItemIcon.sprite = tex2d;
        }
        , ele.rewardCat1, ele.rewardCat2, ele.rewardCat3);

        uint num = ele.rewardNum;
        // The reward count is placed into the `TXT_CR__00064` format string, so a `rewardNum` of 3
        // puts "3" in its placeholder.
        objScript._txtNum.text = string.Format(Ws.TextResources.GetText("TXT_CR__00064"), num.ToString());
      }
    }
    // Gives the layout time to size the content before the heights are compared.
    yield return new WaitForSeconds(0.1f);

    // For example, content 400 high in a 600 viewport disables scrolling and hides the scrollbar
    // and handle images, while 800 against 600 turns them back on.
    if (_scrMain.content.rect.height <= _scrMain.viewport.rect.height) {
      _scrMain.verticalScrollbar.GetComponent<Image>().enabled = false;
      _scrMain.verticalScrollbar.handleRect.GetComponent<Image>().enabled = false;
      _scrMain.enabled = false;
    }
    else {
      _scrMain.verticalScrollbar.GetComponent<Image>().enabled = true;
      _scrMain.verticalScrollbar.handleRect.GetComponent<Image>().enabled = true;
      _scrMain.enabled = true;
    }

    // Set only after every row is built and the alpha is still 0, so `OnLongTouched` does nothing
    // before this point.
    IsEnd = true;
    gameObject.GetComponent<CanvasGroup>().alpha = 1;
  }

  void TouchEx.ILongTouchMessage.OnLongTouched(GameObject sender) {
    if (IsEnd == false) {
      return;
    }

    // `sender` is the card view whose `TouchEx` was given this object as its notify target.
    CardView cardViewScr = sender.GetComponent<CardView>();
    if (cardViewScr != null && cardViewScr.UserCardId != 0) {
      StartCoroutine(cardDetailPopupProc(cardViewScr.UserCardId));
    }
  }

  private IEnumerator cardDetailPopupProc(ulong userCardId) {
    // No dialog opens without a user card or while another dialog is already active, so dialogs do
    // not stack.
    if (userCardId == 0 
      || Ws.DialogManager.Instance.IsActive() == true) {
      yield break;
    }

    Ws.WorkData.Common.CardWork wkCard = Ws.WorkData.Work.User.Cards[userCardId];
    // Cards that are absent from, or marked deleted in, the user's card work data get no dialog.
    if (wkCard.Exists() == false || wkCard.IsDeleted() == true) {
      yield break;
    }

    Ws.DialogManager.Instance.ShowUserCard(wkCard);
    // Keeps the coroutine alive until the dialog closes.
    yield return new WaitWhile(() => { return Ws.DialogManager.Instance.IsActive(); });
  }

  // 完了時
  public void onClickOk() {
    USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

    // 既に解放されているステージでなかったら実行
    Ws.MasterRgStage stage = Ws.MasterData.RgStage[CRDataManager.LastStageId];

    // Counts the stages whose unlock prerequisite is the last played stage; zero means nothing
    // follows it, so the player goes back to league select.
    int unlockRankPrevStageNum = Ws.MasterData.RgStage.Where(r => r.UnlockRgStageId == CRDataManager.LastStageId)
      .Count();

    if (unlockRankPrevStageNum > 0) {
      // 次のレース取得 
      Ws.MasterRgStage stageTarget = Ws.MasterData.RgStage.Where(r => r.UnlockRgStageId == CRDataManager.LastStageId)
        .First();

      // 次のステージにいけるかどうかチェック
      if (CRDataManager.LastRank > stageTarget.UnlockRankPrevStage 
        && !Ws.WorkData.Work.Mode.RoadToGlory.Stages.ContainsKey(stageTarget.Id)) {
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "CRGameOver");
      }
      else {
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Follow, "CRSelectLeague");
      }
    }
    else {
      Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Follow, "CRSelectLeague");
    }
  }
}
