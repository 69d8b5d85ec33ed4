/*
 * Drives a 3D uniform preview. One frame after start it builds the uniform and colour id lists
 * from master data, feeds them to four InputContent pickers and begins from the first entries.
 * ApplyView copies the pickers' values, the keeper and high toggles and the day/night choice into
 * one UniformParam and hands it to the view. mIsBusy blocks further applies and the back button
 * until the view's callback reports completion, and the back button is greyed while busy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace model_viewer
{
    /// <summary>
    /// ユニフォーム3D管理コントローラ
    /// </summary>
    public class UniformViewerController : ViewControllerBase
    {
        [SerializeField]
        UniformViewBase mUniformView = default(UniformViewBase);

        // マスタ大元リスト
        private System.Collections.Generic.List<int> mUniformMasterList;
        private System.Collections.Generic.List<int> mColorMasterList;

        // ユニフォーム系InputContent
        [SerializeField]
        private InputContent mUniformContent = default(InputContent);   //ユニフォーム
        [SerializeField]
        private InputContent mSocksContent = default(InputContent);     // ソックス
        [SerializeField]
        private InputContent mMainColorContent = default(InputContent); //メインカラー
        [SerializeField]
        private InputContent mSubColorContent = default(InputContent);  //サブカラー

        // 現在設定しているユニフォーム情報
        private UniformParam mParam;

        private bool mIsBusy = false;
        private int mSkyIndex = 0;

        private bool mIsInitialized;

        [SerializeField]
        model3d.SceneLightingComponent[] mSkyComponents = new model3d.SceneLightingComponent[2];

        [SerializeField]
        private Image mBackButtonImage = default(Image);

        /// <summary>
        /// 有効化時
        /// </summary>
        private void OnEnable()
        {
            if (!mIsInitialized) { return; }

            ApplyView();
        }

        /// <summary>
        /// 起動時
        /// </summary>
        private IEnumerator Start()
        {
            // The rest runs one frame later, so an OnEnable before then does nothing, because
            // mIsInitialized is still false.
            yield return null;

            // マスターリストを作成
            mUniformMasterList = Ws.MasterData.Uniform.Select((uni) => { return uni.Id; }).ToList();
            mColorMasterList = Ws.MasterData.UniformColor.Select((unic) => { return unic.Id; }).ToList();

            mParam = new UniformParam();
            mParam.uniformId = mUniformMasterList[0];
            mParam.socksId = mUniformMasterList[0];
            mParam.mainColorId = mColorMasterList[0];
            mParam.subColorId = mColorMasterList[0];
            mParam.isKeeper = false;
            mParam.isCaptain = false;
            mParam.isHigh = false;


            //テキスト初期値設定
            mUniformContent.Init(mUniformMasterList, null);
            mSocksContent.Init(mUniformMasterList, null);
            mMainColorContent.Init(mColorMasterList, null);
            mSubColorContent.Init(mColorMasterList, null);


            mUniformView.gameObject.SetActive(true);
            ApplyView();

            // The sky already active in the scene becomes the starting choice; if none is active,
            // index 0 is kept.
            for (int i = 0; i < mSkyComponents.Length; ++i)
            {
                if (mSkyComponents[i].gameObject.activeSelf)
                {
                    mSkyIndex = i;
                    break;
                }
            }
            ApplySky();

            mIsInitialized = true;
        }

        private void Update()
        {
            this.mBackButtonImage.color = mIsBusy ? Color.grey : Color.white;
        }

        /// <summary>
        /// ホーム/アウェイ/GK切り替え
        /// </summary>
        /// <param name="text"></param>
        public void OnClickHomeAwayGK(Text text)
        {
            // If a load is still running, ApplyView returns at once and the toggled value waits
            // for the next successful apply.
            mParam.isKeeper = !mParam.isKeeper;
            text.color = mParam.isKeeper ? Color.red : Color.white;

            ApplyView();
        }

        /// <summary>
        /// ハイ/ロー切り替え
        /// </summary>
        /// <param name="text"></param>
        public void OnClickHighLow(Text text)
        {
            mParam.isHigh = !mParam.isHigh;

            text.color = mParam.isHigh ? Color.red : Color.white;

            ApplyView();
        }

        /// <summary>
        /// Ignored while a load is running, so the viewer is not ended in the middle of a change.
        /// </summary>
        public void OnClickBack()
        {
            if (mIsBusy) { return; }

            mUniformView.OnViewerEnd();
            OnBack();
        }

        /// <summary>
        /// 背景を反映する
        /// </summary>
        private void ApplySky()
        {
            for (int i = 0; i < mSkyComponents.Length; ++i)
            {
                mSkyComponents[i].gameObject.SetActive(false);
            }
            // Every sky is hidden first so that exactly one stays active, then its lighting config
            // is applied.
            mSkyComponents[mSkyIndex].gameObject.SetActive(true);
            mSkyComponents[mSkyIndex].Config.Apply();
        }

        /// <summary>
        /// 空の状態を切り替えボタンを押したとき
        /// </summary>
        public void OnClickSkyChange()
        {
            ++mSkyIndex;
            // Only indices 0 and 1 are ever reached; ApplyView treats an odd index as night.
            mSkyIndex = mSkyIndex % 2;

            ApplySky();
            ApplyView();
        }

        /// <summary>
        /// ユニフォーム表示に反映するボタンを押したとき
        /// </summary>
        public void OnClickApply()
        {
            ApplyView();
        }

        /// <summary>
        /// ユニフォームの表示を反映する
        /// </summary>
        public void ApplyView()
        {
            if (mIsBusy) { return; }
            mIsBusy = true;

            mParam.uniformId = mUniformContent.Value;
            mParam.socksId = mSocksContent.Value;
            mParam.mainColorId = mMainColorContent.Value;
            mParam.subColorId = mSubColorContent.Value;
            mParam.isNight = mSkyIndex % 2 == 1;

            // This callback is the only place mIsBusy is cleared; if the view never calls it,
            // every later apply and back press is ignored.
            mUniformView.OnChangeUniform(mParam, () =>
            {
                mIsBusy = false;
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
