/*
 * A box marker on the EP bar. Setup anchors it horizontally at barRate, loads the closed box image
 * and, when a reward is given, loads the reward icon and the open box sprite. StartEffect plays a
 * sound, swaps in the open sprite two frames later, fades a glow in and back out, and pops the
 * item upward if its icon has finished loading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EPRewardLotteryStrongBox : MonoBehaviour
{
    // 定数
    const float EFFECT_SEC = 0.25f;         // エフェクトスケール時間[sec]
    const float ITEM_MOVE_SEC = 0.4f;       // アイテム移動時間[sec]
    const float ITEM_MOVE_Y = 55.0f;        // アイテム移動距離

    [SerializeField] private StrongBoxImageLoader _box;
    [SerializeField] private Image _effect;
    [SerializeField] private Image _item;

    private int _effectLoopCount;
    private Sprite _openSpr = null;
    private Vector2 _itemInitPos = new Vector2();


    void Start()
    {
        this._item.enabled = false;
        this._itemInitPos = this._item.rectTransform.localPosition;
        this._item.rectTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        this._effect.enabled = false;
        this._effect.color = Color.clear;
    }

    /// <summary>
    /// Horizontal anchors are set to barRate and vertical anchors to the middle; a zero anchored
    /// position puts the box exactly on that point of the bar.
    /// </summary>
    public void Setup(CSDEF.REWARD.BOX boxType, float barRate, EPRewardLottery.RewardElm reward=null)
    {
        // アイテムをロードしておく.
        if (reward != null) {
            Ws.TextureLoader.IconAgent.ExecSprite(spr => {
                this._item.sprite = spr;
            }, reward.cate, reward.sub1, reward.sub2);

            // オープン箱.
            Ws.TextureLoader.StrongBoxIconAgent.ExecSprite(spr => {
                this._openSpr = spr;
            }, boxType, true);
        }

        // 倉庫BOXロード.
        this._box.LoadAsync(boxType, false);

        // Setup位置設定
        var mTransform = this.GetComponent<RectTransform>();
        mTransform.anchorMin = new Vector2(barRate, 0.5f);
        mTransform.anchorMax = new Vector2(barRate, 0.5f);
        mTransform.anchoredPosition = new Vector2(0, 0);
    }

    void onUpdateEffect(float rate)
    {
        this._effect.enabled = true;
        this._effect.color = new Color(1f, 1f, 1f, rate);
    }

    /// <summary>
    /// Counts completion callbacks of the ping-pong glow; on the second one, it destroys every
    /// iTween component on this object and hides the glow.
    /// </summary>
    void onCompleteEffect()
    {
        this._effectLoopCount++;
        
        if (_effectLoopCount == 2) {
            foreach(var v in GetComponents<iTween>()) {
                GameObject.Destroy(v);
            }
            this._effect.enabled = false;
        }
    }

    void onUpdateItem(float rate)
    {
        this._item.enabled = true;
        var pos = this._item.rectTransform.localPosition;
        // As rate goes from 0 to 1, the item rises ITEM_MOVE_Y above its start and scales from 0
        // to full size.
        this._item.rectTransform.localPosition = new Vector2(pos.x, this._itemInitPos.y + ITEM_MOVE_Y * rate);
        this._item.rectTransform.localScale = new Vector3(rate, rate, 1.0f);
    }

    IEnumerator delayedOpenBoxProc()
    {
        // The open sprite is swapped in only if it has already loaded, and only after two frames.
        if (this._openSpr != null) {
            yield return null;
            yield return null;

            this._box.GetImage().sprite = this._openSpr;
        }
    }

    public void StartEffect()
    {
        // SE再生.
        USnd.AudioManager.Play(Ws.SoundManager.SE_EP_NORMA);

        // 宝箱を開かせる
        StartCoroutine(this.delayedOpenBoxProc());

        // エフェクト再生.
        this._effectLoopCount = 0;
        // Each new effect restarts the completion count at 0, so the glow stops after its second
        // completion.
        var p1 = iTween.Hash("from", 0f, "to", 1f, "time", EFFECT_SEC, "onupdate", "onUpdateEffect", "oncomplete", "onCompleteEffect",
                                 "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeOutSine); 
        iTween.ValueTo(this.gameObject, p1);

        // The item pop plays only if the icon sprite arrived before the box was passed.
        if (this._item.sprite != null) {
            var p2 = iTween.Hash("from", 0f, "to", 1f, "time", ITEM_MOVE_SEC, "onupdate", "onUpdateItem",
                                                       "easetype", iTween.EaseType.easeOutElastic);
            iTween.ValueTo(this.gameObject, p2);
        }
    }
}
