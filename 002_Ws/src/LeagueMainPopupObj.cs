/*
 * Fills the league reward popup with one row per reward rank band and one entry per reward inside
 * that band. init chooses the reward group id from work data for a normal league, or from the
 * special league master for a special league. It then groups that group's master reward rows by
 * division and rank range, and orders them by the start of the range. Existing rows are destroyed
 * and rebuilt from the prefabs. LeagueMainController calls init after the base object's init and
 * then measures _scrReward. OnClickRewardOk only hides the popup again.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// リーグメイン ポップアップオブジェクト
/// </summary>
public class LeagueMainPopupObj : MonoBehaviour
{
    /// <summary>リーグ報酬Popup</summary>
    public GameObject _objPopupReward;
    /// <summary>リーグ報酬Popup スクロールビュー</summary>
    public ScrollRect _scrReward;
    /// <summary>リーグ報酬Popup ループリスト親オブジェクト</summary>
    public GameObject _objLoopTop;
    /// <summary>リーグ報酬Popup ループリストアイテムオブジェクト(順位分)</summary>
    public GameObject _objLoopItem;
    /// <summary>リーグ報酬Popup ループリストアイテムオブジェクト(報酬分)</summary>
    public GameObject _objLoopItemListItem;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator init()
    {
        // ---------
        //   報酬一覧
        // ---------
        #region RewardInfo

        uint targetGroupId = 0;
        // The flag set by the league data manager decides whether normal or special league data
        // supplies the reward group.
        if (LeagueDataManager._bSpLeague == false)
        {
            // 通常リーグの処理変更不要
            targetGroupId = WorkData.Work.Mode.League.UserRankRewardGroupId;
        }
        else
        {
            // SPリーグ
            MasterSpLeague msSpLeague = MasterData.SpLeague[WorkData.Work.Mode.SpLeague.SpLeagueId];
            // The special league master row is looked up by the special league id held in work
            // data.
            targetGroupId = msSpLeague.RewardGroupId;
        }

        // rankMinでグルーピング
        var orderedRankGrping = MasterData.Reward
            .Where(ms => ms.RewardGroupId == targetGroupId)
            .GroupBy(ms => new
            {
                division  = ms.OptValue1,
                rankMin   = ms.RewardRangeStart,
                rankMax   = ms.RewardRangeEnd,
            })
            .OrderBy(grps => grps.Key.rankMin);

        /// ポップアップリスト
        // 全リストを削除する
        foreach (Transform n in _objLoopTop.transform)
        {
            // Destroy takes effect at the end of the frame, so the old rows still exist while the
            // new ones are added.
            GameObject.Destroy(n.gameObject);
        }

        // オブジェクトの高さを取得
        float targetItemHeight = _objLoopItemListItem.GetComponent<RectTransform>().rect.height;

        // Groups come out in ascending rankMin. Groups with the same rankMin but a different
        // division or rankMax stay separate rows, and they keep the order in which their keys
        // first appear in MasterData.Reward.
        foreach (var rankNum in orderedRankGrping)
        {
            // Popup順位情報にデータを設定
            // プレファブからオブジェクト生成しつつ情報をオブジェクトに格納
            GameObject ObjLoopItem = (GameObject) Instantiate(
                _objLoopItem,
                _objLoopTop.transform,
                false);

            LeagueMainRewardInfo obj1Script = ObjLoopItem.GetComponent<LeagueMainRewardInfo>();
            // This LayoutElement gets a preferred height of the reward count times the item prefab
            // height plus 8. For example, 3 rewards with 40-high items give 3*40+8 = 128.
            LayoutElement layoutElem = ObjLoopItem.GetComponent<LayoutElement>();

            // 順位
            uint tagetDiv = rankNum.Key.division;
            uint rankMin = rankNum.Key.rankMin;
            uint rankMax = rankNum.Key.rankMax;

            // For example, a range of 4 to 10 shows "4位-10位", and a range of 4 to 0 shows only
            // "4位".
            obj1Script._txtRank.text = "" + rankMin + "位";

            if (rankMax > 0)
            {
                obj1Script._txtRank.text += "-" + rankMax + "位";
            }

            // Popup報酬情報にデータを設定
            var rewardItems = rankNum.ToList();

            // レイアウト要素の高さを報酬品目数に応じてサイズ変更
            layoutElem.preferredHeight = ((float)rewardItems.Count * targetItemHeight) + 8;

            // Each reward is added under the rank row's own list parent, not under _objLoopTop.
            foreach (var rewardItem in rewardItems)
            {
                // プレファブからオブジェクト生成しつつ情報をオブジェクトに格納
                GameObject ObjLoopItem2 = (GameObject) Instantiate(
                    _objLoopItemListItem,
                    obj1Script._objLoopTop.transform,
                    false);

                // The icon is set from the callback passed to ExecSprite, not from any return
                // value here.
                LeagueMainRewardItemInfo objScriptItem = ObjLoopItem2.GetComponent<LeagueMainRewardItemInfo>();

                // 画像設定
                TextureLoader.IconAgent.ExecSprite(
                    tex => objScriptItem._imgItemIcon.SetSpriteAndEnabled(tex),
                    rewardItem.RewardCat1Id,
                    rewardItem.RewardCat2Id,
                    rewardItem.RewardCat3Id);

                // For example, a RewardNum of 5 shows "x5".
                objScriptItem._txtItemNum.text		    = "x" + rewardItem.RewardNum;
            }
        }

        #endregion

        // Nothing inside init yields, so the coroutine finishes in its first step.
        yield break;
    }

    // ---------------

    /// <summary>
    /// 報酬表示ポップアップ OKボタン押下時
    /// </summary>
    public void OnClickRewardOk()
    {
        // The close sound plays before the popup is hidden.
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_CLOSE, -1f);
        _objPopupReward.SetActive(false);
    }
}
