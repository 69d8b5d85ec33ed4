/*
 * Plays a ripple animation where the screen is tapped, cycling through a fixed pool of LWF objects
 * so that ripples can overlap. setupLwfObject caches each object's RectTransform and LWFPlayer and
 * hides the objects. Update turns each press into a position relative to the screen centre, and
 * play shows the next pooled object there.
 */
using UnityEngine;

public class RippleGenerator : MonoBehaviour {
    // 波紋作る君
    [SerializeField] private GameObject[] tapLwf;
    private RectTransform[] _rects;
    private LWFPlayer[] _players;
    private int _tapMaxNum;        // 配列番号の要素数
    private int targetCount;       // 配列番号
        

    private void Start()
    {
        setupLwfObject();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 tapPos = Input.mousePosition;
            // The tap is mapped to -1..1 and then scaled by half the screen size. On a 1080x1920
            // screen, a tap at (810, 480) gives width 0.5 → 270 and height -0.5 → -480. Taps
            // outside the screen clamp to the edge.
            float width  = Mathf.Clamp01(tapPos.x / Screen.width) * 2 - 1; //画面中心を原点とした場合の座標
            float height = Mathf.Clamp01(tapPos.y / Screen.height) * 2 - 1; //画面中心を原点とした場合の座標
            float positionX = width  * (Screen.width  * 0.5f);
            float positionY = height * (Screen.height * 0.5f);

            if (tapLwf != null)
            {
                play(positionX, positionY);
            }
        }
    }

    // LWFの再生
    private void play(float fx, float fy)
    {
        GameObject lwfObject    = tapLwf[targetCount];
        RectTransform lwfRect   = _rects[targetCount];

        if (lwfObject != null && lwfRect != null)
        {
            // An inactive object is only switched on. An object still active from an earlier tap
            // is rewound to frame 0 of _root.
            bool isAllPlayed = !lwfObject.activeSelf;
            lwfObject.SetActive(true);
            lwfRect.localPosition = new Vector2(fx, fy);

            if (!isAllPlayed)
            {
                LWFPlayer lwf = _players[targetCount];
                if (lwf != null)
                {
                    lwf.lwf.GotoAndPlayMovie("_root", 0);
                }
            }

            // The index advances only when the object and its rect both exist, and it wraps to 0
            // after the last slot. With 3 objects it runs 0, 1, 2, 0.
            targetCount++;
            if (targetCount > _tapMaxNum - 1)
            {
                targetCount = 0;
            }
        }

        return;
    }

    // 初期化
    private void setupLwfObject()
    {
        if (tapLwf != null)
        {
            _tapMaxNum   = tapLwf.Length;
            _rects    = new RectTransform[_tapMaxNum];
            _players     = new LWFPlayer[_tapMaxNum];

            for (int index = 0; index < _tapMaxNum; ++index)
            {
                GameObject obj = tapLwf[index];
                if (obj != null) 
                {
                    _rects[index] = obj.GetComponent<RectTransform>();
                    _players[index] = obj.GetComponent<LWFPlayer>();
                    obj.SetActive(false);
                }
            }
        }
    }
}
