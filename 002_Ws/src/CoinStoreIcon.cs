/*
 * Shows the coin icon for a store by mapping StoreId to a sprite in _coinSpriteList, and refreshes
 * the image whenever the id changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinStoreIcon : MonoBehaviour {

    [SerializeField]
    private Image _iconImage;

    CSDEF.COIN_STORE.STORE_ID _storeId = CSDEF.COIN_STORE.STORE_ID.NONE;

    public CSDEF.COIN_STORE.STORE_ID StoreId {
        get { return _storeId; }
        set {
            if (_storeId != value) {
                _storeId = value;
                setIconSprite();
            }
        }
    }

    [SerializeField]
    List<Sprite> _coinSpriteList = new List<Sprite>();

    void Start() {

        // Inspectorから添付する。
        // NONE を指定して起動時は何も表示しないことはあるよ
        // このオブジェクト以下にまったく表示しない処理を記述しようと思うと結構面倒になるので。
        if (_storeId == CSDEF.COIN_STORE.STORE_ID.NONE) {
            setIconSprite();
        }
    }

    void setIconSprite() {

        Sprite spr = null;

        // Store ids map to list slots one below their value, so an id worth 2 selects
        // _coinSpriteList[1]. Any id outside the list gives a null sprite.
        int index = (int)_storeId - 1;
        if (index >= 0 && index < _coinSpriteList.Count) {
            spr = _coinSpriteList[index];
        }

        ExtImage.SetSpriteAndEnabled(_iconImage, spr);
    }

}
