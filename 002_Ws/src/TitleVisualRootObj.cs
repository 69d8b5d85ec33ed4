/*
 * Coordinates a set of child LWF animations as one title sequence. Awake collects every
 * LWFEventListner below this object; with none, the sequence counts as already ended and cannot be
 * skipped. Each OnLwfEventEnd call rechecks all listeners. The first time none reports unfinished,
 * IsEnd is set and the target given to SetNotifytarget receives onAnimationEnd. DoSkip sends every
 * listener's movie to the end label once but does not set IsEnd itself.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;

/// <summary>
/// タイトル演出ルートオブジェクト.
/// </summary>
public class TitleVisualRootObj : MonoBehaviour
{
    /// <summary>
    /// タイトル演出終了イベント.
    /// </summary>
    public interface INotifyEnd : IEventSystemHandler
    {
        void onAnimationEnd();
    }

    private const string END_LABEL = "endLabel";

    /// <summary>演出終了.</summary>
    public bool IsEnd { get; private set; }
    /// <summary>スキップ可能.</summary>
    public bool IsSkippable { get; private set; }

    // イベント通知先
    private GameObject _notifyTarget;

    private LWFEventListner[] _eventListners;

    /// <summary>
    /// イベント通知先設定.
    /// </summary>
    public void SetNotifytarget(GameObject go)
    {
        _notifyTarget = go;
    }

    /// <summary>
    /// スキップ実行.
    /// </summary>
    public void DoSkip()
    {
        if (IsSkippable && !IsEnd)
        {
            // Cleared first so that repeated skip requests do nothing.
            IsSkippable = false;
            // 全てLWFEventListnerにスキップを通知
            foreach (LWFEventListner el in _eventListners)
            {
                LWFObject lwf = el.GetLWFObject();
                // Listeners that have no LWFObject are passed over.
                if (lwf != null)
                {
                    lwf.lwf.GotoAndPlayMovie("_root", END_LABEL);
                }
            }
        }
    }

    private void Awake()
    {
        _eventListners = GetComponentsInChildren<LWFEventListner>();
        IsEnd = (_eventListners.Any()) ? false : true;
        IsSkippable = (IsEnd) ? false : true;
    }
    

    /// <summary>
    /// 演出終了通知.
    /// </summary>
    private void notifiyAnimationEnd()
    {
        // Nothing is sent when the target has no INotifyEnd handler.
        if (ExecuteEvents.CanHandleEvent<INotifyEnd>(_notifyTarget))
        {
            ExecuteEvents.Execute<INotifyEnd>(_notifyTarget, null,
                                              (obj, dat) => obj.onAnimationEnd());
        }
    }

    /// <summary>
    /// アニメーション完了チェック.
    /// </summary>
    private void eventListnerEndCheck()
    {
        // 終了済みならチェック不要
        if (IsEnd)
        {
            return;
        }

        // 全てのLWFEventListnerが終了しているかチェック
        LWFEventListner el = _eventListners.FirstOrDefault(e => !e.IsEnd);
        if (el == null)
        {
            // IsEnd is set before notifying, and together with the early return above this makes
            // the notification fire only once.
            IsEnd = true;
            notifiyAnimationEnd();
        }
    }

    /// <summary>
    /// LWFEndEvent 終了.
    /// </summary>
    public void OnLwfEventEnd()
    {
        eventListnerEndCheck();
    }
}
