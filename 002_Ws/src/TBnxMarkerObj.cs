/*
 * Animated availability marker. The sprite follows the Crowded, Available or Empty type. A
 * ping-pong tween started in Start drives onUpdateValue to lift the icon and shrink its shadow by
 * a per-type amount. A new type changes the sprite at once, but the bounce amount switches only in
 * onCompleteValue, on every second call, so motion is not cut off mid-bounce.
 */
using UnityEngine;
using UnityEngine.UI;


public class TBnxMarkerObj : MonoBehaviour
{
    public enum Type
    {
        /// <summary>
        /// -1 keeps Crowded at 0 so the other values index _markers.
        /// </summary>
        None = -1,

        Crowded,
        Available,
        Empty,
    }

    const float MOVE_SEC = 0.3f;

    const float MOVE_RANGE = 20.0f;

    const float SCALE_RANGE = 0.8f;

    const float AVAILABLE_RANGE = 0.5f;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Image _shadow;

    [SerializeField]
    private Sprite[] _markers = new Sprite[3];

    /// <summary>
    /// Flips on every tween completion, so only every second completion applies a new type.
    /// </summary>
    bool _isBack = false;

    private Type _dispType = Type.None;
    /// <summary>
    /// Type whose amplitude the bounce uses; it lags behind _dispType until onCompleteValue applies
    /// it.
    /// </summary>
    private Type _moveType = Type.None;

    private void Start()
    {
        _isBack = false;

        // 常時稼働
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", MOVE_SEC,
            "loopType", iTween.LoopType.pingPong,
            "easeType", iTween.EaseType.easeOutSine,
            "onupdate", "onUpdateValue",
            "oncomplete", "onCompleteValue"
            ));
    }

    public void SetType(Type type)
    {
        // Repeating the current type does nothing.
        if (_dispType != type)
        {
            updateType(type);
        }
    }

    private void updateType(Type type)
    {
        // null/noneなら見えなくする
        if (type == Type.None)
        {
            // None hides both images and resets their position and scale through onUpdateValue(0).
            _icon.enabled = false;
            _shadow.enabled = false;

            // 初期化
            onUpdateValue(0);
        }
        else if (_dispType != type)
        {
            ExtImage.SetSpriteAndEnabled(_icon, _markers[(int)type]);
            _shadow.enabled = true;
        }

        // 初回アイコン設定時に動かないようにする
        if (_moveType == Type.None)
        {
            // The first type set applies its amplitude immediately instead of waiting for a tween
            // completion.
            _moveType = type;
        }

        _dispType = type;
    }

    private void onUpdateValue(float rate)
    {
        float range = 0;
        // Crowded and None keep range 0, so they do not move.
        switch (_moveType)
        {
            case Type.Available:
                range = AVAILABLE_RANGE;
                break;

            case Type.Empty:
                range = 1;
                break;
        }

        // Empty at rate 1 gives y = 20 and shadow scale 1 - 0.8 = 0.2. Available gives y = 10 and
        // shadow scale 0.6.
        float y = MOVE_RANGE * range * rate;

        {
            _icon.rectTransform.anchoredPosition = new Vector2(0, y);
        }

        {
            float scale = 1.0f - (SCALE_RANGE * range * rate);
            _shadow.rectTransform.localScale = new Vector3(scale, scale, 1);
        }
    }

    private void onCompleteValue()
    {
        // 折り返し時にタイプを変更する
        if (_isBack)
        {
            _moveType = _dispType;
        }
        _isBack = !_isBack;
    }
}
