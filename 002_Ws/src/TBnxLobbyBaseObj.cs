/*
 * Runs the lobby screen of a group match room. It reads the room's positions and the day's
 * formation, places one icon per formation position, then polls the room API until the server
 * reports the second polling state, a non-retryable error, a lost match or a cancel. A second
 * polling coroutine then waits for the match to start. Setup must run before OnAppearEnd, because
 * startLobbyProc reads the position dictionaries that Setup builds. The coroutines share the
 * cancel flags, the card id pair and _pollingResult, while a chat room connection broadcasts each
 * member's card-exchange state to the other members' icons.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws.Net;
using Ws.Net.Mode.Em;
using Ws.Net.Mode.Em.Room;
using Ws.WorkData;
using Ws.WorkData.Mode.Em;
using Ws.WorkData.Result.Mode.Em.Room;
using Ws.WorkData.Result.Mode.Em.Room.Polling;
using Debug = UnityEngine.Debug;

/// <summary>
/// Implements ICardChange so the card selector started in startLobbyProc can report card choices
/// and exchange-mode changes back to this object.
/// </summary>
public class TBnxLobbyBaseObj : UnityEngine.MonoBehaviour,
    TBnxLobbyCardSelect.ICardChange
{
    [UnityEngine.SerializeField]
    private UnityEngine.CanvasGroup _rootCvg = null;
    [UnityEngine.SerializeField]
    private UnityEngine.RectTransform _iconContent = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _iconTemplate = null;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _iconPrefab = null;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _rivalTeamName = null;
    [UnityEngine.SerializeField]
    private TBnxDiffIconObj _diffIcon = null;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _formationName = null;
    [UnityEngine.SerializeField]
    private TBnxMatchingPanel _matchingPanel = null;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button _kickoffButton = null;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button _dissolveButton = null;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text _dissolveText = null;
    [UnityEngine.SerializeField]
    private TBnxLobbyCardSelect _cardSelect = null;

    /// <summary>
    /// Becomes true when the lobby hands over to updateMatchingProc and false when that coroutine
    /// ends; setBusy also locks the root canvas group meanwhile.
    /// </summary>
    public bool IsBusy { get; private set; } = false;
    /// <summary>
    /// The card id most recently asked for. It differs from _userCardId only while a change is
    /// waiting for the next room polling round.
    /// </summary>
    public ulong RequestUserCardId
    {
        get { return _requestUserCardId; }
    }

    private const int MEMBER_NUM = 11;

    /// <summary>
    /// Pairs a position's role with its zero-based order among the positions sharing that role,
    /// which setupIcon uses to place markers.
    /// </summary>
    private class RoleIndex
    {
        public CSDEF.CARD.ROLE role { get; set; }
        public int index { get; set; }
    }
    /// <summary>
    /// All three dictionaries are keyed by 1-based position numbers. The middle one lists, per
    /// role, the positions in formation order.
    /// </summary>
    private Dictionary<uint, RoleIndex> _RoleIndexFromPosNoDic = new Dictionary<uint, RoleIndex>();
    private Dictionary<CSDEF.CARD.ROLE, List<uint>> _PosNoFromRoleIndexDic = new Dictionary<CSDEF.CARD.ROLE, List<uint>>();
    private Dictionary<uint, TBnxLobbyIcon> _IconFromPosNoDic = new Dictionary<uint, TBnxLobbyIcon>();

    private string _roomCode = string.Empty;
    private ulong _selfUserId = 0;
    private ulong _hostUserId = 0;
    /// <summary>
    /// Card id the server has accepted for this user. It changes only after a polling round that
    /// carried a card change and did not fail.
    /// </summary>
    private ulong _userCardId = 0;
    private ulong _requestUserCardId = 0;
    /// <summary>
    /// Position numbers start at 1, so 0 means the user was not found in the room info.
    /// </summary>
    private uint _selfPosNum = 0;
    private uint _hostPosNum = 0;
    /// <summary>
    /// Set once by the kickoff button. It is sent as IsReady on every later room poll, and it also
    /// stops further card change requests from being sent.
    /// </summary>
    private bool _isPollingReady = false;
    private uint _pollingIntervalSec = 30;
    private uint _formationId = 0;
    private MatchingStatus _matchingState = MatchingStatus.None;
    /// <summary>
    /// _cancelEnable gates whether a cancel can start now, _cancelBusy is true while the
    /// confirmation dialog runs, and _cancelRequest is the confirmed cancel that both polling loops
    /// check.
    /// </summary>
    private bool _cancelEnable = false;
    private bool _cancelRequest = false;
    private bool _cancelBusy = false;
    /// <summary>
    /// Null while a polling request is in flight. The API callback fills it, and each loop waits on
    /// it and then resets it to null.
    /// </summary>
    private Ws.Net.CommandResult _pollingResult = null;

    private const uint MIN_POLLING_INTERVAL_SEC = 3;

    private void Awake()
    {
        // The template only supplies the reference transform for DummyMarkerInfo in setupIcon, so
        // it is never shown.
        _iconTemplate.SetActive(false);
    }

    private void OnDestroy()
    {
        // chatDispose returns at once when chat was never set up or was already disposed, so
        // calling it here and from OnDisappearStart is harmless.
        chatDispose();
    }

    public void Setup()
    {
        var lwork = TBElevenMatch.WORK.Local;
        uint emId = lwork.CurrentEmId;
        CSDEF.EM.DIFFICULTY difficulty = lwork.Difficulty;

        _roomCode = lwork.EntryRoomCode;
        _hostUserId = lwork.EntryHostUserId;
        _selfUserId = Ws.WorkData.Work.User.UserId;
        _pollingIntervalSec = Ws.WorkData.Work.Mode.Em.PollingIntervalSec;
        // Only a zero interval is replaced. For example, 0 becomes 3 seconds, while a configured 1
        // stays 1.
        if (_pollingIntervalSec == 0) { _pollingIntervalSec = MIN_POLLING_INTERVAL_SEC; }

        // 対戦相手
        var emwork = ExEmMtachWork.SearchMatch(Ws.WorkData.Work.Mode.Em.Matches, emId);
        // The match's NPC id list is indexed by the difficulty's numeric value. The rival team
        // name comes from that NPC's master entry.
        var idDif = emwork.NpcIds[(uint)difficulty];
        var npcId = idDif.Value;
        var masterNpc = Ws.MasterData.Npc[npcId];
        _rivalTeamName.text = masterNpc.NpcTeamName;
        _diffIcon.Difficulty = difficulty;

        // フォーメーション
        _formationId = emwork.TodaysFormationId;
        var masterForm = Ws.MasterData.Formation[_formationId];
        _formationName.text = masterForm.FormationName;
        setupFormationDic();

        // Both ids start equal, so no card change is pending when the lobby opens.
        _userCardId = TBElevenMatch.COMMON.LoadCurrenUserCardId();
        _requestUserCardId = _userCardId;

        // Only the host sees kickoff, and it stays disabled until a polling round finds at least
        // two filled positions.
        _kickoffButton.gameObject.SetActive(lwork.IsHost());
        setKickoffButtonEnable(false);
        // Dissolving is refused until startLobbyProc has finished its setup and sets _cancelEnable
        // again.
        _cancelEnable = false;
        setDissolveButtonEnable(false);
        _dissolveText.text = Ws.TextResources.GetText(
            (lwork.IsGuest() ? "TXT_TB__00061" : "TXT_TB__00062"));
    }

    IEnumerator startLobbyProc()
    {
        // This blocking request must finish before the room info is read from Work.Result below.
        yield return WebApiManager.Request<GetRoomInfo>(new GetRoomInfo()
        {
            RoomCode = _roomCode,
        }, isBlock: true, asyncSkip: true);

        var wkRoom = Work.Result.Mode.Em.Room.GetRoomInfo;
        ulong selfUserId = Ws.WorkData.Work.User.UserId;
        _selfPosNum = 0;
        _hostPosNum = 0;
        // Scans the assigned users for self and host, and stops early once both are known. A user
        // who is not present leaves that position at 0.
        foreach (var assigned in wkRoom.PosAssignedUsers)
        {
            if (assigned.UserId == selfUserId) { _selfPosNum = assigned.PosNum; }
            if (assigned.UserId == _hostUserId) { _hostPosNum = assigned.PosNum; }
            if (_selfPosNum != 0 && _hostPosNum != 0) { break; }
        }

        // Position keys begin at 1, so this lookup needs the user to appear in PosAssignedUsers.
        var rai = _RoleIndexFromPosNoDic[_selfPosNum];
        _cardSelect.Setup(this, rai.role, _userCardId);

        // setupIcon reads _selfPosNum and _hostPosNum, so the scan above must come first.
        setupIcon();

        // Chat setup runs alongside the polling loop. Lobby polling does not wait for chat, and
        // chat sends are skipped until it is ready.
        StartCoroutine(chatSetupProc());

        _cancelEnable = true;
        setDissolveButtonEnable(true);

        StartCoroutine(updateLobbyProc());
    }

    private void setupFormationDic()
    {
        var masterForm = Ws.MasterData.Formation[_formationId];
        var masterFormRoles = masterForm.GetPosRoles();

        _RoleIndexFromPosNoDic.Clear();
        _PosNoFromRoleIndexDic.Clear();
        // For example, roles [A, B, B] give position 1 = (A, 0), position 2 = (B, 0) and position
        // 3 = (B, 1).
        for (int arrayPos = 0; arrayPos < masterFormRoles.Count; arrayPos++)
        {
            var role = masterFormRoles[arrayPos];
            uint posNo = (uint)(arrayPos + 1);
            if (!_PosNoFromRoleIndexDic.ContainsKey(role)) { _PosNoFromRoleIndexDic.Add(role, new List<uint>()); }
            int index = _PosNoFromRoleIndexDic[role].Count;
            _PosNoFromRoleIndexDic[role].Add(posNo);
            _RoleIndexFromPosNoDic.Add(posNo, new RoleIndex() { role = role, index = index });
        }
    }

    private void setupIcon()
    {
        var dmInfo = new TBElevenMatch.DummyMarkerInfo();
        dmInfo.Initialize(_iconTemplate.transform);

        var wkRoom = Ws.WorkData.Work.Result.Mode.Em.Room.GetRoomInfo;

        // Walks role values from 13 down to 1 and skips roles absent from the formation, so icons
        // are created in descending role order.
        for (int ri = 13; ri > 0; ri--)
        {
            CSDEF.CARD.ROLE role = (CSDEF.CARD.ROLE)ri;
            List<uint> posNoList;
            if (!_PosNoFromRoleIndexDic.TryGetValue(role, out posNoList)) { continue; }

            int roleNum = posNoList.Count;
            for (int ii = 0; ii < roleNum; ii++)
            {
                uint posNo = posNoList[ii];
                var iconObj = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(
                    _iconPrefab, _iconContent, false);
                var iconCobj = iconObj.GetComponent<TBnxLobbyIcon>();
                // The self icon is marked Self and every other position is marked Rival. The
                // host's position is additionally flagged as leader.
                TBnxLobbyIcon.IconType type = (posNo == _selfPosNum) ? TBnxLobbyIcon.IconType.Self : TBnxLobbyIcon.IconType.Rival;
                bool isLeader = (posNo == _hostPosNum);
                // A marker's position depends on the role, the icon's index within that role and
                // how many positions share the role.
                var markerPos = dmInfo.GetRoleMarkerPos(role, ii, roleNum);
                iconCobj.Setup(type, isLeader, markerPos);

                // Positions with no assigned user keep an empty icon until a polling result fills
                // them.
                if (wkRoom.PosAssignedUsers.ContainsKey(posNo))
                {
                    var assigned = wkRoom.PosAssignedUsers[posNo];
                    iconCobj.SetUser(assigned.UserId, assigned.TeamName);
                    iconCobj.SetCard(assigned.CardId, assigned.IsKira, assigned.EpLevel);
                }

                _IconFromPosNoDic.Add(posNo, iconCobj);
            }
        }
    }

    private IEnumerator forceCloseCancelDialog()
    {
        // A confirmation dialog may still be open when a loop ends. It is force-closed and awaited
        // so the result dialogs that follow do not collide with it.
        if (_cancelBusy)
        {
            SingletonMonoBehaviour<Ws.DialogManager>.Instance.ForceCloseDialog();
            yield return new UnityEngine.WaitWhile(() =>
            {
                return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
            });
        }
    }

    private IEnumerator updateLobbyProc()
    {
        // MinValue makes the first pass poll at once instead of waiting one interval.
        var nextPollingDt = System.DateTime.MinValue;
        var nextPollingTs = new System.TimeSpan(0, 0, (int)_pollingIntervalSec);
        LobbyReesult result = LobbyReesult.None;

        while (result == LobbyReesult.None)
        {
            // キャンセル確定
            if (_cancelRequest) { result = LobbyReesult.Cancel; break; }

            System.DateTime nowDt = Ws.WTTime.GetNowJST();
            // Between polls the loop yields one frame per check, so cancel requests are noticed
            // within a frame.
            if (nowDt < nextPollingDt) { yield return null; continue; }

            // The heartbeat goes out once per polling round, and only from the host when chat is
            // ready.
            sendChatHostHertbeat();

            // ポーリング（APIコールから結果解析まで）

            _cancelEnable = false;

            // Both stay 0 unless a card change is pending and kickoff has not been pressed. The
            // card result handling below checks userCardId to know whether a change was sent.
            ulong userCardId = 0;
            uint posNum = 0;
            if (!_isPollingReady && _userCardId != _requestUserCardId)
            {
                Debug.LogFormat("カード変更要求 現在[{0}] => 変更[{1}]", _userCardId, _requestUserCardId);
                userCardId = _requestUserCardId;
                posNum = _selfPosNum;
            }


            // _cancelEnable is false from just above until the round completes, so CancelRequest
            // refuses to start a confirmation during the API call.
            _pollingResult = null;

            // The request is non-blocking. Its callback stores the result, and the WaitWhile below
            // suspends until that happens.
            WebApiManager.Request<Ws.Net.Mode.Em.Room.Polling>(new Ws.Net.Mode.Em.Room.Polling()
            {
                RoomCode = _roomCode,
                UserCardId = userCardId,
                PosNum = posNum,
                IsReady = _isPollingReady,
            }, callback: (Ws.Net.WebApiManager.Callback)((r) =>
            {
                _pollingResult = r;
            }), isBlock: false, asyncSkip: false);

            yield return new UnityEngine.WaitWhile(() =>
            {
                return (_pollingResult == null);
            });

            bool isMatchingFailed;
            bool isMatchingCancel;
            bool isRequestFailed;
            bool isPollingSuccess;
            // A successful call takes its flags from the polling work data. A failed call counts
            // as a failed card request, and it counts as a cancel only when the error is not
            // retryable. A retryable error simply polls again after the interval.
            if (!_pollingResult.HasError)
            {
                var wkPolling = Work.Result.Mode.Em.Room.Polling;
                isMatchingFailed = wkPolling.IsMatchingFailed;
                isMatchingCancel = false;
                isRequestFailed = wkPolling.IsRequestFailed;
                isPollingSuccess = true;
            }
            else
            {
                isMatchingFailed = false;
                isMatchingCancel = !_pollingResult.Retryable;
                isRequestFailed = true;
                isPollingSuccess = false;
            }
            _pollingResult = null;

            // 主催者がキャンセルした
            if (isMatchingCancel) { result = LobbyReesult.Cancel; break; }

            // 対戦相手が見つからない
            if (isMatchingFailed) { result = LobbyReesult.Lost; break; }

            // カード変更リクエストの結果
            if ((userCardId != 0) && isRequestFailed)
            {
                // A rejected change discards the request and keeps the confirmed card.
                Debug.LogFormat("カード変更失敗 => [{0}]", _userCardId);
                _requestUserCardId = _userCardId;
            }
            // After a rollback the two ids are equal again, so this branch only applies to a
            // change that was sent and not rejected.
            if ((userCardId != 0) && (_userCardId != _requestUserCardId))
            {
                Debug.LogFormat("カード変更成功 => [{0}]", _requestUserCardId);
                _userCardId = _requestUserCardId;
            }

            // The interval is measured from when the response was handled, not from when the
            // request was sent.
            nextPollingDt = Ws.WTTime.GetNowJST() + nextPollingTs;

            // 他メンバーがキックオフした
            if (isPollingSuccess)
            {
                updatePollingResult();
                // When the room reaches SECOND_POLLING_OK the lobby ends with Next. The break
                // skips re-enabling cancel, and updateMatchingProc turns it back on.
                if (Work.Mode.Em.Room.MatchState == CSDEF.EM.GROUP_MATCH_STATE.SECOND_POLLING_OK)
                {
                    result = LobbyReesult.Next;
                    break;
                }
            }

            _cancelEnable = true;
        }

        // Every exit path passes through this step, so no pending confirmation dialog stays open
        // during the result handling below.
        yield return forceCloseCancelDialog();

        var lwork = TBElevenMatch.WORK.Local;

        switch (result)
        {
            case LobbyReesult.Next:
                // The screen is locked before matching starts; updateMatchingProc unlocks it when
                // it ends.
                setBusy(true);
                StartCoroutine(updateMatchingProc());
                break;

            // 対戦相手が見つからない
            case LobbyReesult.Lost:
                {
                    // Guests return to room selection after the dialog, while the host resets its
                    // view type and returns to the top scene.
                    var title = Ws.TextResources.GetText("TXT_TB__00076");
                    var msg = Ws.TextResources.GetText(
                        lwork.IsGuest() ? "TXT_TB__00077" : "TXT_TB__00075");
                    SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg,
                        Ws.DialogManager.TemplateType.OkOnly, title);
                    yield return new UnityEngine.WaitWhile(() =>
                    {
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
                    });

                    if (lwork.IsGuest())
                    {
                        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                            Ws.SceneManager.Action.Follow, "TBnxRoomSelect");
                    }
                    else
                    {
                        lwork.SetGameMode(lwork.GameMode,
                            TBElevenMatch.COMMON.ViewType.None);
                        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                            Ws.SceneManager.Action.Follow, "TBnxTop");
                    }
                }
                break;

            // 主催者（ホスト）がキャンセルボタンを押した
            case LobbyReesult.Cancel:
                {
                    // The room is left before the cancel dialog, so the leave is already sent
                    // while the dialog is open.
                    yield return WebApiManager.Request<LeaveRoom>(new LeaveRoom()
                    {
                        RoomCode = _roomCode,
                    }, isBlock: true, asyncSkip: true);

                    var title = Ws.TextResources.GetText(
                        (lwork.IsGuest() ? "TXT_TB__00072" : "TXT_TB__00073"));
                    var msg = Ws.TextResources.GetText(
                        lwork.IsGuest() ? "TXT_TB__00074" : "TXT_TB__00075");
                    SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg,
                        Ws.DialogManager.TemplateType.OkOnly, title);
                    yield return new UnityEngine.WaitWhile(() =>
                    {
                        return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
                    });

                    if (lwork.IsGuest())
                    {
                        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                            Ws.SceneManager.Action.Follow, "TBnxRoomSelect");
                    }
                    else
                    {
                        lwork.SetGameMode(lwork.GameMode,
                            TBElevenMatch.COMMON.ViewType.None);
                        SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                            Ws.SceneManager.Action.Follow, "TBnxTop");
                    }
                }
                break;

            default:
                // The loop above exits only after setting Cancel, Next or Lost, so this branch
                // serves only as a fallback.
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
                break;
        }

        yield break;
    }

    private void updatePollingResult()
    {
        // Counts the positions the latest room poll reports as filled, clearing icons for
        // positions that were vacated.
        int totalNum = 0;

        var posAssignedWkDic = Work.Result.Mode.Em.Room.Polling.PosAssignedUsers;
        foreach (var knv in _IconFromPosNoDic)
        {
            var posNo = knv.Key;
            var icon = knv.Value;
            if (posAssignedWkDic.ContainsKey(posNo))
            {
                var assigned = posAssignedWkDic[posNo];
                icon.SetUser(assigned.UserId, assigned.TeamName);
                icon.SetCard(assigned.CardId, assigned.IsKira, assigned.EpLevel);
                totalNum++;
            }
            else
            {
                icon.Clear();
            }
        }

        // Kickoff needs at least two members, for example the host plus one guest.
        setKickoffButtonEnable(totalNum >= 2);
    }

    private void setKickoffButtonEnable(bool interactable)
    {
        // Once kickoff is pressed the button stays disabled, whatever the member count.
        _kickoffButton.interactable = !_isPollingReady && interactable;
    }

    private void setDissolveButtonEnable(bool interactable)
    {
        // Enabled only when the lobby is between API calls, no dialog is pending and no cancel is
        // confirmed.
        _dissolveButton.interactable = _cancelEnable
            && !_cancelBusy && !_cancelRequest && interactable;
    }

    /// <summary>
    /// Outcome of the lobby loop. None keeps it running.
    /// </summary>
    private enum LobbyReesult
    {
        None,
        Cancel,
        Next,
        Lost,
    }

    /// <summary>
    /// Outcome of the second polling loop. The switch at its end picks the next scene from it.
    /// </summary>
    private enum MatchingStatus
    {
        None,
        Success,
        Failed,
        Cancel,
        Timeout,
    }

    // 2st polling
    IEnumerator updateMatchingProc()
    {
        var lwork = TBElevenMatch.WORK.Local;

        _matchingState = MatchingStatus.None;
        // The matching panel's own cancel control goes through CancelRequest, so it uses the same
        // confirmation as the dissolve button.
        _matchingPanel.Open(() => { CancelRequest(); });
        // Polling starts only once the panel reports that it is running.
        yield return new UnityEngine.WaitWhile(() => { return (_matchingPanel.IsExec == false); });

        // The lobby loop left _cancelEnable false when it broke, so cancelling is reopened here
        // for the matching phase.
        _cancelEnable = true;
        _cancelRequest = false;

        var wkEm = Work.Mode.Em;
        // Both limits come from the Em work data; the timeout deadline is pushed back whenever
        // more members join.
        var timeoutSpan = new System.TimeSpan(0, 0, (int)wkEm.TimeoutSecSinceLastUpdated);
        var pollingSpan = new System.TimeSpan(0, 0, (int)wkEm.PollingIntervalSec);
        var pollingDt = Ws.WTTime.GetNowJST() + pollingSpan;
        var timeoutDt = Ws.WTTime.GetNowJST() + timeoutSpan;

        while (true)
        {
            // 前回API結果からのポーリング待ち
            if (Ws.WTTime.GetNowJST() < pollingDt)
            {
                // The wait ends early when a cancel is confirmed, so a cancel does not have to
                // wait out the interval.
                yield return new UnityEngine.WaitWhile(() =>
                {
                    return ((_cancelRequest == false) && (Ws.WTTime.GetNowJST() < pollingDt));
                });

                // マッチングキャンセル要求
                if (_cancelRequest)
                {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, "POLL(2nd): Matching cancel request while waiting");
                    _matchingState = MatchingStatus.Cancel;
                    break;
                }
            }

            // ポーリング（APIコールから結果解析まで）
            _pollingResult = null;
            // This polls the match-level endpoint, not the room endpoint, with the same
            // non-blocking callback and wait pattern.
            WebApiManager.Request<Ws.Net.Mode.Em.Polling>(new Ws.Net.Mode.Em.Polling(),
                (Ws.Net.WebApiManager.Callback)((r) =>
                {
                    _pollingResult = r;
                }), isBlock: false, asyncSkip: false);

            yield return new UnityEngine.WaitWhile(() =>
            {
                return (_pollingResult == null);
            });

            var nowDt = Ws.WTTime.GetNowJST();
            // The next poll is scheduled from the response time, and nowDt is reused for the
            // timeout checks below.
            pollingDt = nowDt + pollingSpan;
            bool isMatchingFailed;
            bool isMatchingTimeout;
            bool isStartMatch;
            int userNum;
            // On error the member count falls back to the panel's current value, so an error never
            // extends the timeout. A non-retryable error ends the loop as a timeout.
            if (!_pollingResult.HasError)
            {
                var wkPolling = Work.Result.Mode.Em.Polling;
                isMatchingFailed = wkPolling.IsMatchingFailed;
                isMatchingTimeout = false;
                isStartMatch = Work.Result.StartMatch.Exists();
                userNum = (int)wkPolling.CurrentUserNum;
            }
            else
            {
                isMatchingFailed = false;
                isMatchingTimeout = !_pollingResult.Retryable;
                isStartMatch = false;
                userNum = _matchingPanel.RunnerNum;
            }
            _pollingResult = null;

            // マッチング失敗なら終了
            if (isMatchingFailed)
            {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "POLL(2nd): Matching failed(Server)");
                _matchingState = MatchingStatus.Failed;
                break;
            }

            // マッチング成功かつ対戦リクエスト完了なら終了
            if (isStartMatch)
            {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "POLL(2nd): Matching success; Match start");
                _matchingState = MatchingStatus.Success;
                break;
            }

            // マッチングキャンセル要求
            if (_cancelRequest)
            {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "POLL(2nd): Matching cancel request during API call");
                _matchingState = MatchingStatus.Cancel;
                break;
            }

            // ターゲットの増加でタイムアウト延長
            if (_matchingPanel.RunnerNum < userNum)
            {
                // For example, if the panel shows 3 and the server reports 5, the deadline
                // restarts from now and the panel shows 5.
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"POLL(2nd): Matching entry member {_matchingPanel.RunnerNum} => {userNum}");
                timeoutDt = nowDt + timeoutSpan;
                _matchingPanel.RunnerNum = userNum;
            }

            // マッチングタイムアウト
            else if ((timeoutDt <= nowDt) || isMatchingTimeout)
            {
                // A timeout is checked only in rounds where the member count did not grow.
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "POLL(2nd): Matching failed(Client)");
                _matchingState = MatchingStatus.Timeout;
                break;
            }
        }

        // Cancelling is closed before the dialogs and scene change so no new confirmation can
        // start.
        _cancelEnable = false;

        yield return forceCloseCancelDialog();

        _matchingPanel.Close();
        yield return new UnityEngine.WaitWhile(() => { return _matchingPanel.IsActive; });

        if ((_matchingState == MatchingStatus.Cancel) || (_matchingState == MatchingStatus.Timeout))
        {
            // Cancel and Timeout both withdraw the join on the server. Failed does not send
            // CancelJoin.
            yield return WebApiManager.Request<Ws.Net.Mode.Em.CancelJoin>(new Ws.Net.Mode.Em.CancelJoin(),
                isBlock: true, asyncSkip: true);
        }

        // Failed and Timeout show the same not-found dialog before the scene change.
        if ((_matchingState == MatchingStatus.Failed) || (_matchingState == MatchingStatus.Timeout))
        {
            var msg = Ws.TextResources.GetText("TXT_TB__00102"); // みつかりませんでした
            var title = Ws.TextResources.GetText("TXT_TM__00032");
            SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg,
                Ws.DialogManager.TemplateType.OkOnly, title);
            yield return new UnityEngine.WaitWhile(() =>
            {
                return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
            });
        }

        // Every outcome other than Success returns to the top scene with the view type reset.
        switch (_matchingState)
        {
            case MatchingStatus.Cancel:
            case MatchingStatus.Failed:
            case MatchingStatus.Timeout:
            default:
                lwork.SetGameMode(lwork.GameMode, TBElevenMatch.COMMON.ViewType.None);
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                    Ws.SceneManager.Action.Follow, "TBnxTop");
                break;

            // 両チーム確定画面
            case MatchingStatus.Success:
                SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(
                    Ws.SceneManager.Action.Ahead, "TBOwnTeamDisplay");
                break;
        }

        // Unlocks the screen that was locked when the lobby handed over to matching.
        setBusy(false);
    }

    public void OnAppearEnd()
    {
        // startLobbyProc begins only after the screen has finished appearing.
        StartCoroutine(startLobbyProc());
    }

    public void OnDisappearStart()
    {
        // Chat is torn down as soon as the screen starts to leave.
        chatDispose();
    }

    public void OnKickoffButtonClicked()
    {
        // The flag is set only once, so later taps do nothing.
        if (!_isPollingReady)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

            _isPollingReady = true;
            setKickoffButtonEnable(false);
        }
    }

    public void OnDissolveButtonClicked()
    {
        // Same checks as CancelRequest, so the cancel sound plays only when a confirmation will
        // actually start.
        if (_cancelEnable && !_cancelRequest && !_cancelBusy)
        {
            USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);

            CancelRequest();
        }
    }

    public void CancelRequest()
    {
        // _cancelBusy stops a second confirmation while one is pending, whether it came from this
        // button or from the matching panel.
        if (_cancelEnable && !_cancelRequest && !_cancelBusy)
        {
            _cancelBusy = true;
            setDissolveButtonEnable(false);
            StartCoroutine(cancelConfirmProc());
        }
    }

    private IEnumerator cancelConfirmProc()
    {
        var lwork = TBElevenMatch.WORK.Local;
        string title;
        string msg;
        // The texts depend on the phase. In the lobby they also depend on guest or host; while the
        // matching panel is open a single pair is used.
        if (_matchingPanel.IsActive == false)
        {
            title = Ws.TextResources.GetText(
                (lwork.IsGuest() ? "TXT_TB__00063" : "TXT_TB__00064"));
            msg = Ws.TextResources.GetText(
                (lwork.IsGuest() ? "TXT_TB__00065" : "TXT_TB__00066"));
        }
        else
        {
            title = Ws.TextResources.GetText("TXT_TB__00083");
            msg = Ws.TextResources.GetText("TXT_TB__00084");
        }

        // Waits for any other open dialog to close before showing the confirmation.
        yield return new UnityEngine.WaitWhile(() =>
        {
            return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
        });

        int btnId = -1;
        SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(msg,
            Ws.DialogManager.TemplateType.CancelOk, title, (int id) => { btnId = id; });
        yield return new UnityEngine.WaitWhile(() =>
        {
            return SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive();
        });

        // Button id 1 is taken as confirmation. Otherwise btnId keeps its -1 start value, and an
        // open matching panel has its cancel control reset.
        if (btnId == 1)
        {
            _cancelRequest = true;
        }
        else if (_matchingPanel.IsActive)
        {
            _matchingPanel.ResetCancel();
        }

        // Re-enabling passes through setDissolveButtonEnable, which still keeps the button off
        // once a cancel is confirmed or while an API call is running.
        _cancelBusy = false;
        setDissolveButtonEnable(true);
    }

    // 排他制御
    private void setBusy(bool busy)
    {
        IsBusy = busy;
        _rootCvg.interactable = !busy;
    }

    // UI dependent
    void TBnxLobbyCardSelect.ICardChange.OnCardChange( ulong userCardId )
    {
        // Only the request id changes here. The change reaches the server on the next room poll,
        // and only if kickoff has not been pressed.
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ICardChange.OnCardChange(userCardId={userCardId})");
        Debug.LogFormat("リザーブ選択からカード変更通知 ID={0}", userCardId);
        _requestUserCardId = userCardId;
    }

    void TBnxLobbyCardSelect.ICardChange.OnCardExchangeState(bool isExchange)
    {
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"ICardChange.OnCardExchangeState(isExchange=[{isExchange}])");
        // Updates the user's own icon at once and then broadcasts the state to the other members
        // over chat.
        exchangeIconState(_selfPosNum, isExchange);
        sendChatSelfExchange(isExchange);
    }

    // UI dependent
    private void exchangeIconState(uint posNo, bool isExchange)
    {
        TBnxLobbyIcon icon;
        if (_IconFromPosNoDic.TryGetValue(posNo, out icon))
        {
            // The XOR assigns only when the state differs, so repeated notices do not re-set the
            // icon.
            if ((icon.Exchange) ^ (isExchange))
            {
                icon.Exchange = isExchange;
            }
        }
    }

    // chat

    IEnumerator chatSetupProc()
    {
        // Resetting both flags first makes incoming messages and sends be ignored until setup
        // finishes.
        _chatSetuped = false;
        _chatEnable = false;

        var lwork = TBElevenMatch.WORK.Local;

        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Start set up");

        // The plugin calls back by object name and method name, so renaming recieveChatMessage or
        // this GameObject breaks message delivery.
        XmppPlugin.setCallback(gameObject.name, "recieveChatMessage");

        string userId = Ws.WorkData.Work.User.UserId.ToString();
        string host = Ws.Net.ServerUrl.Socket;
        string jid = string.Format(LOBBY_CHAT_USER, userId);
        string pass = Ws.WorkData.Work.User.XmppPassword;
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Start connect room");
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT:  Host=" + host);
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT:  Jid=" + jid);
        XmppPlugin.connect(host, jid, pass);
        // The flag is set right after connect so that chatDispose will disconnect even if setup is
        // still waiting.
        _chatSetuped = true;

        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Check connect room");

        // Counts down by frame time, so the wait ends when the connection is made or about 30
        // seconds have passed.
        float waitConnectSec = CHAT_SETUP_TIMEOUT_SEC;
        yield return new UnityEngine.WaitUntil(() =>
        {
            waitConnectSec -= UnityEngine.Time.deltaTime;
            return XmppPlugin.isConnected() || waitConnectSec <= 0;
        });
        if (XmppPlugin.isConnected())
        {
            Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Connect room => Success");
            // After connecting, the coroutine pauses a fixed 10 seconds before joining the room.
            yield return new UnityEngine.WaitForSeconds(CHAT_SETUP_AFTER_SEC);

            // The room id combines a fixed prefix with the room code, so members of the same room
            // join the same chat room.
            string chatRoomId = string.Format(LOBBY_CHAT_ROOM, "tblb", lwork.EntryRoomCode);
            Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Start join room; id=" + chatRoomId);
            XmppPlugin.joinRoom(chatRoomId);

            Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Check join room");

            float waitJoinSec = CHAT_SETUP_TIMEOUT_SEC;
            yield return new UnityEngine.WaitUntil(() =>
            {
                waitJoinSec -= UnityEngine.Time.deltaTime;
                return XmppPlugin.isJoined() || waitJoinSec <= 0;
            });
            if (XmppPlugin.isJoined())
            {
                Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Join room => Success");
                _chatEnable = true;
            }
            else
            {
                Ws.Log.Warning(Ws.Log.Category.ElevenMatch, "CHAT: Join room => Failed");
            }
        }
        else
        {
            Ws.Log.Warning(Ws.Log.Category.ElevenMatch, "CHAT: Connect room => Failed");
        }

        // Reached on success and on failure alike. _chatEnable alone records whether messages may
        // flow.
        _chatSetuped = true;

        // An exchange state chosen before chat was ready is broadcast now so the other members see
        // it.
        if (_chatEnable) // 完了済みかつ準備OK
        {
            var icon = _IconFromPosNoDic[_selfPosNum];
            if (icon.Exchange) { sendChatSelfExchange(icon.Exchange); }
        }
    }

    void chatDispose()
    {
        // The flag also makes repeated calls no-ops until chat is set up again.
        if (_chatSetuped == false) { return; }

        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Start dispose");
        XmppPlugin.leaveRoom();
        XmppPlugin.disconnect();

        _chatSetuped = false;
        _chatEnable = false;
    }

    /// <summary>
    /// {0} is the user id. In the room format, {0} is the prefix and {1} is the room code.
    /// </summary>
    private static readonly string LOBBY_CHAT_USER = "{0}@lobby.example";
    private static readonly string LOBBY_CHAT_ROOM = "{0}{1}@conference.lobby.example";
    private bool _chatSetuped = false;
    private bool _chatEnable = false;
    private const float CHAT_SETUP_TIMEOUT_SEC = 30.0f;
    private const float CHAT_SETUP_AFTER_SEC = 10.0f;

    /// <summary>
    /// Returns 0 when the username is missing, not a string, not numeric, or equal to this user's
    /// id, so the user's own messages map to no position.
    /// </summary>
    private ulong getChatUserId( Dictionary<string, object> dict )
    {
        ulong userId = 0;
        object objUserId;
        if (dict.TryGetValue("username", out objUserId))
        {
            string strUserId = objUserId as string;
            if (strUserId != null)
            {
                if (ulong.TryParse(strUserId, out userId))
                {
                    if ((userId != 0) && (userId == _selfUserId))
                    {
                        userId = 0;
                    }
                }
            }
        }

        return userId;
    }

    /// <summary>
    /// Finds the icon currently showing this user. FirstOrDefault yields a pair with key 0 and a
    /// null icon when none matches, and that result is turned into 0.
    /// </summary>
    private uint getChatPosNo( ulong userId )
    {
        uint posNo = 0;
        if (userId != 0)
        {
            var kvPair = _IconFromPosNoDic.FirstOrDefault((kv) => { return kv.Value.UserId == userId; });
            if (!kvPair.Equals(default(KeyValuePair<uint, TBnxLobbyIcon>)))
            {
                posNo = kvPair.Key;
            }
        }
        return posNo;
    }


    /// <summary>
    /// Returns true only for a "left" or "chat" message from another known member. A "left" message
    /// reports exchange as false, which clears that member's exchange mark.
    /// </summary>
    private bool parseChatMessage( string msg, out uint posNo, out bool isExchange )
    {
        posNo = 0;
        isExchange = false;

        var dict = Json.Deserialize(msg) as Dictionary<string, object>;
        if (dict == null)
        {
            Ws.Log.Warning(Ws.Log.Category.ElevenMatch, $"CHAT: ParseMessage [Failed] msg={msg}");
            return false;
        }

        switch ((string)dict["type"])
        {
            case "left":
                posNo = getChatPosNo(getChatUserId(dict));
                if (posNo != 0)
                {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"CHAT: ParseMessage [left] posNo={posNo} msg={msg}");
                    isExchange = false;
                }
                break;

            case "chat":
                posNo = getChatPosNo(getChatUserId(dict));
                if (posNo != 0)
                {
                    Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"CHAT: ParseMessage [chat] posNo={posNo} msg={msg}");
                    int state;
                    // Only a state of "1" means exchange, and any other value or a non-numeric one
                    // means not exchanging.
                    if (int.TryParse((string)dict["state"], out state) && (state == 1))
                    {
                        isExchange = true;
                    }
                }
                break;

            default:
                break;
        }

        return (posNo != 0);
    }

    /// <summary>
    /// Ignores messages until chat has joined, messages it cannot parse and messages for the user's
    /// own position.
    /// </summary>
    void recieveChatMessage( string msg )
    {
        if (!_chatSetuped) { return; } // 未完了なら無視
        if (!_chatEnable) { return; } // 参加失敗なら無視 

        bool isExchange;
        uint posNo;
        if (!parseChatMessage(msg, out posNo, out isExchange)) { return; }
        if (posNo == _selfPosNum) { return; } // 自身ならスルー

        Ws.Log.Info(Ws.Log.Category.ElevenMatch, $"CHAT: Recv message PosNo={posNo} Exchange=[{(isExchange ? 'o' : 'x')}]");

        exchangeIconState(posNo, isExchange);
    }

    /// <summary>
    /// The message carries this user's id and the exchange state as "1" or "0", matching what
    /// parseChatMessage reads.
    /// </summary>
    private void sendChatSelfExchange( bool isExchange )
    {
        if (!_chatSetuped) { return; }
        if (!_chatEnable) { return; }

        var dictMsg = new Dictionary<string, object>
        {
            { "type", "chat" },
            { "username"  , _selfUserId.ToString() },
            { "state", isExchange ? "1" : "0" },
        };

        string msg = Json.Serialize(dictMsg);
        Ws.Log.Info(Ws.Log.Category.ElevenMatch, "CHAT: Send message msg=" + msg);
        StartCoroutine(sendChatRoomMessageProc(msg));
    }

    /// <summary>
    /// Only the host sends heartbeats. The message has only a type, so receivers' parseChatMessage
    /// ignores it.
    /// </summary>
    private void sendChatHostHertbeat()
    {
        var lwork = TBElevenMatch.WORK.Local;
        if (!_chatSetuped) { return; }
        if (!_chatEnable) { return; }
        if (!lwork.IsHost()) { return; } // ホストの特権

        var dictMsg = new Dictionary<string, object>
        {
            { "type", "heartbeat"},
        };

        string msg = Json.Serialize(dictMsg);
        StartCoroutine(sendChatRoomMessageProc(msg));
    }

    private IEnumerator sendChatRoomMessageProc( string msg )
    {
        // Waits one frame before sending.
        yield return null; // enterの遅延対策（保険）
        XmppPlugin.sendRoomMessage(msg);
        yield break;
    }

}
