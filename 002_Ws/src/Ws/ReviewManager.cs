/*
 * Shows the Android review dialog when review conditions allow. Show checks the busy flag, a
 * system switch and the local data manager, then records the current count and blocks input. It
 * then runs a coroutine that builds the dialog from an asset bundle on first use, opens it and
 * waits for it to close. A scene request restores input, clears the busy flag and destroys the
 * dialog, so the next Show builds it again.
 */
using System.Collections;
using UnityEngine;
using Ws;
using Ws.WorkData;

namespace Ws
{
    public class ReviewManager : SingletonMonoBehaviour<ReviewManager>
    {
        private Review.SRDialogAndroid _Dialog;
        /// <summary>
        /// True from Show until the dialog closes or a scene is requested; it blocks overlapping
        /// dialogs and tells OnSceneRequested whether input must be re-enabled.
        /// </summary>
        private bool _IsBusy;

        private void Awake()
        {
            if ( !SetupUniqueComponent() )
                return;
        }

        private void Start()
        {
            SingletonMonoBehaviour<SceneManager>.Instance.OnSceneRequested += OnSceneRequested;
        }

        public void Reset()
        {
            this._IsBusy = false;
        }

        public void AddCnt( uint cnt )
        {
            var _Instance = Review.SRLocalDataManager.GetInstance();
            _Instance.AddCntNow( cnt );
        }

        public void Show()
        {
            if ( this._IsBusy ) return;
            if ( Work.Systems.IsFalsedReviewFeatures ) return;
            if ( !Review.SRLocalDataManager.GetInstance().IsDisp() ) return;
            
            var _CntReview = Review.SRLocalDataManager.GetInstance().GetCntNow();
            // The count is recorded before loading, so it is stored even when no dialog can be
            // built.
            Review.SRLocalDataManager.GetInstance().UpdateCntReview( _CntReview );

            this._IsBusy = true;
            WSCCommon.SetInteractable( false, true, true );
            StartCoroutine( this.ShowDialog() );
        }

        private IEnumerator ShowDialog()
        {
            yield return OpenDialog();

            yield return null;

            WSCCommon.SetInteractable( true, true, true );
            this._IsBusy = false;
        }

        public bool IsBusy()
        {
            return this._IsBusy;
        }

        #region Dialog

        private IEnumerator CreateDialog()
        {
            SingletonMonoBehaviour<SpinnerManager>.Instance.StartSpinner( 0, 0, false );

            var asyncObj = AsBundleManager.LoadAssetAsync( Review.Define.BUNDLE_PATH_BASE, Review.Define.ASSET_DIALOG_ANDROID, typeof(GameObject) );
            yield return asyncObj;

            GameObject prefab = asyncObj.GetAsset<GameObject>();

            // With no prefab or no SRDialogAndroid on it, _Dialog stays null and OpenDialog skips
            // opening, yet the bundle is still unloaded and the spinner stopped.
            if ( prefab )
            {
                GameObject go = Instantiate<GameObject>( prefab, SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.Overlap ).transform, false );

                this._Dialog = go.GetComponent<Review.SRDialogAndroid>();

                if ( this._Dialog != null )
                {
                    yield return this._Dialog.Init();
                    this._Dialog.GetComponent<CanvasGroup>().alpha = 1.0f;
                }
            }

            AsBundleManager.UnloadAssetBundle( Review.Define.BUNDLE_PATH_BASE );

            SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();
        }


        private IEnumerator OpenDialog()
        {
            if ( !this._Dialog )
            {
                yield return CreateDialog();
            }

            if ( this._Dialog )
            {
                yield return this._Dialog.Open();

                // Holds the coroutine until the dialog reports it is no longer open.
                yield return new WaitWhile( () =>
                {
                    var d = true;
                    return this._Dialog.isOpen == d;
                } );
            }
        }


        /// <summary>
        /// A scene change ends any pending review; input is re-enabled only if a dialog was in
        /// progress, and the spinner is stopped in case loading was still under way.
        /// </summary>
        private void OnSceneRequested( SceneManager.Action act, string mainScenePath, string subScenePath )
        {
            if ( this._IsBusy )
            {
                WSCCommon.SetInteractable( true, true, true );
            }

            this._IsBusy = false;

            ResetDialog();

            if ( SpinnerManager.Instance.IsBusy )
            {
                SpinnerManager.Instance.StopSpinner();
            }
        }


        /// <summary>
        /// Closes and deletes the dialog, so the next OpenDialog creates a fresh one.
        /// </summary>
        private void ResetDialog()
        {
            if ( this._Dialog )
            {
                this._Dialog.CloseImmidiate();
                this._Dialog.Delete();
                this._Dialog = null;
            }
        }

        #endregion
    }
}
