/*
 * Keeps a static index of the user's held items for an item list screen. BuildLocalItemDic clears
 * it and refills it from WorkData.Work.User.Items for four categories, with each entry's price and
 * order taken from master data, so the getters return nothing until it has run. Entries are keyed
 * by a local ID that packs the category and item ID into one ulong; GetLocalId builds that ID and
 * GetCategory and GetItemId split it again. A separate list of local IDs per category lets callers
 * fetch one tab's items, and a default tab value is stored alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CSDEF;
using Ws.WorkData.Common;

/// <summary>
/// アイテム一覧 共通部品
/// </summary>
public static class ItemListCommon
{
    /// <summary>
    /// None is -1, so Training, Material and Consumption take the values 0, 1 and 2.
    /// </summary>
    public enum TAB
    {
        None = -1,

        Training,
        Material,
        Consumption,
    }

    /// <summary>
    /// デフォルトトレーニングタブ
    /// </summary>
    public static TAB GetDefaultTab()
    {
        return _defaultTab;
    }
    /// <summary>
    /// デフォルトトレーニングタブ
    /// </summary>
    public static void SetDefaultTab(TAB tab)
    {
        _defaultTab = tab;
    }

    /// <summary>
    /// ローカルデータ
    /// </summary>
    [Serializable]
    public class LocalItemData
    {
        /// <summary>
        /// Holds the category in the high 32 bits and the item ID in the low 32 bits, as built by
        /// GetLocalId.
        /// </summary>
        public ulong localId { get; set; }
        public bool deleted { get; set; }
        public uint itemId { get; set; }
        public uint itemNum { get; set; }
        public ITEM.CATE category { get; set; }
        public uint price { get; set; }
        public uint priority { get; set; }
    }

    /// <summary>
    /// ローカルアイテム情報の取得
    /// </summary>
    public static List<LocalItemData> GetLocalItemList()
    {
        // Returns a new list on each call, in the dictionary's own order, with no sorting applied
        // here.
        return _localItemDic.Values.ToList();
    }

    /// <summary>
    /// カテゴリとアイテム固有IDからローカルIDを生成する
    /// </summary>
    /// <param name="category">アイテムカテゴリ</param>
    /// <param name="itemId">アイテム固有ID</param>
    public static ulong GetLocalId(ITEM.CATE category, uint itemId)
    {
        // Example: a category whose value is 3 with item ID 1001 gives 3 << 32 | 1001 =
        // 12884902889; casting to ulong before the shift keeps the category bits.
        return (ulong)category << 32 | itemId;
    }

    /// <summary>
    /// ローカルIDの生成
    /// </summary>
    public static ulong GetLocalId(ItemWork item)
    {
        return (ulong)item.ItemCatId << 32 | item.ItemId;
    }

    /// <summary>
    /// ローカルIDからカテゴリを取得する
    /// </summary>
    /// <param name="localId">ローカルID</param>
    public static ITEM.CATE GetCategory(ulong localId)
    {
        // Reverses GetLocalId: 12884902889 >> 32 gives 3.
        return (ITEM.CATE)(localId >> 32 & 0xffffffff);
    }

    /// <summary>
    /// ローカルIDからアイテム固有IDを取得する
    /// </summary>
    /// <param name="localId">ローカルID</param>
    public static uint GetItemId(ulong localId)
    {
        // Keeps the low 32 bits, so 12884902889 gives 1001.
        return (uint)(localId & 0xffffffff);
    }

    /// <summary>
    /// ローカルアイテムデータの構築
    /// </summary>
    public static void BuildLocalItemDic()
    {
        // 全クリア
        _localItemDic.Clear();
        // The category lists are emptied but kept, so all four keys stay present for the Add
        // further down.
        foreach (var pair in _localCtegoryDic)
        {
            pair.Value.Clear();
        }

        // 全アイテム取得と作成
        var allItems = Ws.WorkData.Work.User.Items;
        // Only these four categories are indexed; items of any other category are never added.
        var catList = new ITEM.CATE[] {
            ITEM.CATE.PARAM_RECOVERY,
            ITEM.CATE.SP_SKILL_MATERIAL,
            ITEM.CATE.CARD_EXP,
            ITEM.CATE.SP_MATCH_UNLOCK
        };
        foreach (var cat in catList)
        {
            if (!allItems.ContainsKey((int)cat))
                continue;
            var items = allItems[(ulong)cat];
            foreach (var item in items)
            {
                // Deleted entries and zero counts are skipped, so every indexed item has a count
                // of at least one.
                if (item.IsDeleted() || item.ItemNum == 0)
                    continue;
                var localId = GetLocalId(item);
                var price = getItemSellPrice(cat, item.ItemId);
                var priority = getItemOrderPriority(cat, item.ItemId);
                // Dictionary.Add throws if two items produce the same local ID.
                _localItemDic.Add(localId, new LocalItemData()
                {
                    localId = localId,
                    itemId = item.ItemId,
                    itemNum = item.ItemNum,
                    category = cat,
                    price = price,
                    priority = priority
                });
                _localCtegoryDic[cat].Add(localId);
            }
        }
    }

    /// <summary>
    /// 売却単価の取得
    /// </summary>
    private static uint getItemSellPrice(ITEM.CATE category, uint itemId)
    {
        // Only skill material and card exp items look up a price; the other two indexed categories
        // keep 0.
        uint price = 0;

        switch (category)
        {
            case ITEM.CATE.SP_SKILL_MATERIAL:               // SPスキル強化
                var itemSkillMtl = Ws.MasterData.ItemSkillMaterial[itemId];
                price = itemSkillMtl.Price;
                break;

            case ITEM.CATE.CARD_EXP:                        // カード経験値
                var itemCardExp = Ws.MasterData.ItemCardExp[itemId];
                price = itemCardExp.Price;
                break;
        }

        return price;
    }

    /// <summary>
    /// 表示順の取得
    /// </summary>
    private static uint getItemOrderPriority(ITEM.CATE category, uint itemId)
    {
        // Recovery, skill material and card exp items read OrderPriority from master data;
        // SP_MATCH_UNLOCK keeps 0.
        uint priority = 0;

        switch (category)
        {
            case ITEM.CATE.PARAM_RECOVERY:                  // コンディションアップ
                var itemRecovery = Ws.MasterData.ItemRecovery[itemId];
                priority = itemRecovery.OrderPriority;
                break;

            case ITEM.CATE.SP_SKILL_MATERIAL:               // SPスキル強化
                var itemSkillMtl = Ws.MasterData.ItemSkillMaterial[itemId];
                priority = itemSkillMtl.OrderPriority;
                break;

            case ITEM.CATE.CARD_EXP:                        // カード経験値
                var itemCardExp = Ws.MasterData.ItemCardExp[itemId];
                priority = itemCardExp.OrderPriority;
                break;
        }

        return priority;
    }

    /// <summary>
    /// ローカルアイテム情報の取得
    /// </summary>
    public static LocalItemData GetLocalItemData(ulong localId)
    {
        // A local ID of zero is treated as no selection and returns null, as does any ID not in
        // the index.
        if (localId == 0 || !_localItemDic.ContainsKey(localId))
            return null;

        return _localItemDic[localId];
    }

    /// <summary>
    /// カテゴリ別ローカルID一覧の取得
    /// </summary>
    /// <param name="cate">カテゴリ</param>
    /// <returns>ローカルIDリスト</returns>
    public static List<ulong> GetCategoryLocalIdList(ITEM.CATE cate)
    {
        if (!_localCtegoryDic.ContainsKey(cate))
            return new List<ulong>();

        // Returns a copy, so callers can change the list without touching the index.
        return new List<ulong>(_localCtegoryDic[cate]);
    }

    /// <summary>
    /// デフォルトで表示するタブ
    /// </summary>
    private static TAB _defaultTab = TAB.None;
    /// <summary>
    /// ローカルアイテム情報
    /// </summary>
    private static Dictionary<ulong, LocalItemData> _localItemDic = new Dictionary<ulong, LocalItemData>();
    /// <summary>
    /// カテゴリ別IDリスト
    /// </summary>
    private static Dictionary<ITEM.CATE, List<ulong>> _localCtegoryDic = new Dictionary<ITEM.CATE, List<ulong>>(){
        { ITEM.CATE.PARAM_RECOVERY,  new List<ulong>()},
        { ITEM.CATE.SP_SKILL_MATERIAL, new List<ulong>()},
        { ITEM.CATE.CARD_EXP,  new List<ulong>()},
        { ITEM.CATE.SP_MATCH_UNLOCK, new List<ulong>()},
    };
}
