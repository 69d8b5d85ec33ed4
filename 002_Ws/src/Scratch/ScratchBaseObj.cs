/*
 * Runs a scratch-card reveal for each result stored in DataManager. Init prepares the first
 * result, and Play then loops over every result. For each one, SetUp lays out the sheet, the
 * reward panels and the times panel, and a slide tween brings the sheet in. The player then
 * reveals the panels one by one or with Open All, a tap shows the reward dialog, and the next
 * result follows. Open All is accepted only while _IsEnableOpenAll is set, which Play turns on
 * between the end of the slide and the opening of every panel. After the last result, Play
 * requests the callback scene from DataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scratch
{
	/// <summary>
	/// スクラッチ遊び画面 ベースオブジェクト
	/// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class ScratchBaseObj : MonoBehaviour
    {
        #region Public Methods
        /// <summary>
		/// 初期化処理
		/// </summary>
        public IEnumerator Init()
        {
            // Nothing is prepared when there are no results.
            if (!DataManager.GetInstance().IsExsitResults())
            {
                yield break;
            }

            yield return SetUp(0);
        }
        #endregion

        #region Private Methods
        /// <summary>
		/// 画面のセットアップ
		/// </summary>
		/// <param name="index">プレイ順番</param>
        private IEnumerator SetUp(int index)
        {
            if (!DataManager.GetInstance().IsExsitResultsIndex(index))
            {
                yield break;
            }

            ScratchResult result = DataManager.GetInstance().GetResult(index);
            int type = Ws.MasterData.ScratchCard[result.Id].Type;
            // Picks the config whose Type matches the card's master type. A matching config must
            // exist, because its Sheet is read on the next line.
            ScratchConfig config = (
                from c in _Configs
                where c.Type == type
                select c
            ).FirstOrDefault();

            _ImageSheet.sprite = config.Sheet;
            // The sheet stays invisible until Play runs the slide tween.
            _CanvasGroupSheet.alpha = 0.0f;

            var coroutines = new List<Coroutine>();

            for (int i = 0;i < _PanelItems.Count;i++)
            {
                // Panels beyond the reward count are hidden: with 3 rewards and 5 panels, panels 3
                // and 4 are deactivated.
                if (result.Rewards.Count - 1 < i)
                {
                    _PanelItems[i].SetActive(false);
                    continue;
                }

                coroutines.Add(StartCoroutine(_PanelItems[i].SetUp(result.Id, result.Rewards[i])));
            }

            coroutines.Add(StartCoroutine(_PanelTimes.SetUp(result.Times)));

            // All the panel setups run at once, and each must finish before SetUp returns.
            foreach (Coroutine coroutine in coroutines)
            {
                yield return coroutine;
            }
        }
        /// <summary>
		/// 遊び開始
		/// </summary>
        public IEnumerator Play()
        {
            _TweenTapScreen.transform.gameObject.SetActive(false);

            for (int i = 0;i < DataManager.GetInstance().GetResults().Count;i++)
            {
                _IsEnableOpenAll = false;
                yield return SetUp(i);
                _TweenSlide.Run(false);
                _CanvasGroupSheet.alpha = 1.0f;
                // Waits until the slide tween has stopped moving before Open All is allowed.
                yield return new WaitWhile(() =>
				{
					bool flg = true;
					return this._TweenSlide.bMoving == flg;
				});
                _IsEnableOpenAll = true;
                yield return WaitOpenAll();
                _IsEnableOpenAll = false;
                _TweenTapScreen.transform.gameObject.SetActive(true);
                _TweenTapScreen.Run(true);
                // Continues on the first frame in which mouse button 0 is released.
                yield return new WaitWhile(() =>
				{
					return !Input.GetMouseButtonUp(0);
				});
                USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
                _TweenTapScreen.Stop();
                _TweenTapScreen.transform.gameObject.SetActive(false);
                Ws.DialogManager.Instance.ShowDialog(DataManager.GetInstance().GetRewardMessage(i), Ws.DialogManager.TemplateType.OkOnly, Ws.TextResources.GetText("TXT_MB__00030"));
                USnd.AudioManager.Play(Ws.SoundManager.SE_ITEM_GET, 0.5f);
                // The next result starts only after the reward dialog has closed.
                yield return new WaitWhile(() =>
				{
					bool f = true;
					return Ws.DialogManager.Instance.IsActive() == f;
				});
            }

            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Follow, DataManager.GetInstance().GetCallbackScene());
        }
        /// <summary>
		/// すべての開封終了を待つ
		/// </summary>
        private IEnumerator WaitOpenAll()
        {
            // Waits for the times panel first, then for each active panel in turn.
            yield return new WaitWhile(() =>
			{
				return !_PanelTimes.IsOpen();
			});

            foreach (ScratchPanelItemObj panel in _PanelItems)
            {
                if (!panel.IsActive())
                {
                    continue;
                }

                yield return new WaitWhile(() =>
				{
					return !panel.IsOpen();
				});
            }
        }
        /// <summary>
		/// まとめてオープン
		/// </summary>
        private void OpenAll()
        {
            // Only panels that report themselves active are opened, the same panels that
            // WaitOpenAll waits for.
            foreach (ScratchPanelItemObj panel in _PanelItems)
            {
                if (!panel.IsActive())
                {
                    continue;
                }

                panel.Open();
            }

            _PanelTimes.Open();
        }
        #endregion

        #region アサイン

        /// <summary> アサイン: スクラッチタイム制御パネル </summary>
        [SerializeField]
        private ScratchPanelTimesObj _PanelTimes = null;
        /// <summary> アサイン: シート画像 </summary>
        [SerializeField]
        private Image _ImageSheet = null;
        /// <summary> アサイン: タップしてスクラッチ画面を取得するTween </summary>
        [SerializeField]
        private TweenManager _TweenTapScreen = null;
        /// <summary> アサイン: スライドしてスクラッチ画面を取得するTween </summary>
        [SerializeField]
        private TweenManager _TweenSlide = null;
        /// <summary> アサイン: シートのCanvasGroup </summary>
        [SerializeField]
        private CanvasGroup _CanvasGroupSheet = null;

        #endregion

        #region 内部変数

        /// <summary> まとめて開封を有効するか </summary>
        private bool _IsEnableOpenAll = false;
        /// <summary> 設定情報 </summary>
        [SerializeField]
        private List<ScratchConfig> _Configs = new List<ScratchConfig>();
        /// <summary> パネルリスト </summary>
        [SerializeField]
        private List<ScratchPanelItemObj> _PanelItems = new List<ScratchPanelItemObj>();

        #endregion

        #region コールバック

        /// <summary>
		/// 「すべて開ける」ボタンクリック
		/// </summary>
        public void OnClickOpenAll()
        {
            if (this._IsEnableOpenAll)
            {
                this.OpenAll();
            }
            else
            {
                // Outside the reveal phase the button only plays the NG sound.
                USnd.AudioManager.Play(Ws.SoundManager.SE_NG);
            }
        }
        #endregion
    }
}
