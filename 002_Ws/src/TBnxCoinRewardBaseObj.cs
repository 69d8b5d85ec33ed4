/*
 * Builds the coin settlement display shown after a match and drives its presentation. Setup reads
 * the settled store coin reward from the result work data and the player's earlier coin count for
 * the same store from the before-match data, turning each coin entry and campaign entry into an
 * item row. StartProduction waits one second, opens the StoreCoinRewardObj with those rows and
 * waits until it is no longer busy, while IsBusy keeps the OK button disabled. Once idle, OK or
 * the back key plays a sound and requests the friend request scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;

public class TBnxCoinRewardBaseObj : MonoBehaviour, IBackKeyMessage, IEventSystemHandler
{
    [SerializeField]
    private StoreCoinRewardObj _coinReward = null;

    [SerializeField]
    private Button _okButton = null;


    private StoreCoinRewardObj.DataParam _dataParam = null;

    public bool IsBusy { get; private set; }


    public void Setup()
    {
        // Stays disabled until the production finishes; setBusy(false) is the only other place in
        // this class that sets it.
        _okButton.interactable = false;

        // 清算データ
        var endMatchWork = Work.Result.Mode.Em.EndMatch;
        var coinRewardWork = endMatchWork.StoreCoinReward;
        uint storeId = coinRewardWork.StoreId;
        // If no entry matches this store, or the match is deleted, the starting total below
        // becomes 0.
        var beforeCoinWork = Work.Before.User.StoreCoins.FirstOrDefault((StoreCoinWork elm) => elm.StoreId == storeId);
        Func<StrKeyAndValueWork, StoreCoinRewardObj.ItemParam> itemParamFunc = (StrKeyAndValueWork work) =>
        {
            // An entry with an empty string key gets an empty label instead of a text lookup.
            string name = string.IsNullOrEmpty(work.DispString.StrKey)
                ? string.Empty
                : TextResources.GetText(work.DispString.StrKey, false);

            return new StoreCoinRewardObj.ItemParam()
            {
                type = StoreCoinRewardObj.ItemParam.Type.Nonmal,
                text = name,
                value = work.Value,
            };
        };

        // パラメータ作成
        _dataParam = new StoreCoinRewardObj.DataParam();
        _dataParam.storeId = storeId;
        _dataParam.height = 450;
        // The stored coin count is cast to int for the starting total.
        _dataParam.initTotalValue = (int)((beforeCoinWork != null && !beforeCoinWork.IsDeleted()) ? beforeCoinWork.Coin : 0);

        // 持ちコインアイテム
        foreach (StrKeyAndValueWork work in coinRewardWork.StoreCoins)
        {
            _dataParam.itemList.Add(itemParamFunc(work));
        }

        // キャンペーンボーナスアイテム
        foreach (StrKeyAndValueWork work in coinRewardWork.Campaigns)
        {
            _dataParam.itemList.Add(itemParamFunc(work));
        }

    }

    private void setBusy(bool busy)
    {
        IsBusy = busy;
        _okButton.interactable = !busy;
    }

    /// <summary>
    /// コイン演出開始
    /// </summary>
    public void StartProduction()
    {
        // Calls made while a production is running are ignored, so at most one production
        // coroutine runs at a time.
        if (!IsBusy)
        {
            Debug.Log("イレブンマッチコイン清算画面演出開始");

            setBusy(true);
            StartCoroutine(productionProc());
        }
    }

    private IEnumerator productionProc()
    {
        yield return new WaitForSeconds(1.0f);
        // Back key messages received by the reward object are passed to this object, where
        // OnBackKeyRecieved plays the NG sound while busy.
        _coinReward.SetBackKeyMessageTransferObject(gameObject);
        _coinReward.Open(_dataParam, OnOkButtonClicked);
        yield return new WaitWhile(() => _coinReward.IsBusy);

        setBusy(false);
    }

    /// <summary>
    /// OKボタン押下
    /// </summary>
    public void OnOkButtonClicked()
    {
        if (!IsBusy)
        {
            USnd.AudioManager.Play(SoundManager.SE_OK, -1f);

            // フレンド申請画面に遷移
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "TBFriendRequest", null, false);
        }
    }

    void IBackKeyMessage.OnBackKeyRecieved()
    {
        if (IsBusy)
        {
            USnd.AudioManager.Play(SoundManager.SE_NG, -1f);
        }
        else
        {
            OnOkButtonClicked();
        }
    }
}
