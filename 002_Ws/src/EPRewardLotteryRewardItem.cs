/*
 * One row in the reward list. It copies the reward's fields, sets its name, count and rare panel,
 * then shows either a card view or an icon. The row stays transparent and non-interactive until
 * the card or icon callback has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData.Common;

public class EPRewardLotteryRewardItem : MonoBehaviour {
    [SerializeField] private Image _panel;
    [SerializeField] private Image _icon;
    [SerializeField] private CardView _cardView;
    [SerializeField] private Text _name;
    [SerializeField] private Text _num;
    [SerializeField] private TouchEx _touch;
    [SerializeField] private CanvasGroup _canvasGroup;

    [SerializeField]
    private List<Sprite> _panelList = new List<Sprite>();

    public CSDEF.REWARD.CATE RewardCate1 { get; private set; }
    public uint RewardCate2 { get; private set; }
    public uint RewardCate3 { get; private set; }
    public uint RewardNum { get; private set; }
    public bool IsRare { get; private set; }
    public CardWork Card { get; private set; }

    void setActive(bool isActive)
    {
        this._canvasGroup.interactable = isActive;
        this._canvasGroup.alpha = isActive ? 1.0f : 0.0f;
    }
    

    public void Setup(GameObject baseObj, EPRewardLottery.RewardElm elm)
    {
        // データ保存
        this.RewardCate1 = elm.cate;
        this.RewardCate2 = elm.sub1;
        this.RewardCate3 = elm.sub2;
        this.RewardNum = elm.num;
        this.IsRare = elm.rare;
        this.Card = elm.card;

        // 表示
        this._touch.enabled = (this.Card != null);
        this._touch.Longtouch.Enable = true;

        // 報酬名称
        this._name.text = Ws.ItemUtil.GetRewardName(this.RewardCate1, this.RewardCate2, this.RewardCate3, 0, this.RewardNum);

        bool isMoney = (this.RewardCate1 == CSDEF.REWARD.CATE.MONEY);
        // Money rewards hide the "xN" count text.
        this._num.gameObject.SetActive(!isMoney);
        this._num.text = string.Format("x{0}", this.RewardNum);

        // レアリティ
        int rarity = this.IsRare ? 1 : 0;
        if (rarity < this._panelList.Count)
        {
            this._panel.sprite = this._panelList[rarity];
        }

        // Hidden until the image load callback below makes the row visible.
        setActive(false);

        if (this.Card != null) {
            this._icon.gameObject.SetActive(false);

            this._cardView.SetCard(this.Card.CardId, this.Card.IsKira, ()=> {
                setActive(true);
            });
        } else {
            this._cardView.SetDisp(false);

            Ws.TextureLoader.IconAgent.ExecSprite((Sprite spr)=>{
                setActive(true);
                ExtImage.SetSpriteAndEnabled(this._icon, spr);
            }
            , this.RewardCate1, this.RewardCate2, this.RewardCate3);
        }
    }
}
