/*
 * Decides, once per press, whether a pointer gesture is a scroll along the ScrollRect's axis or a
 * drag across it. It then notifies notifyTarget through the IScrollMessage or IDragMessage
 * interfaces. OnPointerDown records the start position. Update measures the movement once the hold
 * time passes, classifies it by angle, and ends the press. OnPointerUp ends the press early, so no
 * message is sent for it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public interface IDragMessage : IEventSystemHandler
    {
        void OnDrag( GameObject sender );
    }
    public interface IScrollMessage : IEventSystemHandler
    {
        void OnScroll( GameObject sender);
    }

    //操作可能か
    private bool _enable = true;
    //ドラッグかスクロールかを見分けるデグリー
    private float _degScroll;
    //移動距離をチェックする時間
    private float _chkTime;
    //指定した時間計測用
    private float _time;
    //プレスフラグ
    private bool _isPress;
    //プレスポジション
    private Vector2 _pressPosInit = Vector2.zero;
    private Vector2 _pressPosNow = Vector2.zero;
    //スクロール方向
    private enum SCROLL_DIRECTION
    {
        NONE = 0,
        X = 1,
        Y = 2
    }
    private SCROLL_DIRECTION _scrollDirection;

    //デフォルト値
    public const float DEFAULT_DEG_SCROLL = 30f;
    public const float DEFAULT_CHECK_TIME = 0.1f;

    //ユニティ上で指定
    public ScrollRect scrollRect;
    public GameObject notifyTarget;

    /**
	 * スクロールの設定
	 */
    public void Set(bool enable, float degScroll, float chkTime)
    {
        _enable = enable;
        _chkTime = chkTime;
        _degScroll = degScroll;
    }

    //初期化
    void Awake()
    {
        _scrollDirection = SCROLL_DIRECTION.X;
        if (scrollRect != null && scrollRect.vertical)
        {
            _scrollDirection = SCROLL_DIRECTION.Y;
        }

        _enable = true;
        _chkTime = DEFAULT_CHECK_TIME;
        _degScroll = DEFAULT_DEG_SCROLL;
    }

    //一定時間押しているかをチェック
    void Update()
    {
        //指定秒数押したら親に送る
        if (_enable && _isPress)
        {
            _time += Time.deltaTime;
            if (_time > _chkTime)
            {
                //ドラッグの方向と距離を計算
                _pressPosNow = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                float len = Vector2.Distance(_pressPosNow, _pressPosInit);
                // Movements of 10 pixels or less send no message, but the press still ends, so the
                // decision is never retried for this press.
                if (len > 10)
                {
                    float dy = (_pressPosNow.y - _pressPosInit.y);
                    float dx = (_pressPosNow.x - _pressPosInit.x);
                    float deg = 0f;
                    switch (_scrollDirection)
                    {
                        case SCROLL_DIRECTION.X:
                            // The angle from the positive x axis runs from 0 for rightward to 180
                            // for leftward. For example, dx 20 and dy 5 give len about 20.6 and an
                            // angle of about 14 degrees, which is a scroll with the default 30.
                            deg = Mathf.Acos(Mathf.Clamp(dx / len, -1f, 1f)) * Mathf.Rad2Deg;
                            if (IsScroll(deg))
                            {
                                ExecEventScroll();
                                Debug.Log("x scroll:deg=" + deg.ToString());
                            }
                            else
                            {
                                ExecEventDrag();
                                Debug.Log("x drag:deg=" + deg.ToString());
                            }
                            break;
                        case SCROLL_DIRECTION.Y:
                            // Maps upward to 0, downward to 180, and sideways to 90. Both axes
                            // therefore produce angles in 0 to 180, which IsScroll compares
                            // against.
                            deg = 90f - Mathf.Asin(Mathf.Clamp(dy / len, -1f, 1f)) * Mathf.Rad2Deg;
                            if (IsScroll(deg))
                            {
                                ExecEventScroll();
                                Debug.Log("y scroll:deg=" + deg.ToString());
                            }
                            else
                            {
                                ExecEventDrag();
                                Debug.Log("y drag:deg=" + deg.ToString());
                            }
                            break;
                        default:
                            break;
                    }

                }
                //終了
                PressEnd();
            }
        }
    }

    /**
     * 判定処理
     */
    private bool IsScroll(float deg )
    {
        bool res = false;
        //↑方向
        if( -1 * _degScroll <= deg && deg < _degScroll * 1 )
        {
            res = true;
        }
        // ↓方向
        if( -1*_degScroll + 180 <= deg && deg < _degScroll * 1 + 180)
        {
            res = true;
        }

        return res;
    }

    /**
	 * スクロール実行
	 */
    void ExecEventScroll()
    {
        // Sends the message only if the target has a handler. Null event data is passed because
        // the interface takes only the sender.
        if (notifyTarget != null && ExecuteEvents.CanHandleEvent<IScrollMessage>(notifyTarget))
        {
            ExecuteEvents.Execute<IScrollMessage>(notifyTarget, null,
                (target, eventData) => target.OnScroll(this.gameObject));
        }
    }
    /**
	 * ドラッグ実行
	 */
    void ExecEventDrag()
    {
        if (notifyTarget != null && ExecuteEvents.CanHandleEvent<IDragMessage>(notifyTarget))
        {
            ExecuteEvents.Execute<IDragMessage>(notifyTarget, null,
                (target, eventData) => target.OnDrag(this.gameObject));
        }
    }
    /**
	 * プレス初期化
	 */
    private void PressInit(PointerEventData eventData)
    {
        _time = 0f;
        // Uses the same screen-pixel coordinates as Input.mousePosition, which Update compares
        // against.
        _pressPosInit = new Vector2(eventData.position.x, eventData.position.y);
        _isPress = true;
    }

    /**
	 * 押下終了
	 */
    private void PressEnd()
    {
        _time = 0f;
        _pressPosInit = Vector2.zero;
        _pressPosNow = Vector2.zero;
        _isPress = false;
    }

    /**
	 * PointerDownイベントを受け取る
	 */
    public void OnPointerDown(PointerEventData eventData)
    {
        PressInit(eventData);
    }

    /**
	 * PointerUpイベントを受け取る
	 */
    public void OnPointerUp(PointerEventData eventData)
    {
        PressEnd();
    }
}
