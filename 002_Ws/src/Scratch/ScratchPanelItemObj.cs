/*
 * Panel that reveals one reward item. SetUp stores the card id and reward, resets the mask, and
 * keeps the icon invisible until IconAgent delivers its sprite. The count text is shown only for
 * amounts above one. The special effect plays when DataManager marks the reward as a highlight for
 * this card.
 */
using static CSDEF;
using Ws.TextureLoader;
using UnityEngine;
using UnityEngine.UI;
using UI;
using System.Collections;

namespace Scratch
{
    public class ScratchPanelItemObj : ScratchPanelBaseObj
    {

        //アイテム
        [SerializeField] private Image _ImageItem = null;

        //個数テキスト
        [SerializeField] private Text _TextNum = null;

        //スクラッチカード
        private uint _Id;

        //報酬
        private Reward _Reward;

        public IEnumerator SetUp(uint id, Reward reward)
        {
            _Id = id;
            _Reward = reward;

            SetUp();
            
            //非表示
            _ImageItem.color = Color.clear;

            //アイテム
            yield return SetItemIcon(reward.Cat1, reward.Cat2, reward.Cat3, reward.Value);

            //テキスト
            _TextNum.text = string.Empty;
            // A value of 1 shows no number. For example, 5 shows "5".
            if (reward.Value > 1)
            {
                _TextNum.text = reward.Value.ToString();
            }
            
        }

        private IEnumerator SetItemIcon(REWARD.CATE cat1, uint cat2, uint cate3, uint value)
        {
            _ImageItem.sprite = null;
            Sprite loadTexture = null;
            bool isLoadEnd = false;
            IconAgent.ExecSprite((Sprite tex) => { loadTexture = tex;isLoadEnd = true; }, cat1, cat2, cate3);

            yield return new WaitWhile(() => isLoadEnd == false);

            // If no sprite arrives, the image stays clear.
            if (loadTexture != null)
            {
                _ImageItem.sprite = loadTexture;
                _ImageItem.color = Color.white;
            }
        }

        protected override bool IsSpecialEffect()
        {
            // Returns false for card id 0 or a missing reward before asking DataManager.
            if(_Id <= 0 || _Reward == null)
            {
                return false;
            }

            return DataManager.GetInstance().IsHighLightReward(_Id, _Reward);
        }
    }
}
