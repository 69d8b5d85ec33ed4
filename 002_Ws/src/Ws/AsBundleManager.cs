/*
 * Singleton front end for the AssetBundleManager library. StartUp removes any existing
 * AssetBundleManager object and runs a setup coroutine. The coroutine installs log and error hooks
 * and, when CDN mode is on, downloads a bundle holding version info. It then initializes the
 * manifest with that info and sets the language variants. mInitializeState moves None → Exec →
 * Done and is exposed through IsExec and IsDone. Download errors are routed by that state: during
 * setup they show a retry/quit dialog, later a retry/back-to-title dialog, and the chosen
 * ErrorAction is passed back through resultProc. The nested DownloadTask component downloads a
 * list of bundles one after another, tracking size progress, pause and cancel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using Ws.WorkData;

namespace Ws {
  public class AsBundleManager : SingletonMonoBehaviour< AsBundleManager > {
    /// <summary>
    /// Bundle name passed to the manifest error handler when the CDN version bundle fails to
    /// download.
    /// </summary>
    private const string _cdnBundleVer = "bundleversion";

    private string AssetBundleBaseURL = "https://assets.example/main/cdn/AssetBundles/";

    /// <summary>
    /// None before setup, Exec while setupAssetBundleManager runs, Done once the manifest is loaded
    /// and the variants are set.
    /// </summary>
    private State mInitializeState;

    /// <summary>
    /// Set when the user picks the second dialog button. While it is false, error coroutines wait
    /// for any open dialog to close before showing theirs; once it is true they show theirs at
    /// once. setupAssetBundleManager clears it.
    /// </summary>
    private bool mErrorLock;

    /// <summary>
    /// CDNから取得したアセットバンドル情報
    /// </summary>
    private AssetBundles.BundleVer _bundleVer;

    /// <summary>
    /// アセットバンドルのビルドカウンタ
    /// </summary>
    private uint _bundleBuildNo;

    private enum State {
      None = 0,
      Exec = 1,
      Done = 2,
    }
    
    #region プロパティ
    public bool IsDone
    {
      get { return mInitializeState == State.Done; }
    }

    public bool IsExec {
      get { return mInitializeState == State.Exec; }
    }
    
    public bool NeedDownload
    {
      get { return AssetBundleManager.NeedDownload; }
    }
    #endregion
    
    #region Public Methods
    /// <summary>
    /// アセットバンドルのダウンロード先URLを変更する
    /// </summary>
    /// <param name="url"></param>
    public void SetAssetBundleURL( string url )
    {
      Log.Info( Log.Category.AssetBundleManager, string.Format("AssetBundleURL更新: [{0}]", url ) );
      // Takes effect only at the next setupAssetBundleManager, which passes it to
      // SetSourceAssetBundleURL.
      AssetBundleBaseURL = url;
    }

    /// <summary>
    /// CNDリンク用アセットバンドルのビルドカウンタをセットする
    /// </summary>
    /// <param name="bundleBuildNo"></param>
    public void SetBundleBuildNo( uint bundleBuildNo ){
      // The number becomes the suffix of the CDN version bundle URL (bundleversion_v{n}), so it
      // must be set before StartUp when the CDN is used.
      _bundleBuildNo = bundleBuildNo;
    }

    #endregion

    private void Awake() {
      if( SetupUniqueComponent() == false) {
        return;
      }

      mInitializeState = State.None;
    }

    #region AssetBundle
    /// <summary>
    /// ダウンロードエラー
    /// </summary>
    private void assetBundleManagerOnDownloadError( string bundleName, Action< DownloadWWW.ErrorAction > resultProc ) {
      // Any failure while setup is in the Exec state is treated as a manifest error, even for
      // non-manifest bundles.
      if( mInitializeState == State.Exec ) {
        Log.Warning( Log.Category.AssetBundleManager, "Manifestダウンロードエラー: " + bundleName );
        StartCoroutine( onManifestErrorProc( bundleName, resultProc ) );
      } else {
        Log.Warning( Log.Category.AssetBundleManager, "AssetBundleダウンロードエラー: " + bundleName );
        StartCoroutine( onDownloadErrorProc( bundleName, resultProc ) );
      }
    }
    
    /// <summary>
    /// マニフェストダウンロードエラー処理
    /// </summary>
    /// <param name="resultProc">処理継続/中断を判定する処理.エラーが解消して処理を再開する場合 true. 処理を継続できない場合 false</param>
    private IEnumerator onManifestErrorProc( string bundleName, Action< DownloadWWW.ErrorAction > resultProc ) {
      // Waits while another dialog is showing, unless mErrorLock is already set.
      yield return new WaitWhile( () => {
        return SingletonMonoBehaviour< DialogManager >.Instance.IsActive() == true && mErrorLock == false;
      } );
      
      {
        string title = TextResources.GetBundleText( "_PRE_ERROR_DIALOG__TITLE_00001" );
        string msg = TextResources.GetBundleText( "_PRE_ERROR_DIALOG__MSG_STARTUP" );
        string[] buttons = new string[]{ TextResources.GetBundleText( "PRE_TXT_SYS__RETRY" ), TextResources.GetBundleText( "PRE_TXT_SYS__QUIT" ) };
        
        SingletonMonoBehaviour< DialogManager >.Instance.ShowDialog( msg, buttons, title,
            delegate( int id ) {
          DownloadWWW.ErrorAction actionResult = DownloadWWW.ErrorAction.RETRY;
          // Button 1 sets mErrorLock so that pending error coroutines skip their wait, reports
          // ABORT and quits the application; any other button reports RETRY.
          if( id == 1 ) {
            mErrorLock = true;
            Log.Warning( Log.Category.AssetBundleManager, "Manifestダウンロードエラーダイアログのリアクション: [アプリ終了]" );
            
            actionResult = DownloadWWW.ErrorAction.ABORT;
            UnityEngine.Application.Quit();
          } else {
            Log.Warning( Log.Category.AssetBundleManager, "Manifestダウンロードエラーダイアログのリアクション: [リトライ]" );
          }
          resultProc( actionResult );
        } );
      }
    }

    /// <summary>
    /// AssetBundleダウンロードエラー処理
    /// </summary>
    /// <param name="resultProc">処理継続/中断を判定する処理.エラーが解消して処理を再開する場合 true. 処理を継続できない場合 false</param>
    private IEnumerator onDownloadErrorProc( string bundleName, Action< DownloadWWW.ErrorAction > resultProc ) {
      yield return new WaitWhile( () => {
        return SingletonMonoBehaviour< DialogManager >.Instance.IsActive() == true && mErrorLock == false;
      } );

      string title = TextResources.GetText( "_ERROR_DIALOG__TITLE_NETWORK" );
      string msg = TextResources.GetText( "_ERROR_DIALOG__MSG_BUNDLE_DOWNLOAD" );
      string[] buttons = new string[]{ TextResources.GetText( "TXT_SYS__RETRY" ), TextResources.GetText( "TXT_SYS__TO_TITLE" ) };
      
      SingletonMonoBehaviour< DialogManager >.Instance.ShowDialog( msg, buttons, title,
        delegate( int id ) {
          DownloadWWW.ErrorAction actionResult = DownloadWWW.ErrorAction.RETRY;
          // Button 1 reports ABORT and requests a Reset to the "Initial" scene; any other button
          // reports RETRY.
          if( id == 1 ) {
            mErrorLock = true;
            Log.Warning( Log.Category.AssetBundleManager, "AssetBundleダウンロードエラーダイアログのリアクション: [タイトルへ]" );
            
            actionResult = DownloadWWW.ErrorAction.ABORT;
            SingletonMonoBehaviour< SceneManager >.Instance.RequestScene( SceneManager.Action.Reset, "Initial" );
          } else {
            Log.Warning( Log.Category.AssetBundleManager, "AssetBundleダウンロードエラーダイアログのリアクション: [リトライ]" );
          }
          resultProc( actionResult );
        }
      );
    }
    #endregion

    /// <summary>
    /// AssetBundleManager基礎部分のセットアップ
    /// </summary>
    private IEnumerator setupAssetBundleManager() {
      mInitializeState = State.Exec;
      mErrorLock = false;

      // AssetBundleManager始動
      AssetBundleManager.logProc = assetBundleManagerLog;
      // From here on, every download error raised by AssetBundleManager comes back through
      // assetBundleManagerOnDownloadError.
      AssetBundleManager.errorProc = assetBundleManagerOnDownloadError;
      AssetBundleManager.SetSourceAssetBundleURL( AssetBundleBaseURL );
      
      // Manifestの再読み込みのため、CDN対応版バンドルの読み込み後セット
      _bundleVer = null;

      // CDN mode is on when either the dev config or the work-data system flag enables it.
      bool useCdn = ConfigManager.Dev().AssetBundleCdnEnabled || Work.Systems.UseCdn;
      if (useCdn) {
        Debug.Log("アセットバンドルのCDN対応版を使用します。");
        string url = Net.ServerUrl.AssetCdn + Utility.GetPlatformName () + "/bundleversion_v" + this._bundleBuildNo;
        Debug.Log(url);
        while(true) {
          // Version 1 is always passed, so after the first download the same URL is served from
          // Unity's cache.
          using(WWW www = WWW.LoadFromCacheOrDownload(url, 1)) {
            yield return www;
            
            // Assetbundle取得
            var bundle = www.assetBundle;
            // ダウンロード周りのエラー処理
            if (www.error != null || bundle == null ) {
              // NONE means the dialog has not been answered yet.
              var errorAction = DownloadWWW.ErrorAction.NONE;
              // onManifestErrorProc runs inline here; its dialog callback sets errorAction, and
              // the next wait holds until the user answers.
              yield return onManifestErrorProc( _cdnBundleVer, ( errAct ) => {
                errorAction = errAct;
              } );
              yield return new WaitWhile( () => {
                return errorAction == DownloadWWW.ErrorAction.NONE;
              } );
              
              switch ( errorAction ) {
              case DownloadWWW.ErrorAction.RETRY:
                break;
              default:
                // For ABORT or any other non-RETRY action the coroutine waits forever while the
                // application quits, so mInitializeState never reaches Done.
                yield return new WaitWhile( () => {
                  return true;
                } );
                break;
              }
              // RETRY loops back and downloads the same URL again.
              continue;
            }
            
            // The first asset in the bundle is taken as the BundleVer; Unload(false) releases the
            // bundle but keeps the loaded object.
            _bundleVer = bundle.LoadAsset<AssetBundles.BundleVer> (bundle.GetAllAssetNames () [0]);
            bundle.Unload (false);
            break;
          }
        }
      }

      // Manifest読み込み
      AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize( _bundleVer );
      if (request != null) {
        yield return request;
      }

      // Variants are set only after the manifest has loaded.
      AssetBundleManager.ActiveVariants = getVariants();

      mInitializeState = State.Done;
    }
    
    /// <summary>
    /// AssetBundleManagerのログ
    /// </summary>
    /// <param name="type">ログ種別パラメータ: error warning info(扱いがおかしくても大丈夫)</param>
    private static void assetBundleManagerLog( string type, string text )  {
      // A null or empty type falls through to Info; "error" and "warning" are matched
      // case-insensitively through ToLower.
      type = string.IsNullOrEmpty( type ) ? string.Empty : type.ToLower();
      if( type.CompareTo( "error" ) == 0 ) {
        Log.Error( Log.Category.AssetBundleManager, text );
      } else if( type.CompareTo( "warning" ) == 0 ) {
        Log.Warning( Log.Category.AssetBundleManager, text );
      } else {
        Log.Info( Log.Category.AssetBundleManager, text );
      }
    }

    /// <summary>
    /// 始動
    /// </summary>
    public void StartUp() {
      // Calls during Exec are ignored; from None or Done the setup starts again.
      if( mInitializeState == State.Exec ) {
        return;
      }

      {//先に削除しておかないと AssetBundleManagerが二重初期化エラーを起こすので
        AssetBundleManager assetBundleManager = FindObjectOfType<AssetBundleManager>();
        if( assetBundleManager ) {
          Destroy( assetBundleManager.gameObject );
        }
      }

      mInitializeState = State.None;

      // sourceURLはPreloadingにて設定済みなのでそのまま使う
      StartCoroutine( setupAssetBundleManager() );
    }

    /// <summary>
    /// 適用するVariantsを取得する
    /// </summary>
    private static readonly string[] EmptyVarinats = new string[0];
    private static string[] getVariants() {
      string[] returnValue = EmptyVarinats;

      //端末設定の言語の取得
      var userLanguage = LocalSaveData.LoadLanguage();
      // The default enum value yields no variants; any other language becomes a single variant,
      // its enum member name in lower case.
      if ( userLanguage != default( CSDEF.OPTION.LANGUAGE ) ) {
        returnValue = new string[]{ userLanguage.ToString().ToLower() };
      }

      return returnValue;
    }

    /// <summary>
    /// 非同期処理: アセットロード
    /// </summary>
    public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundleName, string assetName, Type assetType) {
      AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync( bundleName, assetName, assetType );
      
      // A null operation is logged as a warning and still returned, so callers must handle null.
      if (operation != null) {
        Log.Info( Log.Category.AssetBundleManager, "LoadAssetAsync Success; Bundle: [" + bundleName + "], Asset: [" + assetName + "] Type: [" + assetType + "]" );
      } else {
        Log.Warning( Log.Category.AssetBundleManager, "LoadAssetAsync Failed; Bundle: [" + bundleName + "], Asset: [" + assetName + "] Type: [" + assetType + "]" );
      }
      
      return operation;
    }

    /// <summary> 
    /// アセットのアンロード
    /// </summary> 
    public static void UnloadAssetBundle(string bundleName) {
      AssetBundleManager.UnloadAssetBundle( bundleName );
    }

    /// <summary>
    /// バンドルデータ
    /// </summary>
    public class DownloadBundleElm {
      public string path { get; set; }
      public ulong  size { get; set; }
    }

    /// <summary>
    /// ダウンロードタスク
    /// </summary>
    public class DownloadTask : MonoBehaviour {
      /// <summary>
      /// Set by Run so that a second Run call is ignored.
      /// </summary>
      private bool _start = false;
      private bool _pause = false;
      private bool _cancel = false;
      private ulong _loadedSize = 0;
      private ulong _totalSize = 0;
      private System.Action<DownloadTask> _onDownload;
      private System.Action<DownloadTask> _onComplete;

      private List< DownloadBundleElm > _list = new List<DownloadBundleElm>();

      /// <summary>
      /// Shared registry of tasks made by Create; Dispose destroys only tasks found here.
      /// </summary>
      private static HashSet< DownloadTask > _taskDic = new HashSet<DownloadTask>();

      /// <summary>
      /// ダウンロードサイズを取得
      /// </summary>
      public ulong TotalSize 
      {
        get { return _totalSize; }
      }

      /// <summary>
      /// ロード済みのサイズを取得
      /// </summary>
      public ulong LoadedSize 
      {
        get { return _loadedSize; }
      }

      /// <summary>
      /// ロード済みの割合を取得
      /// </summary>
      public float LoadedRate 
      {
        // Example: 30 of 120 loaded gives 0.25; a zero total returns 0 instead of dividing.
        get { return _totalSize == 0 ? 0.0f : Mathf.Clamp01( (float)_loadedSize / (float)_totalSize ); }
      }

      /// <summary>
      /// ポーズ設定（true:一時停止）
      /// </summary>
      public bool Pause 
      {
        get { return _pause; }
        set { _pause = value; }
      }

      /// <summary>
      /// 実行中かを判定する
      /// </summary>
      public bool IsBusy
      {
        get;
        private set;
      }

      /// <summary>
      /// キャンセル中かを判定する
      /// </summary>
      public bool IsCanceled 
      {
        get { return _cancel; }
      }

      /// <summary>
      /// 開始
      /// </summary>
      public void Run() {
        if ( _start == false ) {
          _start = true;
          IsBusy = true;
          StartCoroutine( downloadProc() );
        }
      }

      /// <summary>
      /// キャンセル
      /// </summary>
      public void Cancel() {
        // Cancel is checked only between bundles, so the bundle being loaded finishes first.
        _cancel = true;
      }

      /// <summary>
      /// 破棄
      /// </summary>
      public void Dispose() {
        if ( _taskDic.Contains( this ) ) {
          _taskDic.Remove ( this );
          GameObject.Destroy ( this.gameObject );
        }
      }

      /// <summary>
      /// コルーチン
      /// </summary>
      /// <returns>The proc.</returns>
      private IEnumerator downloadProc() {

        // Run sets _start before starting this coroutine, so this wait normally passes at once.
        yield return new WaitWhile(() => _start != true && _cancel == false );

        if ( _cancel == false ) {
          // Pause is likewise honoured only between bundles, and a cancel also ends the pause.
          foreach( var elm in _list ) {
            if ( _pause == true && _cancel == false ) {
              yield return new WaitWhile(() => _pause == true && _cancel == false );
            }

            if( _cancel == true ) { 
              break;
            }
            
            // Each bundle is loaded by requesting an asset named "_" and then unloaded immediately
            // through UnloadAssetBundle.
            yield return AsBundleManager.LoadAssetAsync ( elm.path, "_", typeof(GameObject) );
            AsBundleManager.UnloadAssetBundle ( elm.path );
            
            // Progress adds the size from the list, not bytes actually received, and is added even
            // when LoadAssetAsync returned null.
            _loadedSize += elm.size;

            if ( _onDownload != null ) {
              _onDownload( this );
            }

            yield return null;
          }
        }

        // IsBusy clears and onComplete fires after a cancel as well as after a full run;
        // IsCanceled tells the two apart.
        IsBusy = false;

        if ( _onComplete != null ) {
          _onComplete( this );
        }
      }

      /// <summary>
      /// 初期化
      /// </summary>
      /// <param name="list">List.</param>
      private void setup( List< DownloadBundleElm > list, System.Action<DownloadTask> onDownload, System.Action< DownloadTask > onComplete ) {
        // アセットリストを取得
        _list = new List<DownloadBundleElm>( list );
        _onDownload = onDownload;
        _onComplete = onComplete;

        // TotalSize is the sum of the element sizes in the list copied above, so later edits to
        // the caller's list have no effect on the task.
        _totalSize = 0;
        foreach( var elm in _list ) {
          _totalSize += elm.size;
        }
      }

      /// <summary>
      /// 生成
      /// </summary>
      /// <param name="list">List.</param>
      public static DownloadTask Create( List< DownloadBundleElm > list, System.Action< DownloadTask >  onDownload, System.Action< DownloadTask > onComplete ) {
        // The task's GameObject is parented under the ResidentManager singleton's transform.
        var context = SingletonMonoBehaviour<ResidentManager>.Instance.transform;
        GameObject obj = new GameObject( "DownloadTaskObj", typeof( DownloadTask ) );
        obj.transform.SetParent ( context );

        DownloadTask task = obj.GetComponent<DownloadTask> ();
        task.setup( list, onDownload, onComplete );

        // Dispose later removes the task from this set and destroys its GameObject.
        _taskDic.Add ( task );
        return task;
      }

      /// <summary>
      /// マスターに登録されているBundle情報を取得
      /// </summary>
      /// <returns>DownloadBundleElmのList</returns>
      public static List< DownloadBundleElm > GetMasterBundleList() {
        List< DownloadBundleElm > list = new List< DownloadBundleElm >();
        MasterDataAccessor< MasterLoadBundles >  masters = MasterData.LoadBundles;
        // One element per LoadBundles master row, with Name as the bundle path and Size as its
        // progress weight.
        foreach( var m in masters ) {
          list.Add ( new DownloadBundleElm{ path = m.Name, size = m.Size } );
        }
        return list;
      }
    }
  }
}
