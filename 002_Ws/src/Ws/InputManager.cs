/*
 * Collects Android back-key presses for the current frame and provides a reference-counted input
 * lock. Update offers each press first to the active popup and then to the active scene. Only a
 * press that neither one handles plays a sound and is exposed through IsBackKeyClicked. Lock and
 * Unlock share a counter that keeps the FG canvas GraphicRaycaster found in Awake switched on
 * while any lock is held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ws
{
    /// <summary>
    /// 入力操作を互換化するクラス
    /// </summary>
    public class InputManager : SingletonMonoBehaviour<InputManager>
    {
        int mLockRefCount = 0;
        GraphicRaycaster mInputPanelRaycaster;
        bool mIsBackKeyClicked = false;

        /// <summary>
        /// Back ボタンの入力状態
        /// Update()の間のみ取得してください
        /// </summary>
        public bool IsBackKeyClicked
        {
            get { return mIsBackKeyClicked; }
            private set { mIsBackKeyClicked = value; }
        }

        /// <summary>
        /// 開始時にコールされます
        /// </summary>
        void Awake()
        {
            // When SetupUniqueComponent returns false, none of the setup below runs.
            if (!SetupUniqueComponent()) { return; }

            IsBackKeyClicked = false;
            mLockRefCount = 0;
            // GraphicRaycasterの設定
            GameObject canvas = CanvasManager.Instance.GetCanvas(CanvasManager.CANVAS_ID.FG);
            if (canvas)
            {
                mInputPanelRaycaster = canvas.GetComponent<GraphicRaycaster>();
                if (mInputPanelRaycaster) { mInputPanelRaycaster.enabled = false; }
            }
        }

        /// <summary>
        /// フレーム更新時にコールされます。
        /// </summary>
        void Update()
        {
            // Back ボタンがクリックされたフラグ
            bool isClicked = false;
            // Cleared at the start of every Update, so the flag only means something to code that
            // runs later in the same frame.
            IsBackKeyClicked = false;
            // Only an Escape key-up on Android counts, so on other platforms the flag is never set
            // here.
            if( (Application.platform == RuntimePlatform.Android) && Input.GetKeyUp(KeyCode.Escape) )
            {
                isClicked = true;
            }

            if( isClicked )
            {
                if( PopupManager.Instance.SendActivePopupBackKeyMessage() )    // 戻る 制御ポップアップ
                {
                    isClicked = false;
                }
                else if( SceneManager.Instance.SendActiveSceneBackKeyMessage() )    // 戻る 各画面の制御ポップアップ
                {
                    isClicked = false;
                }
                else
                {
                    // Neither handler consumed the press, so the NG sound plays and the press is
                    // exposed to other scripts.
                    USnd.AudioManager.Play(SoundManager.SE_NG);
                }
            }

            if( isClicked )
            {
                IsBackKeyClicked = isClicked;
            }
        }

        /// <summary>
        /// Back ボタンのエミュレート用です（現在は処理なし）
        /// </summary>
        public void SetBackKeyClicked()
        {
        }

        /// <summary>
        /// Back ボタン入力をクリアします
        /// </summary>
        public void ClearBackKeyClicked()
        {
            IsBackKeyClicked = false;
        }

        /// <summary>
        /// 入力を禁止します
        /// </summary>
        public void Lock()
        {
            // Nested locks need matching unlocks: two Lock calls followed by one Unlock leave the
            // count at 1 and the raycaster on. This relies on the raycaster that Awake found.
            ++mLockRefCount;
            if(mLockRefCount > 0)
            {
                mInputPanelRaycaster.enabled = true;
            }
        }

        /// <summary>
        /// 入力禁止を解除します
        /// </summary>
        public void Unlock()
        {
            --mLockRefCount;
            if(mLockRefCount <= 0)
            {
                mInputPanelRaycaster.enabled = false;
                // An extra Unlock leaves the count negative, so a following Lock only brings it
                // back to 0 and does not turn the raycaster on.
                if(mLockRefCount<0)
                {
                    Debug.LogWarning("Lock/Unlock not pair");
                }
            }
        }

        /// <summary>
        /// 入力禁止を解除します
        /// 強制的にクリアします
        /// </summary>
        public void Reset()
        {
            // A negative count is left unchanged, and the raycaster is not touched.
            if( mLockRefCount>0 )
            {
                mLockRefCount = 0;
                mInputPanelRaycaster.enabled = false;
            }
        }
    }
}
