/*
 * Builds the evaluation-point page for the left display team in the same way as the standout-card
 * page. It creates one row per player who took part, shows the total of their points, and resizes
 * the background and bottom image for missing rows. The rows are built in parallel coroutines
 * collected in _Tasks, and all of them finish before the template is hidden and the layout is
 * measured.
 */
using static CSDEF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MatchScene
{
    /// <summary>
    /// 評価/優秀カード画面のファイル
    /// </summary>
    public class MatchSceneStatsEPObj : MatchSceneObj
    {
        /// <summary>
        /// The background and bottom image are laid out for fourteen rows.
        /// </summary>
        private const int PLAYER_NUM_MAX = 14;
        #region フィールド
        [SerializeField]
        private GameObject _ObjContent;

        [SerializeField]
        private GameObject _ObjElement;

        [SerializeField]
        private GameObject _ObjBg;

        [SerializeField]
        private GameObject _ObjBottom;

        [SerializeField]
        private Text _TextEPTotal;

        /// <summary>
        /// Row counter starting at 1, so the first row gets the odd background; nothing here resets
        /// it.
        /// </summary>
        private int _Index = 1;
        #endregion

        #region シーン
        #region メソッド
        public override IEnumerator Init()
        {
            //初期化
            yield return base.Init();

            _Tasks.Clear();
            // Sums ep only for players who get a row. The total is written before the rows finish,
            // since it depends only on the data.
            uint ep = 0;
            foreach (var data in MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].playerStats)
            {
                if ((data.playInHalf != MATCH.HALF.NONE) && (data.playInHalf != MATCH.HALF.END))
                {
                    _Tasks.Add(StartCoroutine(CreateElement(data.cardId, data.isKira, data.role4, data.ep, data.rankEp)));
                    ep += data.ep;
                }
            }

            _TextEPTotal.text = ep.ToString();

            //全エレメント作成完了まで待機
            yield return WaitEndTask();

            //見本のオブジェクトの無効化
            _ObjElement.SetActive(false);
            
            //要素(child)の数を数え、PlayerNumNaxに満たない場合、Bgの縦と下BMPを調整する。
            int elementNum = _ObjContent.transform.childCount;             
            // Each missing row gives back its height plus the spacing. For example, 12 rows with a
            // height of 50 and spacing of 2 give diff 2, so the background shrinks by 104 and the
            // bottom image rises by 104.
            if (elementNum != PLAYER_NUM_MAX)
            {
                //プレイヤーの数から余った数を割り出す
                var diff = PLAYER_NUM_MAX - elementNum;
                //エレメントの高さを割り出す
                var element_height = _ObjElement.GetComponent<RectTransform>().sizeDelta.y;
                //要素同士の間の長さを割り出す
                var element_space = _ObjContent.GetComponent<VerticalLayoutGroup>().spacing;
                
                //Bgの縦のサイズの調整
                _ObjBg.GetComponent<RectTransform>().sizeDelta = new Vector2(_ObjBg.GetComponent<RectTransform>().sizeDelta.x, _ObjBg.GetComponent<RectTransform>().sizeDelta.y - ((element_height + element_space) * diff));
                //シルエットの下BMPの座標の調整
                _ObjBottom.GetComponent<RectTransform>().localPosition = new Vector3(_ObjBottom.GetComponent<RectTransform>().localPosition.x, _ObjBottom.GetComponent<RectTransform>().localPosition.y + ((element_height + element_space) * diff), _ObjBottom.GetComponent<RectTransform>().localPosition.z);
            }
        }

        /// <summary>
        /// 評価カードの要素を作成する
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="isKira"></param>
        /// <param name="role4"></param>
        /// <param name="ep"></param>
        /// <param name="rankEp"></param>
        /// <returns></returns>
        public IEnumerator CreateElement(uint cardId, bool isKira, CARD.ROLE4 role4, uint ep, uint rankEp)
        {
            // The copy is activated explicitly, because the template is hidden after the first
            // build finishes.
            var elementObj = Instantiate(_ObjElement, _ObjContent.transform, false);
            elementObj.SetActive(true);

            var element = elementObj.GetComponent<MatchSceneStatsEPElementObj>();

            //背景と敢闘賞カードの値を渡す。
            // Incremented as SetUp is started, so rows started together each get their own index.
            yield return StartCoroutine(element.SetUp(_Index++, cardId, isKira, role4, ep, rankEp));
        }
        #endregion
        #endregion
    }
}
