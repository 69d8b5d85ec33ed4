/*
 * Shows one player model in a uniform viewer. Each uniform change destroys the old model and asks
 * the scene's ModelViewerController to build a new one under the model root, and a ModelTranslate
 * component lets touches move, turn and scale it. A slider sets the model camera's zoom and pauses
 * touch handling until every finger lifts. Camera buttons frame the body, the face or the spikes
 * by placing the camera in front of named parts of the model.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using model3d;

namespace model_viewer
{
    public class UniformModelView : UniformViewBase
    {
        [SerializeField] GameObject mModelRoot;
        [SerializeField] Camera mModelCamera;
        [SerializeField] GameObject mLoadingObj;

        [SerializeField] Text mNightText;

        [SerializeField] Slider mSlider;

        [SerializeField] Text mIsRollText;

        [SerializeField] Text mErrorTitle;
        [SerializeField] Text mErrorText;

        ModelTranslate mModelTranslate;
        UniformParam mParam;

        enum CameraMode
        {
            Normal,
            FaceUp,
            SpikeUp,
        }

        public float OrthSize
        {
            get
            {
                // A slider value of 0.5 gives an orthographic size of 50.
                return mSlider.value * 100f;
            }
        }

        void Start()
        {
            mModelTranslate = gameObject.AddComponent<ModelTranslate>();

            // The model starts turned 180 degrees about Y at scale 300, and OnInitForm returns to
            // this through Reset.
            mModelTranslate.Init( new Vector3( 0.0f, 0.0f, 0.0f ), new Vector3( 0.0f, 180.0f, 0.0f ), new Vector3( 300.0f, 300.0f, 300.0f ) );
            mSlider.onValueChanged.AddListener( ( float value ) =>
            {
                mModelCamera.orthographicSize = OrthSize;
                // Touch handling stays off until Update sees no fingers, so a drag on the slider
                // does not also move the model.
                mModelTranslate.SetActiveFlg( false );
            } );
            mParam = new UniformParam();
            // An ID of -1 makes a first request with any other uniform ID count as a change.
            mParam.uniformId = -1;
        }

        void Update()
        {
            if ( !mModelTranslate.IsActive && Input.touchCount == 0 )
            {
                mModelTranslate.SetActiveFlg( true );
            }
        }

        public override void OnChangeUniform( UniformParam param, System.Action loaded = null )
        {
            mNightText.color = param.isNight ? Color.red : Color.white;
            // isNight only recolors the label. IsChange does not compare it, so a change to night
            // mode alone causes no rebuild.
            mParam.isNight = param.isNight;

            // Unchanged settings skip the rebuild only when a callback is given; with no callback,
            // the model is rebuilt anyway.
            if ( !UniformParam.IsChange( param, mParam ) && loaded != null )
            {
                loaded();
                return;
            }

            mLoadingObj.SetActive( true );

            foreach ( Transform child in mModelRoot.transform )
            {
                Destroy( child.gameObject );
            }

            var viewer = FindObjectOfType<ModelViewerController>();

            mErrorTitle.text = string.Empty;
            mErrorText.text = string.Empty;

            // Card ID 46 is passed for every build.
            viewer.CreateModel( mModelRoot, 46, ( uint )param.uniformId, ( uint )param.socksId, ( uint )param.mainColorId, ( uint )param.subColorId, param.isKeeper, ( GameObject modelObject ) => 
            {
                mLoadingObj.SetActive( false );
                if ( modelObject != null )
                {
                    modelObject.GetComponent<PlayerModel>().LOD = param.isHigh ? 0 : 1;
                    // Zero scale hides the new model until ModelTranslate writes its stored scale
                    // onto it on its next active frame.
                    modelObject.transform.localScale = Vector3.zero;

                    mModelTranslate.Object = modelObject;
                }

                // Only the first finished build resets the transform and camera; later builds keep
                // the user's current view.
                if ( init == -1 )
                {
                    init += 1;
                    OnInitForm();
                }

                if ( loaded != null )
                {
                    loaded();
                }
            } );

            // These settings are stored before the build finishes, so a request made in the
            // meantime is compared against them.
            mParam = param;
        }

        public override void OnViewerEnd()
        {
            foreach ( Transform child in mModelRoot.transform )
            {
                Destroy( child.gameObject );
            }

            // Setting isDestroy makes the next settings, when they carry isDestroy false, count as
            // a change so the model is rebuilt.
            mParam.isDestroy = true;
        }

        // カメラを見え方を顔上げにする
        public void OnClickFaceUp()
        {
            var obj = mModelTranslate.Object;
            if ( obj == null ) { return; }
            ChangeCamera( CameraMode.FaceUp );
        }

        // カメラを見え方をスパイクアップにする
        public void OnClickSpikeUp()
        {
            var obj = mModelTranslate.Object;
            if ( obj == null ) { return; }
            ChangeCamera( CameraMode.SpikeUp );
        }


        int init = -1;
        public void OnInitForm()
        {
            mModelTranslate.Reset();
            ChangeCamera( CameraMode.Normal );
        }

        public void OnClickRotateChange()
        {
            mModelTranslate.IsRoll = !mModelTranslate.IsRoll;
            mIsRollText.color = mModelTranslate.IsRoll ? Color.red : Color.white;
        }

        void ChangeCamera( CameraMode mode )
        {
            if ( mModelTranslate.Object == null )
            {
                return;
            }

            switch ( mode )
            {
                case CameraMode.Normal:
                    // Each mode places the camera 100 units along -Z from a model part and gives
                    // it its own zoom.
                    mModelCamera.orthographicSize = 50.0f;
                    var bellyPos = mModelTranslate.Belly.transform.position;
                    var normalDiff = new Vector3( 0, 0, -100 );
                    mModelCamera.transform.position = bellyPos + normalDiff;
                    break;
                case CameraMode.FaceUp:
                    mModelCamera.orthographicSize = 10.0f;

                    var headPos = mModelTranslate.Head.transform.position;

                    var faceUpDiff = new Vector3( 0, 0, -100 );

                    mModelCamera.transform.position = headPos + faceUpDiff;
                    break;
                case CameraMode.SpikeUp:
                    mModelCamera.orthographicSize = 20.0f;

                    var rootPos = mModelTranslate.Root.transform.position;

                    var spikeUpDiff = new Vector3( 0, 10, -100 );

                    mModelCamera.transform.position = rootPos + spikeUpDiff;
                    break;
            }
            // The viewport is fixed to the right half of the screen, from 38% to 90% of its
            // height.
            mModelCamera.rect = new Rect( 0.5f, 0.38f, 0.5f, 0.52f );

            // When this changes the slider's value, the slider's listener reapplies the same size
            // and pauses touch input until every finger lifts.
            mSlider.value = mModelCamera.orthographicSize * 0.01f;
        }
    }
}
