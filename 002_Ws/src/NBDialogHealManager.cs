/*
 * Runs the recovery step before a match that costs GP or BP. ShowHealDialog reads the user's
 * current value once and reports success at once if both cost values are covered. Otherwise it
 * filters the offered options with GetHealSelectListEnable. With none usable it shows either a
 * no-recovery dialog or a message dialog, each of which can lead to a store scene. With some
 * usable it shows a selection dialog and then a confirmation dialog. It then sends the matching
 * server request, reads the result work data, and calls back with whether the match can start. A
 * static _isActive flag refuses overlapping runs. The helper methods derive item counts, consume
 * counts and healed amounts from Work.User and MasterData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;
using Ws.Net;
using Ws.Net.Mode.Store;
using Ws.Net.User;


public class NBDialogHealManager
{
    /// <summary>
    /// Item ids matched against Work.User.Items[1] entries and sent as ItemId in UseRecoveryItem;
    /// GetHealItemId maps both BP_HEAL_MINI and BP_HEAL_MINI_1 to 8.
    /// </summary>
    public const uint ITEM_ID_GP_HEAL = 7;
    public const uint ITEM_ID_GP_HEAL_HALF = 6;
    public const uint ITEM_ID_BP_HEAL = 9;
    public const uint ITEM_ID_BP_HEAL_MINI = 8;

    public enum TYPE_HEAL_SELECT
    {
        CANCEL = 0,
        STORE,
        GP_PB,
        GP_HEAL,
        GP_HEAL_HALF,
        BP_PB,
        BP_HEAL,
        BP_HEAL_MINI,
        BP_PB_FULL,
        BP_PB_1,
        BP_HEAL_MINI_1,
    }

    /// <summary>
    /// Set at the start of ShowHealDialog and cleared when it finishes or leaves for a store scene;
    /// Reset clears it without touching any dialog, so a run that stopped before its end does not
    /// block later calls.
    /// </summary>
    private static bool _isActive = false;

    public static void Reset()
    {
        _isActive = false;
    }

    public static bool IsActive()
    {
        return _isActive;
    }

    /// <summary>
    /// currentValue becomes costValueMin and mHealPointForReCheck becomes costValueMax,
    /// isTournament is false, and every later option keeps its default.
    /// </summary>
    public static IEnumerator ShowHealDialog(Constants.Menu.Match.CostType healTypeTemp, List<TYPE_HEAL_SELECT> healTypeList, uint currentValue, uint mHealPointForReCheck, System.Action<bool> action)
    {
        return ShowHealDialog(healTypeTemp, healTypeList, currentValue, mHealPointForReCheck, action, false);
    }
    /// <summary>
    /// costValueMin drives option filtering and consume counts, and costValueMax is used only in
    /// the first check. isEnough picks the message dialog over the no-recovery dialog. With
    /// isCheckEnableCount false, an empty usable list still goes to the selection dialog.
    /// isActiveToStore is only passed to that dialog, and isDispResult enables the result dialog.
    /// </summary>
    public static IEnumerator ShowHealDialog(Constants.Menu.Match.CostType costType, List<TYPE_HEAL_SELECT> listTypeDisp, uint costValueMin, uint costValueMax, System.Action<bool> callback, bool isTournament, bool isEnough = false, bool isCheckEnableCount = true, bool isActiveToStore = true, bool isDispResult = false)
    {
        // A second call while a run is active logs and ends without invoking its callback.
        if (NBDialogHealManager.IsActive() == true)
        {
            Debug.LogError("Heal Dialog is already opened.");
            yield break;
        }

        _isActive = true;
        bool isEnableMatch = false;
        uint valueHeal = 0;
        uint numConsume = 0;

        TYPE_HEAL_SELECT typeSelected = TYPE_HEAL_SELECT.CANCEL;

        // Read once before any recovery and never refreshed; later steps use it as the value
        // before healing.
        uint paramValue = WSCCommon.GetUserParamValue(costType);

        // Both cost values must be covered for the match to start with no dialog at all.
        if (WSCCommon.IsEnoughParam(costType, costValueMin) == true && WSCCommon.IsEnoughParam(costType, costValueMax) == true)
        {
            isEnableMatch = true;
        }
        else if (GetHealSelectListEnable(listTypeDisp, costValueMin, paramValue).Count <= 0 && isCheckEnableCount == true)
        {
            // no recovery option available
            if (isEnough == false)
            {
                // Reached only when no listed option is usable and isCheckEnableCount is true.
                NBDialogHealDisableObj.TYPE_BUTTON typeButton = NBDialogHealDisableObj.TYPE_BUTTON.CANCEL;
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialogNBHealDiable((NBDialogHealDisableObj.TYPE_BUTTON res) => { typeButton = res; }, isTournament);
                // Waits for loading to end and then for the dialog to close, so typeButton holds
                // the user's answer when read.
                yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == true; });
                yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
                if (typeButton == NBDialogHealDisableObj.TYPE_BUTTON.STORE)
                {
                    // The flag is cleared before leaving for the store scene, and the callback is
                    // not invoked on this path.
                    _isActive = false;
                    SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "PBStorePurchase");
                    yield break;
                }
            }
            else
            {
                // show Message dialog
                string title = TextResources.GetText("TXT_PD__00017");
                string msg = TextResources.GetText("TXT_PD__00018");
                var buttons = new string[] { TextResources.GetText("TXT_PD__00011"), TextResources.GetText("TXT_PD__00019") };
                // -1 means unanswered; the loop waits until the dialog callback stores a
                // non-negative index. Index 1 leaves for the store top with a Reset action, and
                // any other index falls through with isEnableMatch false.
                int buttonId = -1;
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(msg, buttons, title, (int id) => { buttonId = id; });
                yield return new WaitWhile(() => { return buttonId < 0; });
                if (buttonId == 1)
                {
                    _isActive = false;
                    SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "PBStoreTop");
                    yield break;
                }
            }
        }
        else
        {
            // typeButton and consumeNum are filled by the confirm callback; result stays SUCCESS
            // unless a BP request reports no recovery.
            NBDialogHealConfirmObj.TYPE_BUTTON typeButton = NBDialogHealConfirmObj.TYPE_BUTTON.CANCEL;
            uint consumeNum = 0;
            var result = CSDEF.ITEM.USE_RECOVERY_ITEM_RESULT.SUCCESS;

            // The selection dialog gets the same costValueMin and paramValue that the filtering
            // uses.
            SingletonMonoBehaviour<DialogManager>.Instance.ShowNBHealSelect(costType, listTypeDisp, costValueMin, paramValue, (TYPE_HEAL_SELECT res) => { typeSelected = res; }, isTournament, isEnough, isActiveToStore);
            yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == true; });
            yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });

            // Match Cancel or Heal Button
            if (typeSelected == TYPE_HEAL_SELECT.STORE)
            {
                _isActive = false;
                SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "PBStorePurchase");
                yield break;
            }
            else if (typeSelected != TYPE_HEAL_SELECT.CANCEL)
            {
                // Any choice other than STORE or CANCEL opens the confirmation; CANCEL skips it,
                // so the callback later reports false.
                SingletonMonoBehaviour<DialogManager>.Instance.ShowNBHealConfirm(costType, costValueMin, paramValue, typeSelected, (NBDialogHealConfirmObj.TYPE_BUTTON res, uint num) => { typeButton = res; consumeNum = num; }, isTournament);
                yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == true; });
                yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });

                // Recover Button
                if (typeButton == NBDialogHealConfirmObj.TYPE_BUTTON.OK)
                {
                    // For BP, a value already at or above BpMax sends no request and goes straight
                    // to the notice dialog with result SUCCESS; GP always proceeds to the request.
                    bool isHealAuto = false;

                    switch (costType)
                    {
                        case Constants.Menu.Match.CostType.BP:
                            if (paramValue >= Work.User.BpMax)
                            {
                                isHealAuto = true;
                            }
                            break;
                        case Constants.Menu.Match.CostType.GP:
                            break;
                        default:
                            break;
                    }

                    if (isHealAuto == false)
                    {
                        // Stock is checked again because the selection dialog took time; if short,
                        // the run logs, clears the flag and stops without invoking the callback.
                        if (GetHealItemNum(typeSelected) < GetHealItemConsumeNum(costValueMin, paramValue, typeSelected))
                        {
                            Debug.LogError("lacking item:costType = " + costType.ToString() + ", costValue = " + costValueMin.ToString() + ", paramValue = " + paramValue.ToString() + ", typeSelect = " + typeSelected.ToString());
                            _isActive = false;
                            yield break;
                        }

                        // API request
                        numConsume = GetHealItemConsumeNum(costValueMin, paramValue, typeSelected);

                        // GP_PB sends RecoverGp with no count; BP_PB and BP_PB_1 send a partial
                        // RecoverBp of numConsume; BP_PB_FULL sends a full one; every item option
                        // sends UseRecoveryItem with its item id and numConsume.
                        switch (typeSelected)
                        {
                            case TYPE_HEAL_SELECT.GP_PB:
                                yield return WebApiManager.Request(new RecoverGp());
                                break;
                            case TYPE_HEAL_SELECT.BP_PB:
                            case TYPE_HEAL_SELECT.BP_PB_1:
                                yield return WebApiManager.Request(new RecoverBp { IsFull = false, RecoverNum = numConsume });
                                break;
                            case TYPE_HEAL_SELECT.BP_PB_FULL:
                                yield return WebApiManager.Request(new RecoverBp { IsFull = true, RecoverNum = numConsume });
                                break;
                            case TYPE_HEAL_SELECT.GP_HEAL:
                            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
                            case TYPE_HEAL_SELECT.BP_HEAL:
                            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
                            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                                yield return WebApiManager.Request(new UseRecoveryItem { ItemId = GetHealItemId(typeSelected), ItemNum = numConsume });
                                break;
                            default:
                                break;
                        }

                        yield return null;

                        // GP options check no server flag and always count as healed; BP options
                        // read the result work data and, on failure, switch to the notice dialog
                        // instead of counting a heal.
                        switch (typeSelected)
                        {
                            case TYPE_HEAL_SELECT.GP_PB:
                            case TYPE_HEAL_SELECT.GP_HEAL:
                            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
                                USnd.AudioManager.Play(Ws.SoundManager.SE_RECOVER);
                                valueHeal = GetHealValue(typeSelected, paramValue);
                                break;
                            case TYPE_HEAL_SELECT.BP_PB:
                            case TYPE_HEAL_SELECT.BP_PB_FULL:
                            case TYPE_HEAL_SELECT.BP_PB_1:
                                if (Work.Result.Mode.Store.RecoverBp.IsRecoverBp == false)
                                {
                                    isHealAuto = true;
                                    // The store status is mapped onto the item result enum; any
                                    // other status keeps SUCCESS, which shows the same texts as
                                    // UNUSED.
                                    switch (Work.Result.Mode.Store.RecoverBp.RecoveryStatus)
                                    {
                                        case CSDEF.STORE.RECOVERY_RESULT.UNUSED:
                                            result = CSDEF.ITEM.USE_RECOVERY_ITEM_RESULT.UNUSED;
                                            break;
                                        case CSDEF.STORE.RECOVERY_RESULT.EXCESS:
                                            result = CSDEF.ITEM.USE_RECOVERY_ITEM_RESULT.EXCESS;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    USnd.AudioManager.Play(Ws.SoundManager.SE_RECOVER);
                                    valueHeal = GetHealValue(typeSelected, paramValue);
                                }
                                break;
                            case TYPE_HEAL_SELECT.BP_HEAL:
                            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
                            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                                if (Work.Result.User.UseRecoveryItem.IsRecovery == false)
                                {
                                    isHealAuto = true;
                                    result = Work.Result.User.UseRecoveryItem.RecoveryStatus;
                                }
                                else
                                {
                                    USnd.AudioManager.Play(Ws.SoundManager.SE_RECOVER);
                                    valueHeal = GetHealValue(typeSelected, paramValue);
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // show auto recover dialog
                    if (isHealAuto == true)
                    {
                        // UNUSED and the default share a body text and EXCESS has its own; all
                        // three use the same title.
                        string title = string.Empty;
                        string body = string.Empty;
                        switch (result)
                        {
                            case CSDEF.ITEM.USE_RECOVERY_ITEM_RESULT.UNUSED:
                                title = TextResources.GetText("TXT_NB__00062");
                                body = TextResources.GetText("TXT_NB__00069");
                                break;
                            case CSDEF.ITEM.USE_RECOVERY_ITEM_RESULT.EXCESS:
                                title = TextResources.GetText("TXT_NB__00062");
                                body = TextResources.GetText("TXT_NB__00079");
                                break;
                            default:
                                title = TextResources.GetText("TXT_NB__00062");
                                body = TextResources.GetText("TXT_NB__00069");
                                break;
                        }
                        // Copies the default option and sets only the tournament flag.
                        MessageDialog.Option option = new MessageDialog.Option(MessageDialog.Option.Default);
                        option.isTournament = isTournament;
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(body, default(DialogManager.TemplateType), title, null, 0, 0, default(DialogManager.SizeType), null, null, option, null, null);
                        yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
                    }
                    // buf is enough. match start
                    else if (WSCCommon.IsEnoughParam(costType, costValueMin) == true)
                    {
                        // Only the minimum cost is checked after recovery; costValueMax is not
                        // checked again.
                        isEnableMatch = true;
                    }
                }
            }
        }

        // heal info dialog
        if (isDispResult == true && valueHeal > 0)
        {
            // valueHeal stays 0 on cancel and on the notice path, so the result dialog appears
            // only after a counted heal with isDispResult set.
            SingletonMonoBehaviour<DialogManager>.Instance.ShowNBHealResult(typeSelected, valueHeal, numConsume, isTournament);
            yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsLoading() == true; });
            yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive() == true; });
        }

        // The callback runs while _isActive is still true, so a ShowHealDialog started
        // synchronously from inside it is refused.
        callback(isEnableMatch);
        _isActive = false;
    }

    /// <summary>
    /// Builds the result in a fixed order: PB options first, then item options in inventory order,
    /// whatever the order of typeList. PB options compare their consume count to Work.User.Pb, and
    /// item options compare it to the matching item entry's count.
    /// </summary>
    public static List<TYPE_HEAL_SELECT> GetHealSelectListEnable(List<TYPE_HEAL_SELECT> typeList, uint costValue, uint paramValue)
    {
        List<TYPE_HEAL_SELECT> ListEnable = new List<TYPE_HEAL_SELECT>();

        if (typeList.Contains(TYPE_HEAL_SELECT.GP_PB) == true)
        {
            if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.GP_PB) <= Work.User.Pb)
            {
                ListEnable.Add(TYPE_HEAL_SELECT.GP_PB);
            }
        }

        if (typeList.Contains(TYPE_HEAL_SELECT.BP_PB) == true)
        {
            // With a cost of 1, BP_PB is left out when paramValue is one below GetMaxBp(), e.g.
            // max 5 and value 4; BP_PB_1 below follows the same rule at any cost.
            if (costValue == 1)
            {
                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_PB) <= Work.User.Pb && paramValue != Work.User.GetMaxBp() - 1)
                {
                    ListEnable.Add(TYPE_HEAL_SELECT.BP_PB);
                }
            }
            else
            {
                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_PB) <= Work.User.Pb)
                {
                    ListEnable.Add(TYPE_HEAL_SELECT.BP_PB);
                }
            }
        }

        if (typeList.Contains(TYPE_HEAL_SELECT.BP_PB_1) == true)
        {
            if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_PB_1) <= Work.User.Pb && paramValue != Work.User.GetMaxBp() - 1)
            {
                ListEnable.Add(TYPE_HEAL_SELECT.BP_PB_1);
            }
        }

        if (typeList.Contains(TYPE_HEAL_SELECT.BP_PB_FULL) == true)
        {
            if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_PB_FULL) <= Work.User.Pb)
            {
                ListEnable.Add(TYPE_HEAL_SELECT.BP_PB_FULL);
            }
        }

        // Only entries with a positive count are considered; one BP_HEAL_MINI entry can enable
        // both BP_HEAL_MINI and BP_HEAL_MINI_1.
        if (Work.User.Items[1].Count > 0)
        {
            foreach (ItemWork itemWork in Work.User.Items[1])
            {
                if (itemWork.ItemNum > 0)
                {
                    switch (itemWork.ItemId)
                    {
                        case ITEM_ID_GP_HEAL:
                            if (typeList.Contains(TYPE_HEAL_SELECT.GP_HEAL) == true)
                            {
                                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.GP_HEAL) <= itemWork.ItemNum)
                                {
                                    ListEnable.Add(TYPE_HEAL_SELECT.GP_HEAL);
                                }
                            }
                            break;
                        case ITEM_ID_GP_HEAL_HALF:
                            if (typeList.Contains(TYPE_HEAL_SELECT.GP_HEAL_HALF) == true)
                            {
                                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.GP_HEAL_HALF) <= itemWork.ItemNum)
                                {
                                    ListEnable.Add(TYPE_HEAL_SELECT.GP_HEAL_HALF);
                                }
                            }
                            break;
                        case ITEM_ID_BP_HEAL:
                            if (typeList.Contains(TYPE_HEAL_SELECT.BP_HEAL) == true)
                            {
                                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_HEAL) <= itemWork.ItemNum)
                                {
                                    ListEnable.Add(TYPE_HEAL_SELECT.BP_HEAL);
                                }
                            }
                            break;
                        case ITEM_ID_BP_HEAL_MINI:
                            if (typeList.Contains(TYPE_HEAL_SELECT.BP_HEAL_MINI) == true)
                            {
                                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_HEAL_MINI) <= itemWork.ItemNum)
                                {
                                    ListEnable.Add(TYPE_HEAL_SELECT.BP_HEAL_MINI);
                                }
                            }

                            if (typeList.Contains(TYPE_HEAL_SELECT.BP_HEAL_MINI_1) == true)
                            {
                                if (GetHealItemConsumeNum(costValue, paramValue, TYPE_HEAL_SELECT.BP_HEAL_MINI_1) <= itemWork.ItemNum)
                                {
                                    ListEnable.Add(TYPE_HEAL_SELECT.BP_HEAL_MINI_1);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        return ListEnable;
    }

    /// <summary>
    /// Returns 0 for PB options, CANCEL and STORE, which have no item id.
    /// </summary>
    public static uint GetHealItemId(TYPE_HEAL_SELECT typeSelect)
    {
        uint itemId = 0;

        switch (typeSelect)
        {
            case TYPE_HEAL_SELECT.GP_HEAL:
                itemId = ITEM_ID_GP_HEAL;
                break;
            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
                itemId = ITEM_ID_GP_HEAL_HALF;
                break;
            case TYPE_HEAL_SELECT.BP_HEAL:
                itemId = ITEM_ID_BP_HEAL;
                break;
            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                itemId = ITEM_ID_BP_HEAL_MINI;
                break;
            default:
                break;
        }

        return itemId;
    }

    /// <summary>
    /// PB options return Work.User.Pb. Item options scan the list, and the last positive entry with
    /// the matching id wins. The result is 0 when there is no such entry.
    /// </summary>
    public static uint GetHealItemNum(TYPE_HEAL_SELECT typeSelect)
    {
        uint itemNum = 0;

        switch (typeSelect)
        {
            case TYPE_HEAL_SELECT.GP_PB:
            case TYPE_HEAL_SELECT.BP_PB:
            case TYPE_HEAL_SELECT.BP_PB_FULL:
            case TYPE_HEAL_SELECT.BP_PB_1:
                itemNum = Work.User.Pb;
                break;
            case TYPE_HEAL_SELECT.GP_HEAL:
            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
            case TYPE_HEAL_SELECT.BP_HEAL:
            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                if (Work.User.Items[1].Count > 0)
                {
                    foreach (ItemWork itemWork in Work.User.Items[1])
                    {
                        if (itemWork.ItemNum > 0 && itemWork.ItemId == GetHealItemId(typeSelect))
                        {
                            itemNum = itemWork.ItemNum;
                        }
                    }
                }
                break;
            default:
                break;
        }

        return itemNum;
    }

    /// <summary>
    /// Unlisted options consume 1. For BP_PB and BP_HEAL_MINI, when stock covers the gap costValue
    /// - paramValue, the whole gap is consumed, otherwise 1. For example, cost 3, value 1 and stock
    /// 10 give 2, while stock 1 gives 1. A value equal to the cost gives 0. A value above the cost
    /// wraps the unsigned difference to a huge number, so 1 is returned.
    /// </summary>
    public static uint GetHealItemConsumeNum(uint costValue, uint paramValue, TYPE_HEAL_SELECT typeSelect)
    {
        uint consumeNum = 1;

        switch (typeSelect)
        {
            case TYPE_HEAL_SELECT.GP_PB:
                consumeNum = 5;
                break;
            case TYPE_HEAL_SELECT.GP_HEAL:
                consumeNum = 1;
                break;
            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
                consumeNum = 1;
                break;
            case TYPE_HEAL_SELECT.BP_PB:
                if (GetHealItemNum(TYPE_HEAL_SELECT.BP_PB) >= (costValue - paramValue))
                {
                    // Dividing by 1 and rounding up leaves the difference unchanged.
                    consumeNum = (uint)Mathf.CeilToInt((costValue - paramValue) / (float)1);
                }
                else
                {
                    consumeNum = 1;
                }
                break;
            case TYPE_HEAL_SELECT.BP_HEAL:
                consumeNum = 1;
                break;
            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
                if (GetHealItemNum(TYPE_HEAL_SELECT.BP_HEAL_MINI) >= (costValue - paramValue))
                {
                    consumeNum = (costValue - paramValue);
                }
                else
                {
                    consumeNum = 1;
                }
                break;
            case TYPE_HEAL_SELECT.BP_PB_FULL:
                // Fills the gap to BpMax, e.g. max 5 and value 2 consume 3.
                consumeNum = (Work.User.BpMax - paramValue);
                break;
            case TYPE_HEAL_SELECT.BP_PB_1:
                consumeNum = 1;
                break;
            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                consumeNum = 1;
                break;
            default:
                break;
        }

        return consumeNum;
    }

    /// <summary>
    /// RATE multiplies before dividing, and integer division truncates: max 55 at rate 50 gives 27.
    /// FIXED_VALUE returns the master value, and any other category returns 0.
    /// </summary>
    public static uint GetItemRecoveryValue(uint itemId, uint paramMax)
    {
        MasterItemRecovery master = MasterData.ItemRecovery[itemId];
        uint value = 0;

        switch (master.RecoveryValueCat)
        {
            case CSDEF.ITEM.RECOVERY_VALUE_CAT.RATE:
                value = paramMax * master.RecoveryValue / 100;
                break;
            case CSDEF.ITEM.RECOVERY_VALUE_CAT.FIXED_VALUE:
                value = master.RecoveryValue;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// GP_PB returns the full max GP, and GP items return their master recovery value. BP options
    /// return current BP minus valueBefore, so this must run after the request has updated
    /// Work.User.
    /// </summary>
    public static uint GetHealValue(TYPE_HEAL_SELECT typeSelect, uint valueBefore)
    {
        uint value = 0;

        switch (typeSelect)
        {
            case TYPE_HEAL_SELECT.GP_PB:
                value = Work.User.GetMaxGp();
                break;
            case TYPE_HEAL_SELECT.GP_HEAL:
            case TYPE_HEAL_SELECT.GP_HEAL_HALF:
                value = GetItemRecoveryValue(GetHealItemId(typeSelect), Work.User.GetMaxGp());
                break;
            case TYPE_HEAL_SELECT.BP_PB:
            case TYPE_HEAL_SELECT.BP_HEAL:
            case TYPE_HEAL_SELECT.BP_HEAL_MINI:
            case TYPE_HEAL_SELECT.BP_PB_FULL:
            case TYPE_HEAL_SELECT.BP_PB_1:
            case TYPE_HEAL_SELECT.BP_HEAL_MINI_1:
                value = Work.User.GetNowBp() - valueBefore;
                break;
            default:
                break;
        }

        return value;
    }

    /// <summary>
    /// Offers three options per cost type; the FULL and _1 variants are never included, and any
    /// other cost type gets an empty list.
    /// </summary>
    public static List<TYPE_HEAL_SELECT> GetDefaultTypeSelectList(Constants.Menu.Match.CostType costType)
    {
        List<TYPE_HEAL_SELECT> defaultTypeList = new List<TYPE_HEAL_SELECT>();

        switch (costType)
        {
            case Constants.Menu.Match.CostType.BP:
                defaultTypeList.Add(TYPE_HEAL_SELECT.BP_PB);
                defaultTypeList.Add(TYPE_HEAL_SELECT.BP_HEAL);
                defaultTypeList.Add(TYPE_HEAL_SELECT.BP_HEAL_MINI);
                break;
            case Constants.Menu.Match.CostType.GP:
                defaultTypeList.Add(TYPE_HEAL_SELECT.GP_PB);
                defaultTypeList.Add(TYPE_HEAL_SELECT.GP_HEAL);
                defaultTypeList.Add(TYPE_HEAL_SELECT.GP_HEAL_HALF);
                break;
            default:
                break;
        }

        return defaultTypeList;
    }
}
