/*
 * Shows one card image and an optional sparkle effect sized to the card, and forwards clicks to
 * another object. Start runs the effect setup once and then IsSetUp turns true; SetCardSize
 * destroys the effect and builds it again. SetCard picks the card, loads its sprite through
 * CardAgent and runs the caller's callback once the sprite is set, or at once when the id is
 * unchanged. Each path that changes the display or the kira state ends in effectEnable, so the
 * effect is visible only while the image is enabled and the card is kira.
 */
using USelectable = UnityEngine.UI.Selectable;
using UnityEngine;
using System.Collections;
using Ws.TextureLoader;

using Ws.WorkData.Common;
using System;
using UnityEngine.UI;
using AssetBundles;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CardView : MonoBehaviour, IPointerClickHandler {

    [SerializeField] private CSDEF.CARD.SIZE _cardSize;
    [SerializeField] public UnityEngine.UI.Image _cardImage;
    GameObject _effectObj;
    System.Action _callback;
    bool _isSetUp;

    public interface IEventNotify : IEventSystemHandler {
        void OnClickCard(PointerEventData eventData, CardView cardView);
    }

    private readonly string ASSET_SMALL_PREFAB = "Img_eff_card_kira_small";
    private readonly string ASSET_MIDDLE_PREFAB = "Img_eff_card_kira_middle";
    private readonly string ASSET_LARGE_LWF = "Obj_eff_card_kira01_lwf";
    private readonly string ASSET_LARGE_INFO = "Obj_eff_card_kira01_info";

    /// <summary>
    /// Starts at CARD_ID_NONE rather than 0, so the first SetCard, even SetCard(0), differs from it
    /// and goes through changeCard to set the sprite.
    /// </summary>
    private uint _cardId = CARD_ID_NONE;
    private const uint CARD_ID_NONE = 0xFFFFFFFF;


    public ulong UserCardId { get; private set; }

    public uint CardId {
        get { return _cardId; }
    }

    public bool IsKira { get; private set; }

    public GameObject NotifyTarget { get; set; }

    public bool IsCardEnable {
        get { return _cardImage.enabled && _cardImage.sprite != null; }
    }
    public CSDEF.CARD.SIZE Size { get { return _cardSize; } }

    IEnumerator Start() {
        yield return setupEffect();
        _isSetUp = true;
    }

    public void SetDisp(bool isDisp) {
        _cardImage.enabled = isDisp;
        if (!isDisp) {
            effectEnable(false);
        }
    }

    IEnumerator setupEffect() {

        if ((_cardSize == CSDEF.CARD.SIZE.NONE) || (_effectObj != null))
            yield break;

        // 1フレーム遅らせましょ
        yield return null;

        switch (_cardSize) {
            case CSDEF.CARD.SIZE.SMALL:
            case CSDEF.CARD.SIZE.MIDDLE:
                yield return setupImageEffect(_cardSize);
                break;
            case CSDEF.CARD.SIZE.LARGE:
                yield return setupLwfEffect();
                break;
        }
    }

    /// <summary>
    /// Only a real size change rebuilds the effect. The old effect object is destroyed first, so
    /// setupEffect's existing-effect check does not stop the new one.
    /// </summary>
    public void SetCardSize( CSDEF.CARD.SIZE size ) {
        if (_cardSize != size) {
            if ( _effectObj != null) {
                Destroy(_effectObj);
                _effectObj = null;
            }
            _cardSize = size;
            StartCoroutine(setupEffect());
        }

    }

    public void Clear() {
        SetCard(0u, false);
    }

    /// <summary>
    /// Resolves a user-owned card to its master card id and kira flag. An id of 0, or one not found
    /// in Work.User.Cards, shows the empty card (id 0) and leaves UserCardId at 0.
    /// </summary>
    public void SetCard(ulong userCardId, System.Action callback = null) {
        uint cardId = 0;
        bool isKira = false;
        if (userCardId != 0){
            var userCardWork = Ws.WorkData.Work.User.Cards[userCardId];
            if (userCardWork != null && userCardWork.Exists()) {
                cardId = userCardWork.CardId;
                isKira = userCardWork.IsKira;
            }
            else {
                userCardId = 0;
            }
        }
        SetCard(cardId, isKira, callback);
        // Set after the inner SetCard, which always resets UserCardId to 0 for direct card-id
        // calls.
        UserCardId = userCardId;
    }

    public void SetCard(uint cardId, bool kira = false, System.Action callback = null) {

        IsKira = (cardId != 0) && kira;

        // 上書き前に呼ばれたコールバックはキャンセルする
        _callback = callback;

        if (_cardId != cardId) {
            // カードIDが変わった時だけ、新しいカードを設定する
            _cardId = cardId;
            changeCard(_cardId, Size);
        } else {
            // 変わらなかった場合は、即座に完了を呼ぶ
            SetDisp(true);
            effectEnable(IsKira);
            callbackAction();
        }
        UserCardId = 0;
    }

    /// <summary>
    /// カードの表示を変えずにキラフラグだけ変更
    /// 表に出ているカードにしか使えないので注意
    /// </summary>
    /// <param name="kira"></param>
    public void SetKira(bool kira) {
        if (_cardId != 0) {
            if (IsKira != kira) {
                IsKira = kira;
                effectEnable(IsKira);
            }
        }
    }

    void callbackAction() {
        if (_callback != null) {
            _callback();
            _callback = null;
        }
    }

    /// <summary>
    /// After the async load, the prefab is instantiated only if the size still matches and no
    /// effect exists yet. A load started before a SetCardSize change is therefore dropped.
    /// </summary>
    IEnumerator setupImageEffect(CSDEF.CARD.SIZE size) {

        string prefabName = (size == CSDEF.CARD.SIZE.SMALL) ? ASSET_SMALL_PREFAB : ASSET_MIDDLE_PREFAB;
        var op = Ws.AsBundleManager.LoadAssetAsync("ws/menu/menu_common", prefabName, typeof(GameObject));
        yield return op;

        var prefab = op.GetAsset<GameObject>();

        if (prefab != null && _cardSize == size && _effectObj == null) {
            _effectObj = GameObject.Instantiate(prefab, transform, false);
            effectEnable(IsKira);
        }
    }

    /// <summary>
    /// LWFLoader hands over the created object through its callback, and the coroutine waits until
    /// that callback fires. An effect that arrives after the size has left LARGE, or after another
    /// effect was attached, is destroyed.
    /// </summary>
    IEnumerator setupLwfEffect() {

        bool isLoad = false;
        var rect = GetComponent<RectTransform>();
        LWFLoader.CreateLWF(rect, "ws/menu/menu_common", ASSET_LARGE_LWF, ASSET_LARGE_INFO, 0, null, (id, obj) => {
            isLoad = true;
            if (_cardSize != CSDEF.CARD.SIZE.LARGE || _effectObj != null) {
                Destroy(obj.gameObject);
                return;
            }
            _effectObj = obj.gameObject;
            effectEnable(IsKira);
        });

        yield return new WaitWhile(() => { return !isLoad; });
    }

    /// <summary>
    /// Requests the sprite for the current _cardSize. The handler sets and enables the image,
    /// applies the effect state again and fires the pending callback.
    /// </summary>
    void changeCard(uint cardId, CSDEF.CARD.SIZE size) {

        Ws.TextureLoader.CardAgent.ExecSprite(
            (spr) => {
                ExtImage.SetSpriteAndEnabled(_cardImage, spr);
                effectEnable(IsKira);
                callbackAction();
            },
            cardId, _cardSize);
    }

    /// <summary>
    /// Public so callers can hide the effect. It still shows only while _cardImage is enabled, so
    /// SetDisp(false) keeps it hidden.
    /// </summary>
    public void effectEnable(bool enable) {
        if (_effectObj != null) {
            _effectObj.SetActive(_cardImage.enabled && enable);
        }
    }

    /// <summary>
    /// Delivers the click through ExecuteEvents only when NotifyTarget has an IEventNotify handler.
    /// The null base event data is ignored, because the lambda passes the original eventData and
    /// this view.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {

        GameObject target = NotifyTarget;
        if (target != null && ExecuteEvents.CanHandleEvent<IEventNotify>(target)) {

            ExecuteEvents.Execute<IEventNotify>(target, null, (x, _) => {

                x.OnClickCard(eventData, this);
            });
        }
    }

    public UnityEngine.UI.Image getImageObject() { return _cardImage; }

    public bool IsSetUp() {
        return _isSetUp;
    }
}
