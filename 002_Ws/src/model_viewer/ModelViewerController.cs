/*
 * Runs the model viewer scene. On start it hides the menu header and footer, loads the player
 * model prefab from an asset bundle, points the card and uniform viewers' back actions at the
 * selection screen, and hides the shared directional light and a debug text; OnClickBack restores
 * both and requests the Initial scene. The three selection handlers show exactly one of the
 * selection panel and the two viewers. CreateModel and CreateDefaultModel configure a reused model
 * agent, build a clone of the prefab under a given root, wait for it to finish, place it and hand
 * it to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using AssetBundles;

namespace model_viewer
{
    [RequireComponent( typeof( TransitionLeader ) )]
    public class ModelViewerController : MonoBehaviour, Ws.ISceneInfo.BackKey
    {

        readonly string USERINFO_MAIN_BUNDLE = "ws/menu/userinfo/ws_menu_userinfo";
        readonly string USERINFO_3DMODEL_ASSET = "UserInfoPlayer3DModel";
        readonly string DEBUG_DISP_NAME = "CvDebugDisp";
        readonly string DEBUG_DISP_TEXT_NAME = "InfoText";
        readonly string COMMON_LIGHT_NAME = "Directional Light";


        [SerializeField] GameObject mModelPrefab;

        PlayerModelAgent mModelAgent;

        bool mModelPrefabLoaded = false;

        readonly int MODEL_SCALE = 250;

        [SerializeField] GameObject mSelectViewer;

        [SerializeField] ViewControllerBase mCardViewer;
        [SerializeField] ViewControllerBase mUniformViewer;

        [SerializeField] Text mErrorTitle;
        [SerializeField] Text mErrorText;

        bool Ws.ISceneInfo.BackKey.Enable()
        {
            return false;
        }

        // Use this for initialization
        IEnumerator Start()
        {
            yield return null;

            SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetHeaderActive( false );

            SingletonMonoBehaviour<Ws.MenuManager>.Instance.SetFooterActive( false );

            var operation = Ws.AsBundleManager.LoadAssetAsync( USERINFO_MAIN_BUNDLE, USERINFO_3DMODEL_ASSET, typeof( GameObject ) );
            // The loaded flag is set only when the load operation exists. Without it,
            // CreateModelInternal keeps waiting for the flag.
            if (operation != null)
            {
                yield return StartCoroutine( operation );
                mModelPrefab = operation.GetAsset<GameObject>();
                mModelPrefabLoaded = true;

                // The bundle is unloaded once the prefab has been taken from it.
                Ws.AsBundleManager.UnloadAssetBundle( USERINFO_MAIN_BUNDLE );
            }

            mCardViewer.SetBackAction( OnClickViewerSelect );
            mUniformViewer.SetBackAction( OnClickViewerSelect );

            var mCommonLight = GameObject.Find( COMMON_LIGHT_NAME );
            if ( mCommonLight != null )
            {
                mCommonLight.SetActive( false );
            }

            var cvDebugDispObj = GameObject.Find( DEBUG_DISP_NAME );
            if ( cvDebugDispObj != null )
            {
                var cvInfoText = cvDebugDispObj.transform.FindChild( DEBUG_DISP_TEXT_NAME );
                if ( cvInfoText != null )
                {
                    cvInfoText.GetComponent<Text>().enabled = false;
                }
            }
        }

        public void OnClickViewerSelect()
        {
            // Each switch clears the error texts that a failed model build fills in.
            mErrorTitle.text = string.Empty;
            mErrorText.text = string.Empty;

            mSelectViewer.gameObject.SetActive( true );
            mCardViewer.gameObject.SetActive( false );
            mUniformViewer.gameObject.SetActive( false );
        }

        public void OnClickCardViewer()
        {
            mErrorTitle.text = string.Empty;
            mErrorText.text = string.Empty;

            mSelectViewer.gameObject.SetActive( false );
            mCardViewer.gameObject.SetActive( true );
            mUniformViewer.gameObject.SetActive( false );
        }

        public void OnClickUniformViewer()
        {
            mErrorTitle.text = string.Empty;
            mErrorText.text = string.Empty;

            mSelectViewer.gameObject.SetActive( false );
            mCardViewer.gameObject.SetActive( false );
            mUniformViewer.gameObject.SetActive( true );
        }

        public void OnClickBack()
        {
            var mCommonLight = GameObject.Find( COMMON_LIGHT_NAME );
            if ( mCommonLight != null )
            {
                mCommonLight.SetActive( true );
            }

            var cvDebugDispObj = GameObject.Find( DEBUG_DISP_NAME );
            if ( cvDebugDispObj != null )
            {
                var cvInfoText = cvDebugDispObj.transform.FindChild( DEBUG_DISP_TEXT_NAME );
                if ( cvInfoText != null )
                {
                    cvInfoText.GetComponent<Text>().enabled = true;
                }
            }
            SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene( Ws.SceneManager.Action.Reset, "Initial", null, false );
        }

        public void CreateModel( GameObject root, uint cardId, uint uniformId, uint socksId, uint mainColorId, uint subColorId, bool isKeeper, System.Action<GameObject> callback )
        {
            StartCoroutine( CreateModelInternal( root, cardId, uniformId, socksId, mainColorId, subColorId, isKeeper, callback ) );
        }

        IEnumerator CreateModelInternal( GameObject root, uint cardId, uint uniformId, uint socksId, uint mainColorId, uint subColorId, bool isKeeper, System.Action<GameObject> callback )
        {
            // Model builds requested before the prefab has loaded wait here, one frame at a time.
            while ( !mModelPrefabLoaded )
            {
                yield return null;
            }

            if ( mModelAgent == null )
            {
                mModelAgent = new PlayerModelAgent();
            }

            // One agent is created on first use and is disposed before each new model is set.
            mModelAgent.Dispose();

            yield return StartCoroutine( mModelAgent.SetModel( cardId, uniformId, socksId, mainColorId, subColorId, isKeeper, false, 0 ) );

            {
                // Every bundle the model needs is checked in turn, and each missing one is added
                // to the failure list.
                var bundleList = mModelAgent.GetAssetBundleList( cardId, uniformId, socksId, mainColorId, subColorId, false, false );

                var failedList = new List<string>();
                foreach(var bundle in bundleList)
                {
                    yield return ContainsAssetBundle( bundle, (bool contains) => 
                    {
                        if ( !contains )
                        {
                            failedList.Add( bundle );
                        }
                    });
                }
                // If any bundle is missing, the card ID and the missing names are appended to the
                // error text, the callback receives null, and no model is built.
                if ( failedList.Count > 0 )
                {
                    mErrorTitle.text = "モデル読み込みエラー";
                    mErrorText.text += string.Format( ("【カードID】\n") );
                    mErrorText.text += string.Format( ("{0}\n"), cardId.ToString() );
                    mErrorText.text += ("【アセットバンドルリスト】\n");
                    foreach(var failed in failedList )
                    {
                        mErrorText.text += string.Format( ("{0}\n"), failed );
                    }

                    if ( callback != null ) { callback( null ); }
                    yield break;
                }
            }

            // The config goes onto the prefab's own component before the clone is made from it.
            var work = mModelPrefab.GetComponent<model3d.PlayerModelComponent>();
            work.Config = mModelAgent.GetModel();

            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // root, rather than its world placement.
            var modelObject = GameObject.Instantiate( mModelPrefab, root.transform, false );
            yield return StartCoroutine( Transform3dModel( modelObject ) );

            if ( callback != null ) { callback( modelObject ); }
        }

        IEnumerator ContainsAssetBundle( string bundleName, System.Action<bool> endCallback )
        {
            // Because a frame is always yielded first, the callback never runs during the call
            // itself.
            yield return null;

            string baseUrl = AssetBundleManager.BaseDownloadingURL;
            string bundleUrl = baseUrl + bundleName;

            Hash128 bundleHash = AssetBundleManager.GetHash( bundleName );

            bool loaded = false;
            // A bundle that is already loaded counts as present, without the cache being checked.
            if ( AssetBundleManager.ContainsLoadedAssetBundle( bundleName ) )
            {
                loaded = true;
            }
            else
            {
                // Waits at most one frame for the cache before loading.
                if ( !Caching.ready )
                {
                    yield return null;
                }

                // Loads by URL and hash from the cache, downloading if needed; a null bundle
                // counts as missing.
                using ( var www = WWW.LoadFromCacheOrDownload( bundleUrl, bundleHash ) )  //キャッシュ上のアセットバンドルファイルを参照する
                {
                    yield return www;
                    AssetBundle myLoadedAssetBundle = www.assetBundle;

                    if ( myLoadedAssetBundle == null )
                    {
                        loaded = false;
                    }
                    else
                    {
                        loaded = true;

                        // Unload(false) releases the bundle but keeps any objects already loaded
                        // from it, since only the bundle's presence was needed.
                        myLoadedAssetBundle.Unload( false );
                    }
                }
            }

            endCallback( loaded );

            yield break;
        }

        public void CreateDefaultModel( GameObject root, int uniformId, int socksId, int mainColorId, int subColorId, bool isKeeper, System.Action<GameObject> callback )
        {
            StartCoroutine( CreateDefaultModelInternal( root, uniformId, socksId, mainColorId, subColorId, isKeeper, callback ) );
        }

        IEnumerator CreateDefaultModelInternal( GameObject root, int uniformId, int socksId, int mainColorId, int subColorId, bool isKeeper, System.Action<GameObject> callback )
        {
            // Unlike CreateModelInternal, this waits only one frame rather than for the prefab to
            // load, and it checks no bundles.
            yield return null;

            var work = mModelPrefab.GetComponent<model3d.PlayerModelComponent>();

            if ( mModelAgent == null )
            {
                mModelAgent = new PlayerModelAgent();
            }

            mModelAgent.Dispose();

            yield return StartCoroutine( mModelAgent.SetModel( uniformId, socksId, mainColorId, subColorId, isKeeper ) );

            work.Config = mModelAgent.GetModel();

            var modelObject = GameObject.Instantiate( mModelPrefab, root.transform, false );
            yield return StartCoroutine( Transform3dModel( modelObject ) );

            if ( callback != null ) { callback( modelObject ); }
        }

        IEnumerator Transform3dModel( GameObject modelObject )
        {
            // After a short delay, this waits until the model component reports that it is
            // finished.
            yield return new WaitForSeconds( 0.1f );
            var work = modelObject.GetComponent<model3d.PlayerModelComponent>();
            yield return new WaitWhile( () => { return !work.IsFinished; } );

            var rect3dModel = modelObject.GetComponent<RectTransform>();
            // In the end, Z is -50, scale is 250 on every axis, and the model is turned half a
            // turn about Y from its current rotation.
            rect3dModel.localPosition = new Vector3( rect3dModel.localPosition.x, rect3dModel.localPosition.y, 50 );
            rect3dModel.localScale = new Vector3( MODEL_SCALE, MODEL_SCALE, MODEL_SCALE );
            rect3dModel.Rotate( new Vector3( 0.0f, 180.0f, 0.0f ) );
            rect3dModel.localPosition = new Vector3( rect3dModel.localPosition.x, rect3dModel.localPosition.y, -50 );
        }

        void OnDestroy()
        {
            mModelAgent = null;
        }
    }
}
