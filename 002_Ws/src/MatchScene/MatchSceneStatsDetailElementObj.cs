/*
 * Fills one row of the standout-card list. The row index picks the odd or even background, a card
 * icon is attached and awaited, and then seven stat values are written, with any value above zero
 * highlighted. MatchSceneStatsDetailObj calls SetUp once on each fresh copy of its template row.
 */
using static CSDEF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
    /// <summary>
    /// 評価/優秀カード画面の優秀カードの要素のスクリプト
    /// </summary>
    public class MatchSceneStatsDetailElementObj : MatchSceneObj
    {
        #region フィールド
        [SerializeField]
        private GameObject _ObjBgOdd;

        [SerializeField]
        private GameObject _ObjBgEven;

        [SerializeField]
        private GameObject _ObjCard;

        [SerializeField]
        private Text _TextSkill;

        [SerializeField]
        private Text _TextScore;

        [SerializeField]
        private Text _TextShoot;

        [SerializeField]
        private Text _TextAssist;

        [SerializeField]
        private Text _TextCut;

        [SerializeField]
        private Text _TextTackle;

        [SerializeField]
        private Text _TextSave;
        #endregion

        #region メソッド
        /// <summary>
        /// Odd indexes (1, 3, 5) show the odd background and even ones (0, 2, 4) the even one; the
        /// caller counts from 1, so its first row is odd. The swap is skipped if either background
        /// is unassigned.
        /// </summary>
        public IEnumerator SetUp(int index, uint cardId, bool isKira, ushort skill, ushort score, ushort shoot, ushort assist, ushort passcut, ushort tackle, ushort save)
        {
            //背景色
            if (_ObjBgOdd != null && _ObjBgEven != null)
            {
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
            }

            //カード
            CardIcon cardIcon = _ObjCard.AddComponent<CardIcon>();
            yield return StartCoroutine(cardIcon.Replace(cardId, isKira, CARD.SIZE.SMALL));

            //評価
            _TextSkill.text = skill > 0 ? "<color=#ffcc00>" + skill.ToString() + "</color>" : skill.ToString();
            _TextScore.text = score > 0 ? "<color=#ffcc00>" + score.ToString() + "</color>" : score.ToString();

            //優秀カード
            _TextShoot.text = shoot > 0 ? "<color=#ffcc00>" + shoot.ToString() + "</color>" : shoot.ToString();
            _TextAssist.text = assist > 0 ? "<color=#ffcc00>" + assist.ToString() + "</color>" : assist.ToString();
            _TextCut.text = passcut > 0 ? "<color=#ffcc00>" + passcut.ToString() + "</color>" : passcut.ToString();
            _TextTackle.text = tackle > 0 ? "<color=#ffcc00>" + tackle.ToString() + "</color>" : tackle.ToString();
            _TextSave.text = save > 0 ? "<color=#ffcc00>" + save.ToString() + "</color>" : save.ToString();
        }
        #endregion
    }
}
