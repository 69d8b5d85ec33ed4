/*
 * Static helpers for coin stores that read store and store-item master data, the player's purchase
 * counters in the work data, and a per-store "last shown" time kept in local save data.
 * New-arrival detection works in two steps: SetStoreDispDateTime records when a store was shown,
 * and IsNewArrivalStore later compares the buyable item list at that saved time with the list at a
 * check time, both built by GetBuyableItemIds. GetBuyableItemIds and GetExchangeTimeNum both test
 * purchase limits through GetBuyCount. GetBuyCount treats a daily, weekly or monthly count as zero
 * once the check time reaches the next period boundary after the counter's last update. Overloads
 * without a time argument use the current JST time from WTTime.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Mode.CoinStore;

public static class CoinStoreCommon
{
    public const uint FIRST_EXPLAIN_ID = 13;

    /// <summary>
    /// 表示アクティブなストアID
    /// </summary>
    public static CSDEF.COIN_STORE.STORE_ID ActiveStoreId
    {
        get { return _activeStoreId; }
        set { _activeStoreId = value; }
    }

    /// <summary>
    /// Static, so every caller shares it; it starts as ST_NONE until a caller sets the store being
    /// shown.
    /// </summary>
    private static CSDEF.COIN_STORE.STORE_ID _activeStoreId = CSDEF.COIN_STORE.STORE_ID.ST_NONE;

    /// <summary>
    /// ストアの表示済み日時にて上書き
    /// </summary>
    /// <param name="storeId"></param>
    /// <param name="dispDt"></param>
    public static void SetStoreDispDateTime(
        CSDEF.COIN_STORE.STORE_ID storeId,
        DateTime dispDt)
    {
        // ストアの表示済み日時を上書き
        if (storeId != CSDEF.COIN_STORE.STORE_ID.ST_NONE)
        {
            // The whole map is loaded, the entry for this store is added or replaced, and the
            // whole map is saved back. ST_NONE is never written.
            Dictionary<int, DateTime> dispDtDic = LocalSaveData.LoadDispCoinStoreItemList();
            dispDtDic[(int)storeId] = dispDt;
            LocalSaveData.SaveDispCoinStoreItemList(dispDtDic);
        }
    }
    /// <summary>
    /// ストアの表示済み日時にて上書き（現時刻にて）
    /// </summary>
    /// <param name="storeId"></param>
    public static void SetStoreDispDateTime(
        CSDEF.COIN_STORE.STORE_ID storeId)
    {
        SetStoreDispDateTime(
            storeId,
            WTTime.GetNowJST());
    }

    /// <summary>
    /// 新入荷確認（全含）
    /// </summary>
    /// <param name="checkDt"></param>
    /// <returns></returns>
    public static bool IsNewArrivalStoreAll(DateTime checkDt)
    {
        // 各ストアについて
        foreach (CSDEF.COIN_STORE.STORE_ID storeId in Enum.GetValues(typeof(CSDEF.COIN_STORE.STORE_ID)))
        {
            // Enum.GetValues walks every declared store ID, including ST_NONE, which is skipped
            // here.
            if (storeId == CSDEF.COIN_STORE.STORE_ID.ST_NONE)
            {
                continue;
            }

            // 新入荷が存在しているか
            if (IsNewArrivalStore(storeId, checkDt))
            {
                // Stops at the first store that reports a new arrival; false is returned only when
                // none does.
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 新入荷確認（全含）
    /// </summary>
    /// <returns></returns>
    public static bool IsNewArrivalStoreAll()
    {
        return IsNewArrivalStoreAll(WTTime.GetNowJST());
    }
    /// <summary>
    /// 新入荷確認
    /// </summary>
    /// <param name="storeId"></param>
    /// <param name="checkDt"></param>
    /// <returns></returns>
    public static bool IsNewArrivalStore(
        CSDEF.COIN_STORE.STORE_ID storeId,
        DateTime checkDt)
    {
        // 無効なストアは除外
        if (storeId == CSDEF.COIN_STORE.STORE_ID.ST_NONE)
        {
            // A store that has never been shown has no saved entry, so the lookup below also
            // returns false for it.
            return false;
        }

        // 初期化
        DateTime lastDt = DateTime.MinValue;

        // 表示済み一覧取得
        Dictionary<int, DateTime> dispDtDic = LocalSaveData.LoadDispCoinStoreItemList();

        // 最終表示済み参照
        if (!dispDtDic.TryGetValue((int)storeId, out lastDt))
        {
            // 表示済み未検出
            return false;
        }

        // 入荷事情取得
        List<uint> beforeIds = GetBuyableItemIds(storeId, lastDt);
        // Builds the buyable list at the last shown time and the list at the check time. Any
        // difference counts as a new arrival, whether an item was added, removed or replaced.
        // Example: saved {5, 3} against now {5, 3, 7} differs in count and gives true.
        List<uint> afterIds = GetBuyableItemIds(storeId, checkDt);

        // 要素数が異なる
        if (beforeIds.Count != afterIds.Count)
        {
            return true;
        }

        // 要素を順に確認
        for (int idxId = 0; idxId < afterIds.Count; idxId++)
        {
            // 要素が異なる
            if (beforeIds[idxId] != afterIds[idxId])
            {
                // Both lists are sorted by the same priority-then-ID rule, so comparing position
                // by position is meaningful. An item replaced by another at the same position is
                // caught here even when the counts match.
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 新入荷確認
    /// </summary>
    /// <param name="storeId"></param>
    /// <returns></returns>
    public static bool IsNewArrivalStore(CSDEF.COIN_STORE.STORE_ID storeId)
    {
        return IsNewArrivalStore(storeId, WTTime.GetNowJST());
    }

    /// <summary>
    /// マスター購入情報取得
    /// </summary>
    /// <param name="storeId"></param>
    /// <returns></returns>
    public static List<uint> GetBuyableItemIds(
        CSDEF.COIN_STORE.STORE_ID storeId,
        DateTime baseDt)
    {
        // 原初コインストアアイテムID操作用
        HashSet<uint> origItemIds = new HashSet<uint>();
        // 有効フィルタ済みアイテムID操作用
        // ※本クエリの返り値用
        HashSet<uint> availableItemIds = new HashSet<uint>();

        // アイテムIDの参照イテレーション
        foreach (MasterCoinStoreItem element in MasterData.CoinStoreItem)
        {
            // ストアID不一致
            if (element.CoinStoreId != (uint)storeId)
            {
                // Items of other stores are skipped. The sale window checked next is
                // start-inclusive and end-exclusive, so an item whose SaleEndDt equals baseDt is
                // already out of sale.
                continue;
            }

            // 有効と仮定
            bool isAvailable = true;

            // 購入期間外
            if (baseDt < element.SaleStartDt ||
                element.SaleEndDt <= baseDt)
            {
                // 購入期間外
                isAvailable = false;
            }
            else
            {
                // 購入条件確認
                // 購入回数カウンタ
                var counter = Work.Mode.CoinStore.BuyCounters[element.Id];
                // 入手可能数
                uint[][] buyCounterInfos = new []
                {
                    new uint[] {element.MaxBuyCnt, counter.BuyCnt},
                    new uint[] {element.MaxDailyBuyCnt, GetBuyCount((uint)element.Id, BUYCOUNT_TYPE.Daily, baseDt)},
                    new uint[] {element.MaxWeeklyBuyCnt, GetBuyCount((uint)element.Id, BUYCOUNT_TYPE.Weekly, baseDt)},
                    new uint[] {element.MaxMonthlyBuyCnt, GetBuyCount((uint)element.Id, BUYCOUNT_TYPE.Monthly, baseDt)}
                };
                // Reached only inside the sale window. A limit of 0 means no limit for that kind,
                // and an item fails as soon as any nonzero limit is reached. Example:
                // MaxDailyBuyCnt 3 with 3 purchases before the next day boundary fails, while
                // MaxBuyCnt 0 with 50 purchases still passes.
                foreach (var info in buyCounterInfos)
                {
                    var max = info[0];
                    var cnt = info[1];

                    // 購入回数の条件適合（上限あり且つ上限に達している）
                    if (max != 0 && max <= cnt)
                    {
                        // 購入回数NG
                        isAvailable = false;
                        break;
                    }
                }
            }

            // 有効と判定された場合
            if (isAvailable)
            {
                // リストに追加
                availableItemIds.Add((uint)element.Id);
                // 原初のコインストアアイテムIDを取得
                uint origItemId = element.OriginalCoinStoreItemId;
                // 原初のコインストアアイテムには設定がある場合
                if (origItemId != 0)
                {
                    // An available item that names an original item records that original's ID, so
                    // the original is dropped from the result below. A value of 0 means it has
                    // none.
                    origItemIds.Add(origItemId);
                }
            }
        }

        // 原初コインストアアイテムの除外を判定
        foreach (var itemId in origItemIds)
        {
            // Removal runs after the full scan, so it does not depend on the master data order.
            // Example: if items 10 and 20 are both available and item 20's OriginalCoinStoreItemId
            // is 10, only 20 remains.
            if (availableItemIds.Contains(itemId))
            {
                // 有効対象から除外
                availableItemIds.Remove(itemId);
            }
        }

        // 戻り値用一時保管
        var iapItemIds = availableItemIds.ToList();
        // The HashSet has no defined order, so this sort fixes the list order: OrderPriority
        // descending, then ascending ID on ties. Example: id 4 with priority 5, id 2 with priority
        // 1 and id 1 with priority 5 give [1, 4, 2].
        iapItemIds.Sort(delegate (uint idA, uint idB) {
            MasterCoinStoreItem masterA = MasterData.CoinStoreItem[idA];
            MasterCoinStoreItem masterB = MasterData.CoinStoreItem[idB];

            if (masterA.OrderPriority == masterB.OrderPriority)
            {
                return idA.CompareTo(idB);
            }

            // 表示優先順位の大きいものを先頭に
            return masterA.OrderPriority > masterB.OrderPriority ? -1 : 1;
        });

        // 入手物品予定リスト
        return iapItemIds;
    }
    /// <summary>
    /// マスター購入情報取得
    /// </summary>
    /// <param name="storeId"></param>
    /// <returns></returns>
    public static List<uint> GetBuyableItemIds(
        CSDEF.COIN_STORE.STORE_ID storeId)
    {
        return GetBuyableItemIds(storeId, WTTime.GetNowJST());
    }

    /// <summary>
    /// ストアコイン数取得
    /// </summary>
    /// <returns></returns>
    public static uint GetStoreCoinNum(CSDEF.COIN_STORE.STORE_ID storeId)
    {
        // Stays 0 for ST_NONE. Otherwise the held amount is read as a STORE_COIN reward whose
        // second category is the store ID.
        uint result = 0;
        if (storeId != CSDEF.COIN_STORE.STORE_ID.ST_NONE)
        {
            ItemUtil.GetRewardHaveNum(
                out result,
                CSDEF.REWARD.CATE.STORE_COIN,
                (uint)storeId);
        }
        return result;
    }
    /// <summary>
    /// ストアコイン名取得
    /// </summary>
    /// <returns></returns>
    public static string GetStoreCoinName(CSDEF.COIN_STORE.STORE_ID storeId)
    {
        // Returns an empty string for ST_NONE; otherwise the store's master row is looked up by
        // its int ID.
        string coinName = String.Empty;
        if (storeId != CSDEF.COIN_STORE.STORE_ID.ST_NONE)
        {
            int tempStoreId = (int)storeId;
            MasterCoinStore data = Ws.MasterData.CoinStore[tempStoreId];
            coinName = data.StoreCoinName;
        }
        return coinName;
    }
    /// <summary>
    /// ストア名称取得
    /// </summary>
    /// <returns></returns>
    public static string GetCoinStoreName(CSDEF.COIN_STORE.STORE_ID storeId)
    {
        // The same ST_NONE rule and master lookup as GetStoreCoinName, but this returns the
        // store's own name.
        string storeName = string.Empty;
        if (storeId != CSDEF.COIN_STORE.STORE_ID.ST_NONE)
        {
            int tempStoreId = (int)storeId;
            MasterCoinStore data = Ws.MasterData.CoinStore[tempStoreId];
            storeName = data.CoinStoreName;
        }
        return storeName;
    }

    /// <summary>
    /// 購入情報を取得
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="rewardName"></param>
    /// <param name="rewardDesc"></param>
    /// <param name="rewardNum"></param>
    /// <param name="haveNum"></param>
    /// <returns></returns>
    public static bool GetPurchaseItemInfo(
        uint itemId,
        out string rewardName,
        out string rewardDesc,
        out uint rewardNum,
        out uint haveNum)
    {
        // ID 0 fills every out value with empty or zero and returns false before touching master
        // data.
        if (itemId == 0)
        {
            rewardName = String.Empty;
            rewardDesc = String.Empty;
            rewardNum = 0;
            haveNum = 0;
            return false;
        }

        // 対象アイテムのマスターデータ取得
        MasterCoinStoreItem data = Ws.MasterData.CoinStoreItem[itemId];

        // 報酬に関する情報を設定
        CSDEF.REWARD.CATE rewardCat1 = data.RewardCat1;
        uint rewardCat2 = data.RewardCat2;
        uint rewardCat3 = data.RewardCat3;
        // The name and description both come from the reward's three category values, not from the
        // store item itself.
        rewardName = Ws.ItemUtil.GetRewardName(
                        rewardCat1,
                        rewardCat2,
                        rewardCat3);
        rewardDesc = Ws.ItemUtil.GetRewardDesc(rewardCat1, rewardCat2, rewardCat3);
        rewardNum = data.RewardNum;
        // The method's result is whatever the held-count lookup returns, so it does not reflect
        // the name or description.
        return Ws.ItemUtil.GetRewardHaveNum(out haveNum, rewardCat1, rewardCat2, rewardCat3);
    }

    /// <summary>
    /// 個数タイプ
    /// </summary>
    public enum BUYCOUNT_TYPE
    {
        Total,
        Daily,
        Weekly,
        Monthly,
    }

    /// <summary>
    /// 購入回数取得
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="type"></param>
    /// <param name="checkDt"></param>
    /// <returns></returns>
    public static uint GetBuyCount(
        uint itemId,
        BUYCOUNT_TYPE type,
        DateTime checkDt)
    {
        // ID 0 returns 0 without looking up a counter.
        if (itemId == 0)
        {
            return 0;
        }

        // 個数作業領域
        BuyCounterWork buyCounter = Work.Mode.CoinStore.BuyCounters[itemId];

        // 個数を参照
        uint buyCnt = 0;
        // Total is read as stored. The periodic counts are read only while checkDt is still inside
        // the period that began at the counter's last update; otherwise 0 is returned and the
        // stored counter is left unchanged.
        switch (type)
        {
            case BUYCOUNT_TYPE.Total:
                buyCnt = buyCounter.BuyCnt;
                break;
            case BUYCOUNT_TYPE.Daily:
                // The daily count is used only if checkDt is before the next day boundary after
                // LastUpdateDt. Example: a purchase recorded on one day, checked after the
                // following day boundary, gives 0.
                if (checkDt < WTTime.GetBoundaryNextDay(buyCounter.LastUpdateDt))
                {
                    buyCnt = buyCounter.DailyBuyCnt;
                }
                break;
            case BUYCOUNT_TYPE.Weekly:
                // The same rule as the daily case, using the next week boundary.
                if (checkDt < WTTime.GetBoundaryNextWeek(buyCounter.LastUpdateDt))
                {
                    buyCnt = buyCounter.WeeklyBuyCnt;
                }
                break;
            case BUYCOUNT_TYPE.Monthly:
                // The same rule as the daily case, using the next month boundary.
                if (checkDt < WTTime.GetBoundaryNextMonth(buyCounter.LastUpdateDt))
                {
                    buyCnt = buyCounter.MonthlyBuyCnt;
                }
                break;
            default:
                break;
        }

        return buyCnt;
    }
    /// <summary>
    /// 残り購入可能回数取得
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static int GetExchangeTimeNum(uint itemId)
    {
        if (itemId == 0)
        {
            // -1 means there is no remaining count to show. It is returned for ID 0 here, and
            // below when no limit is set or when the tightest limit is used up.
            return -1;
        }

        // 作業領域
        // 基準日時
        DateTime checkDt = WTTime.GetNowJST();
        // マスター購入情報
        MasterCoinStoreItem item = MasterData.CoinStoreItem[itemId];

        // 個数
        var counterInfos = new []
        {
            new uint[] {item.MaxBuyCnt, GetBuyCount(itemId, BUYCOUNT_TYPE.Total, checkDt)},
            new uint[] {item.MaxDailyBuyCnt, GetBuyCount(itemId, BUYCOUNT_TYPE.Daily, checkDt)},
            new uint[] {item.MaxWeeklyBuyCnt, GetBuyCount(itemId, BUYCOUNT_TYPE.Weekly, checkDt)},
            new uint[] {item.MaxMonthlyBuyCnt, GetBuyCount(itemId, BUYCOUNT_TYPE.Monthly, checkDt)}
        };

        // 購入可能回数
        uint remainCount = uint.MaxValue;
        // 購入可能回数が最小のタイプを保管
        int timeNumType = -1;

        // Keeps the smallest remaining count among the limits that are set (nonzero). Example: a
        // total limit of 10 with 4 bought leaves 6, and a daily limit of 3 with 1 bought leaves 2,
        // so the result is 2.
        for (int idxType = 0; idxType < counterInfos.Length; idxType++)
        {
            var info = counterInfos[idxType];
            uint max = info[0];
            uint cnt = info[1];

            // 計算し、設定
            if (max != 0)
            {
                uint calculatedCount = Util.USub(max, cnt);
                if (calculatedCount < remainCount)
                {
                    remainCount = calculatedCount;
                    // The index of the tightest limit is recorded, but below it serves only to
                    // tell whether any limit was set at all.
                    timeNumType = idxType;
                }
            }
        }

        // 戻り値用
        int result = -1;

        // 無制限OR？
        if (timeNumType >= 0 && remainCount != 0)
        {
            // 購入可能回数を設定
            result = (int)remainCount;
        }

        return result;
    }

    /// <summary>
    /// 購入する物品名を取得（指定条件）
    /// </summary>
    /// <param name="itemName"></param>
    /// <param name="itemNum"></param>
    /// <param name="isCountable"></param>
    /// <returns></returns>
    public static string GetPurchaseItemName(
        string itemName,
        uint itemNum,
        bool isCountable)
    {
        // When countable, the name and count are formatted through the TXT_ST__00067 text
        // resource; otherwise the name is returned as is.
        return
            isCountable ?
                string.Format(
                    TextResources.GetText("TXT_ST__00067"),
                    itemName,
                    itemNum) :
                itemName;
    }
}
