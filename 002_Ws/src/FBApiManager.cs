/*
 * A lazily created singleton that runs room requests to the web API one at a time. Each public
 * coroutine first waits in WaitStart until neither this manager's own flag nor WebApiManager
 * reports busy. It then claims the flag, yields on the typed request and releases the flag through
 * WaitEnd. When the instance is created it subscribes to WebApiManager's error dialog event.
 * Choosing a MOVE-style button calls Reset, which unsubscribes and drops the instance, so the next
 * GetInstance builds a fresh one with a cleared flag.
 */
using System.Collections;
using UnityEngine;
using Ws.Net.Mode.Fm;
using Ws.WorkData.Common;
using Ws.WorkData;

public class FBApiManager
{
    /// <summary>
    /// Null until the first GetInstance, and null again after each Reset.
    /// </summary>
    static FBApiManager _Instance = null;

    public static FBApiManager GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new FBApiManager();
            // Subscribes once, at creation only; Reset removes this same handler, so a recreated
            // instance never ends up subscribed twice.
            Ws.Net.WebApiManager.Instance.OnErrorDialogSelected += _Instance.OnErrorDialogSelected;
        }

        return _Instance;
    }
    public static void Reset()
    {
        if (_Instance == null)
            return;

        // Unsubscribes before dropping the reference, otherwise the discarded instance would keep
        // receiving error dialog events.
        Ws.Net.WebApiManager.Instance.OnErrorDialogSelected -= _Instance.OnErrorDialogSelected;
        _Instance = null;
    }
    void OnErrorDialogSelected(CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE btnMode)
    {
        // Only these two button modes discard the singleton; any other mode keeps it along with
        // its current _isRequest value.
        if (btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE ||
            btnMode == CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE.MOVE_BY_SCRIPT)
            Reset();
    }
    /// <summary>
    /// 通信中は待機する
    /// </summary>
    /// <returns></returns>
    IEnumerator WaitStart()
    {
        // Loops because after one wait ends the other condition may have become true again; it
        // exits only when both checks are false at the same time.
        while (_isRequest || Ws.Net.WebApiManager.Instance.IsBusy())
        {
            if (_isRequest)
            {
                yield return new WaitWhile(() => _isRequest == true);
            }
            if (Ws.Net.WebApiManager.Instance.IsBusy())
            {
                yield return new WaitWhile(() => Ws.Net.WebApiManager.Instance.IsBusy() == true);
            }
        }
        // No yield lies between the final check and this assignment, so a coroutine that checks
        // later in the same frame already sees the flag set.
        _isRequest = true;
    }
    IEnumerator WaitEnd()
    {
        // The flag stays set for one more frame after the request coroutine has finished.
        yield return null;
        _isRequest = false;     // 通信待機フラグ
    }

    /// <summary>
    /// 通信待ち判定
    /// </summary>
    /// <returns></returns>
    public bool IsRequest()
    {
        return _isRequest;
    }



    /// <summary>
    /// Shared by every request coroutine of this instance; it is true from the claim in WaitStart
    /// until WaitEnd clears it.
    /// </summary>
    bool _isRequest = false;

    // ルーム作成
    public IEnumerator CreateRoom(uint deckId, CSDEF.UNIFORM.SIDE uniformSide)
    {
        yield return WaitStart();

        yield return Ws.Net.WebApiManager.Request<CreateRoom>(new CreateRoom
        {
            DeckId = deckId,
            UniformSide = uniformSide
        }, true, true);

        yield return WaitEnd();
    }
    // 解放済みルーム
    public IEnumerator UnlockRoom(string inviteCode, CSDEF.USER.SUPPORTER_STATE supporterState)
    {
        yield return WaitStart();

        yield return Ws.Net.WebApiManager.Request<UnlockRoom>(new UnlockRoom
        {
            InviteCode = inviteCode,
            SupporterState = supporterState
        }, true, true);

        yield return WaitEnd();
    }
    // 解放済みルーム取得
    public IEnumerator GetUnlockedRooms()
    {
        yield return WaitStart();

        yield return Ws.Net.WebApiManager.Request<GetUnlockedRooms>(new GetUnlockedRooms(), true, true);

        yield return WaitEnd();
    }
    // ルーム入室
    public IEnumerator EntryRoom(uint deckId, CSDEF.UNIFORM.SIDE uniformSide, string inviteCode = "", ulong hostUserId = 0)
    {
        yield return WaitStart();

        yield return Ws.Net.WebApiManager.Request<EntryRoom>(new EntryRoom
        {
            HostUserId = hostUserId,
            InviteCode = inviteCode,
            DeckId = deckId,
            UniformSide = uniformSide
        }, true, true);

        yield return WaitEnd();
    }
    // ルーム情報取得
    public IEnumerator GetRoomData(string inviteCode, uint deckId, CSDEF.UNIFORM.SIDE uniformSide, bool isReady, bool isMask = true)
    {
        yield return WaitStart();

        // Only this request lets the caller choose the second Request argument through isMask;
        // every other request passes true.
        yield return Ws.Net.WebApiManager.Request<GetRoomData>(new GetRoomData
        {
            DeckId = deckId,
            InviteCode = inviteCode,
            UniformSide = uniformSide,
            IsReady = isReady
        }, isMask, true);

        yield return WaitEnd();
    }
    // ルーム退室
    public IEnumerator LeaveRoom(string inviteCode)
    {
        yield return WaitStart();

        yield return Ws.Net.WebApiManager.Request<LeaveRoom>(new LeaveRoom
        {
            InviteCode = inviteCode,
        }, true, true);

        yield return WaitEnd();
    }
}
