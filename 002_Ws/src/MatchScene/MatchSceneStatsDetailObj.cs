/*
 * Builds the standout-card page for the left display team. Init starts one CreateElement coroutine
 * per player who took part. Each coroutine copies the template row into the content and runs its
 * SetUp. Init waits for all of them, hides the template, then shrinks the background and lifts the
 * bottom image by the space of the rows missing from a fourteen-row layout. _Index gives each row
 * its position, which sets its alternating background.
 */
using AssetBundles;
using static CSDEF;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Ws;

namespace MatchScene
{
    /// <summary>
    /// 優秀カードシーンのファイル
    /// </summary>
    public class MatchSceneStatsDetailObj : MatchSceneObj
    {
        /// <summary>
        /// The background and bottom image are laid out for this many rows; any other count resizes
        /// them in Init.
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

        /// <summary>
        /// Starts at 1, so the first row gets the odd background. Nothing here resets it, so a
        /// second Init keeps counting from where the first stopped.
        /// </summary>
        private int _Index = 1;
        #endregion

        #region メソッド

        public override IEnumerator Init()
        {
            //初期化
            yield return base.Init();

            _Tasks.Clear();
            // Only players whose playInHalf is neither NONE nor END get a row.
            foreach (var data in MatchDataManager.resultInfo.teamResultInfo[MatchDataManager.dispLeft].playerStats)
            {
                if (data.playInHalf != MATCH.HALF.NONE && data.playInHalf != MATCH.HALF.END)
                {
                    // The tackle column shows tackle plus chasing, cast back to ushort.
                    _Tasks.Add(StartCoroutine(CreateElement(data.cardId, data.isKira, data.skill, data.score, data.shoot, data.assist, data.passcut, (ushort)(data.tackle + data.chasing), data.save)));
                }
            }
            
            //全エレメント作成完了まで待機
            yield return WaitEndTask();

            //見本のオブジェクトの無効化
            _ObjElement.SetActive(false);

            //要素(child)の数を数え、PlayerNumNaxに満たない場合、Bgの縦と下BMPを調整する。
            int elementNum = _ObjContent.transform.childCount;
            // Each missing row removes its height plus the layout spacing. For example, 10 rows
            // with a height of 60 and spacing of 4 give diff 4, so the background shrinks by 256
            // and the bottom image rises by 256. With more than 14 children, diff is negative and
            // both move the other way.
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
        /// 優秀カードの要素を作成する
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="isKira"></param>
        /// <param name="skill"></param>
        /// <param name="score"></param>
        /// <param name="shoot"></param>
        /// <param name="assist"></param>
        /// <param name="passcut"></param>
        /// <param name="tackle"></param>
        /// <param name="save"></param>
        /// <returns></returns>
        public IEnumerator CreateElement(uint cardId, bool isKira, ushort skill, ushort score, ushort shoot, ushort assist, ushort passcut, ushort tackle, ushort save)
        {
            // The copy keeps its local layout under the content. SetActive(true) keeps it shown
            // even after the template has been hidden, as on a later Init.
            var elementObj = Instantiate(_ObjElement, _ObjContent.transform, false);
            elementObj.SetActive(true);

            var element = elementObj.GetComponent<MatchSceneStatsDetailElementObj>();

            // The index is taken and incremented before SetUp starts, so coroutines running at the
            // same time each get their own index.
            int index = _Index++;

            //背景と敢闘賞カードの値を渡す。
            yield return StartCoroutine(element.SetUp(index, cardId, isKira, skill, score, shoot, assist, passcut, tackle, save));
        }
        #endregion

    }
}
