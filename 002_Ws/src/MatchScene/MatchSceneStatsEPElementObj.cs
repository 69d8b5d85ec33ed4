/*
 * Fills one row of the evaluation-point list. It sets the player name from card master data, the
 * point value and an odd or even background by index. It then adds a card icon, a position icon by
 * role4 and, for ranks 1 to 3, a rank icon. Each icon load is awaited before the next starts, so
 * the row is complete when SetUp returns.
 */
using static CSDEF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
    /// <summary>
    /// 評価/優秀カード画面のファイル
    /// </summary>
    public class MatchSceneStatsEPElementObj : MatchSceneObj
    {
        #region フィールド
        [SerializeField]
        private Text _TextName;

        [SerializeField]
        private Text _TextEP;

        [SerializeField]
        private GameObject _ObjBgOdd;

        [SerializeField]
        private GameObject _ObjBgEven;

        [SerializeField]
        private GameObject _ObjCard;

        [SerializeField]
        private Image _ImagePos;

        [SerializeField]
        private Image _ImageRank;

        #endregion

        #region シーン
        #region メソッド
        /// <summary>
        /// Index parity picks the background, so index 1 shows _ObjBgOdd and index 2 shows
        /// _ObjBgEven.
        /// </summary>
        public IEnumerator SetUp(int index, uint cardId, bool isKira, CARD.ROLE4 role4, uint ep, uint rankEp)
        {
            //選手名
            _TextName.text = Ws.MasterData.Card[cardId].CardFullName;
            _TextEP.text = ep.ToString();

            //背景色
            if (index % 2 == 1)
            {
                _ObjBgOdd.SetActive(true);
                _ObjBgEven.SetActive(false);
            }
            else
            {
                _ObjBgOdd.SetActive(false);
                _ObjBgEven.SetActive(true);
            }

            //カード
            CardIcon cardIcon = _ObjCard.AddComponent<CardIcon>();
            yield return StartCoroutine(cardIcon.Replace(cardId, isKira, CARD.SIZE.SMALL));

            //ポジション画像
            Sprite loadTexturePos = null;
            bool isLoadEndPos = false;
            // The loader reports through a callback. The flag lets WaitWhile, checked each frame,
            // suspend the coroutine until the sprite arrives.
            Ws.TextureLoader.CardRole4IconAgent.ExecSprite((Sprite tex) =>
            {
                loadTexturePos = tex;
                isLoadEndPos = true;
            }, role4);

            yield return new WaitWhile(() =>
            {
                return !isLoadEndPos;
            });

            _ImagePos.sprite = loadTexturePos;

            //ランク画像
            Sprite loadTextureRank = null;
            bool isLoadEndRank = false;
            // Only ranks 1 to 3 get a rank icon; any other value, such as 0 or 4, hides the rank
            // image instead.
            if (1 <= rankEp && rankEp <= 3)
            {
                Ws.TextureLoader.MatchEpRankIconAgent.ExecSprite((Sprite tex) =>
                {
                    loadTextureRank = tex;
                    isLoadEndRank = true;
                }, rankEp);

                yield return new WaitWhile(() =>
                {
                    return !isLoadEndRank;
                });

                _ImageRank.sprite = loadTextureRank;
            }
            else
            {
                _ImageRank.transform.gameObject.SetActive(false);
            }
        }
        #endregion
        #endregion
    }
}
