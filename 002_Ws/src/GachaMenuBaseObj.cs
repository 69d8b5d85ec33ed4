/*
 * Builds and runs the gacha menu screen: it lists active pickup cards, creates one plate per gacha
 * group, and handles plate, pickup and back-button events. rebuildScreenObject reads gacha work
 * data and master data and filters by one fixed JST time and by play limits. It then groups single
 * and multi draws by group id and instantiates plates ordered by priority. A busy flag, mirrored
 * to the CanvasGroup's interactable state, is set by Setup and cleared by OnAppearSceneEnd. That
 * flag, an open web view or a busy pickup area blocks every input handler. Gacha execution runs as
 * a coroutine through card-over, funds and confirm dialogs, then calls the API and moves to the 3D
 * play scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AssetBundles;
using USnd;

using Ws;
using Ws.Net.Mode.Gacha;
using Ws.Net;
using Ws.WorkData.Mode.Gachas;

[RequireComponent(typeof(CanvasGroup))]
public class GachaMenuBaseObj : MonoBehaviour, GachaMenuPlateItemObj.IEventNotify, GachaMenuPickupAreaObj.IPickupMessage
{
  /// <summary>
  /// Maps gacha group id to its instantiated plate; emptied and refilled on every rebuild.
  /// </summary>
  Dictionary<uint, GachaMenuPlateItemObj> _plateFromGroupIdDic = new Dictionary<uint, GachaMenuPlateItemObj>();

  [SerializeField]
  private GachaMenuPickupAreaObj _pickupArea;
  [SerializeField]
  private Transform _content;
  [SerializeField]
  private RectTransform _template;
  [SerializeField]
  private GameObject _prefab;

  private CanvasGroup _rootCvg;
  private bool _isBusy = false;
  public bool IsBusy => this.isBusyCheck();

  private void Awake()
  {
    this._rootCvg = this.GetComponent<CanvasGroup>();
    // The template stays hidden; plates are instantiated from _prefab, not from it.
    this._template.gameObject.SetActive(false);
  }

  /// <summary>
  /// Setup
  /// </summary>
  public void Setup()
  {
    this.rebuildScreenObject();
    // Input stays blocked after setup until OnAppearSceneEnd clears the busy flag.
    this.setBusy(true);
  }

  /// <summary>
  /// 画面表示完了イベント
  /// </summary>
  public void OnAppearSceneEnd()
  {
    this.setBusy(false);
  }

  /// <summary>
  /// 画面オブジェクトのクリア
  /// </summary>
  private void clearScreenObject()
  {
    foreach(var pair in this._plateFromGroupIdDic)
    {
      var itemObj = pair.Value;
      // Unity's Destroy takes effect at the end of the frame, so old plates briefly coexist with
      // the newly built ones.
      UnityEngine.Object.Destroy(itemObj.gameObject);
      itemObj = null;
    }
    this._plateFromGroupIdDic.Clear();
  }

  /// <summary>
  /// 再構築処理
  /// </summary>
  private void rebuildScreenObject()
  {
    this.clearScreenObject();

    // 稼働チェック用関数
    Func<GachaWork, MasterGacha, string> getActiveString = (wk, mst) => {
      Func<bool, string> b2s = (flg) => { return flg ? "o" : "x"; };
      var wkInfo = $" GachaID={wk.GachaId}"
                  + $" 期間={wk.StartDt.ToString("yyyy/MM/dd HH:mm:ss")}～{wk.EndDt.ToString("yyyy/MM/dd HH:mm:ss")}"
                  + $" 優先度={wk.Priority}"
                  + $" 実行回数={wk.PlayCnt}"
                  + $" 初回カウンタ(割引/抽選/報酬)={wk.FirstDiscountCnt}/{wk.FirstLotteryCnt}/{wk.FirstRewardCnt}"
                  + $" カウンタ(抽選/報酬)={wk.LotteryCnt}/{wk.RewardCnt}"
        ;

      var mstInfo = $" GroupID={mst.GachaGroupId}"
                  + $" 排出枚数={mst.CardNum}"
                  + $" 有償限定=[{b2s(mst.IsOnlyPaidPb)}]"
                  + $" PB消費量={mst.ConsumeNum}"
                  + $" Ticket消費量={mst.GachaTicketConsumeNum}"
                  + $" リトライ有無=[{b2s(mst.MaxRetryCount != 0)}]"
                  + $" 最大実行数={mst.MaxPlayCount}"
        ;

      return wkInfo + "\n" + mstInfo;
    };

    Dictionary<uint, GachaGroupElm> entryDic = new Dictionary<uint, GachaGroupElm>(); // Key=GroupId

    // ガチャ稼働状態の判定時刻は固定
    var nowDt = WTTime.GetNowJST();
    Log.Info(Log.Category.Gacha, "ガチャスケジュールチェック 基準時刻=" + nowDt.ToString("yyyy/MM/dd HH:mm:ss"), this.gameObject);

    // ピックアップの追加
    Log.Info(Log.Category.Gacha, "ガチャピックアップの設定", this.gameObject);
    List<uint> pickupIds = new List<uint>();
    foreach (var wkPick in WorkData.Work.Mode.Gacha.PickupCards)
    {
      var startDt = wkPick.StartDt;
      var endDt = wkPick.EndDt;
      // The active window is half-open: a pickup starting exactly at nowDt is shown, one ending
      // exactly at nowDt is not.
      if(nowDt < startDt || endDt <= nowDt)
      {
        // スケジュール的に稼働範囲外
        Log.Info(Log.Category.Gacha, "  => Skip: スケジュール範囲外", this.gameObject);
        continue;
      }
      foreach (WorkData.Common.UintValueWork wkValue in wkPick.CardIds)
      {
        pickupIds.Add(wkValue.Value);
      }
    }
    this._pickupArea.Setup(pickupIds);

    // ガチャプレートの作成
    Log.Info(Log.Category.Gacha, "ガチャプレートの設定", this.gameObject);
    foreach (var wkGacha in WorkData.Work.Mode.Gacha.Gachas)
    {
      var gachaId = wkGacha.GachaId;
      var mstPlate = MasterData.Gacha[gachaId];
      Log.Info(Log.Category.Gacha, getActiveString(wkGacha, mstPlate), this.gameObject);

      var startDt = wkGacha.StartDt;
      var endDt = wkGacha.EndDt;
      if(nowDt < startDt || endDt <= nowDt)
      {
        // スケジュール的に稼働範囲外
        Log.Info(Log.Category.Gacha, "  => Skip: スケジュール範囲外", this.gameObject);
        continue;
      }
      // MaxPlayCount 0 means no limit; with a limit of 3 and PlayCnt 3 the gacha is skipped.
      if (mstPlate.MaxPlayCount != 0 && wkGacha.PlayCnt >= mstPlate.MaxPlayCount)
      {
        // 制限回数到達
        Log.Info(Log.Category.Gacha, "  => Skip: 制限回数上限到達済み", this.gameObject);
        continue;
      }

      var groupId = mstPlate.GachaGroupId;
      GachaGroupElm elm;
      if (!entryDic.TryGetValue(groupId, out elm))
      {
        elm = new GachaGroupElm();
        entryDic.Add(groupId, elm);
      }

      // If a group has several gachas of the same kind, the last one iterated overwrites the
      // earlier ones; a kind never set keeps the default id 0.
      if (mstPlate.CardNum == 1)
      {
        // 単発
        elm.GidSingle = gachaId;
      }
      else
      {
        // 複数
        elm.GidMulti = gachaId;
      }
      // Group priority is the highest priority among its gachas, starting from 0.
      elm.Priority = Math.Max(elm.Priority, wkGacha.Priority);
    }

    // Highest priority first; for example, a group whose gachas have priorities 3 and 7 ranks at 7
    // and comes before a group at 4.
    var entryGachaGroupList = entryDic.Keys.OrderByDescending(gid => entryDic[gid].Priority);
    foreach (var groupId in entryGachaGroupList)
    {
      var entryItem = entryDic[groupId];
      // Passing false keeps the prefab's local layout values under _content instead of preserving
      // its world position.
      var go = UnityEngine.Object.Instantiate<GameObject>(this._prefab, this._content, false);
      go.name = $"GachaMenuPlate_{groupId}";
      var itemObj = go.GetComponent<GachaMenuPlateItemObj>();
      itemObj.Setup(entryItem.GidSingle, entryItem.GidMulti, this.gameObject);
      this._plateFromGroupIdDic.Add(groupId, itemObj);
    }
  }

  /// <summary>
  /// 戻るボタン押下
  /// </summary>
  public void OnBackButtonClicked()
  {
    // Setting busy before the scene request blocks a second back press during the transition.
    if (!this.isBusyCheck())
    {
      this.setBusy(true);
      SceneManager.Instance.RequestScene(SceneManager.Action.Back);
    }
  }

  void GachaMenuPlateItemObj.IEventNotify.OnCompleteSetup(GachaMenuPlateItemObj itemObj)
  {
    // プレート本体の初期化が終わったら、親のレイアウト再構築(ContentSizeFitter動作のため)
    LayoutRebuilder.MarkLayoutForRebuild(this._content as RectTransform);
  }

  void GachaMenuPlateItemObj.IEventNotify.OnClickHelpButton(GachaMenuPlateItemObj itemObj)
  {
    if (!this.isBusyCheck())
    {
      AudioManager.Play(SoundManager.SE_OK);
      WebViewManager.OpenWebViewWcSite(GachaCommon.GetHelpUrl(itemObj.GetGachaId()));
    }
  }

  private void setBusy(bool busy)
  {
    this._isBusy = busy;
    this._rootCvg.interactable = !busy;
  }

  private bool isBusyCheck()
  {
    // Input is refused while this screen is busy, a web view is open, or the pickup area reports
    // busy.
    return this._isBusy || WebViewManager.IsWebViewOpen() || this._pickupArea.IsBusy;
  }

  void GachaMenuPlateItemObj.IEventNotify.OnClickGachaButton(GachaMenuPlateItemObj itemObj, GachaMenuPlateItemObj.Type type)
  {
		Log.Info(Log.Category.Gacha, $"ガチャ実行ボタンが押下された: GroupId={itemObj.GroupId}, Type=[{type.ToString()}]");
    if (!this.isBusyCheck())
    {
      this.setBusy(true);
      AudioManager.Play(SoundManager.SE_OK);
      SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(false); // ドロワー開いた扱い
      StartCoroutine(gachaExecProc(itemObj, type));
    }
  }

  private IEnumerator gachaExecProc(GachaMenuPlateItemObj itemObj, GachaMenuPlateItemObj.Type type)
  {
    // カード超過ダイアログ処理
    DialogManager.CARDOVER_RESULT result = DialogManager.CARDOVER_RESULT.None;
    // Waits until the card-over dialog closes; any result other than NoProblem aborts and restores
    // input.
    SingletonMonoBehaviour<DialogManager>.Instance.ShowCardOverDialog((res) => result = res, true);
    yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
    if (result != DialogManager.CARDOVER_RESULT.NoProblem)
    {
      this.setBusy(false);
      SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
      yield break;
    }

    // ステータスの取得
    var isTicket = type == GachaMenuPlateItemObj.Type.Ticket;
    var isPaid = itemObj.IsPaidOnly();
    UInt64 itemNameOpt = 0;
    var wkUser = WorkData.Work.User;
    var cost = itemObj.GetCost(type);
    var nowCaptal = isTicket ? wkUser.GachaTicket : wkUser.Pb;
    // Chooses the balance to check: tickets for ticket draws, paid PB for paid-only plates
    // (itemNameOpt 1 also selects the paid item name below), otherwise regular PB.
    if(isTicket)
    {
      nowCaptal = wkUser.GachaTicket;
    }
    else if(isPaid)
    {
      nowCaptal = wkUser.PaidPb;
      itemNameOpt = 1;
    }
    else
    {
      nowCaptal = wkUser.Pb;
    }

    if (cost > nowCaptal)
    {
      // ショートフォール
      var title = TextResources.GetText("TXT_PD__00017");
      var msg = TextResources.GetText("TXT_PD__00018");
      string[] buttons = { TextResources.GetText("TXT_PD__00011"), TextResources.GetText("TXT_PD__00019")};

      int buttonId = -1;
      SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(msg, buttons, title, (id) => buttonId = id, 0, 0, DialogManager.SizeType.Small);
      yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

      // Button 1 moves to the PB store with a Reset transition; only the other choice re-enables
      // the menu.
      if (buttonId == 1)
      {
        // PBストアへ
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "PBStoreTop");
      }
      else
      {
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
      }
      this.setBusy(false);
      yield break;
    }

    // 消費後予測値の取得
    var afterCaptal = nowCaptal > cost ? nowCaptal - cost : 0;

    {
      var title = TextResources.GetText("TXT_PD__00008");
      // メッセージ取得
      var itemName = isTicket
        ? ItemUtil.GetRewardName(CSDEF.REWARD.CATE.GACHA_TICKET, 0, 0, 0, 0)
        : ItemUtil.GetRewardName(CSDEF.REWARD.CATE.EB, 0, 0, itemNameOpt, 0);
      var msg = string.Format(TextResources.GetText("TXT_PD__00009"), itemName, cost)
                + "\n\n"
                + string.Format(TextResources.GetText("TXT_PD__00010"), nowCaptal, afterCaptal)
        ;

      int buttonId = -1;
      SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(msg, DialogManager.TemplateType.CancelOk, title, id => buttonId = id, 999);
      // Waits for the callback to set an id rather than for the dialog to close; id 0 is treated
      // as cancel.
      yield return new WaitWhile(() => buttonId < 0);

      if (buttonId == 0)
      {
        this.setBusy(false);
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(true);
        yield break;
      }
    }

    // ガチャ実行
    var gachaId = itemObj.GetGachaId(type);
    // Looks up the work record for the id chosen by type: single, multi or ticket.
    var wkGacha = WorkData.Work.Mode.Gacha.Gachas[gachaId];
    var lotIds = GachaCommon.GetGachaLotteryIds(wkGacha);
    var useGachaTicket = type == GachaMenuPlateItemObj.Type.Ticket;

    // API通信
    yield return WebApiManager.Request<DoGacha>(new DoGacha() { GachaId = gachaId, UseGachaTicket = useGachaTicket });
			SoundManager.StopBgm();

    {
      // ガチャプレイ遷移
      var local = GachaCommon.GetLocalPlayData();
      yield return local.Setup(Ws.WorkData.Work.Result.Mode.Gacha.DoGacha.GachaDisp);
    }
    SceneManager.Instance.RequestScene(SceneManager.Action.Ahead, "GachaPlay3d");

    // Busy is cleared only after the scene request has been issued.
    setBusy(false);
  }

  void GachaMenuPickupAreaObj.IPickupMessage.OnPickupDetailInfo(uint pickupId)
  {
    // Pickup id 0 is ignored; otherwise the screen stays busy until the master card dialog closes.
    if (pickupId != 0 && !this.isBusyCheck())
    {
      this.setBusy(true);
			Log.Info(Log.Category.Gacha, $"ピックアップ画像が長押しされた: PickupId={pickupId}");
      AudioManager.Play(SoundManager.SE_OK);
      StartCoroutine(pickupExecProc(pickupId));
    }
  }

  private IEnumerator pickupExecProc(uint pickupId)
  {
    SingletonMonoBehaviour<DialogManager>.Instance.ShowMasterCard(pickupId, true);
    yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
    setBusy(false);
  }

  /// <summary>
  /// Per-group accumulator: one single and one multi gacha id (0 when absent) and the highest
  /// priority seen.
  /// </summary>
  private class GachaGroupElm
  {
    public uint GidSingle { get; set; }
    public uint GidMulti { get; set; }
    public uint Priority { get; set; }
  }
}
