/*
 * Runs the bulk download screen as one coroutine started by Setup. It writes a movie stored in an
 * asset bundle to a temporary file and plays it. Unless movie-only mode is set, it then downloads
 * the master bundle list while a gauge shows progress. It waits for the skip button, which sets
 * _skipRequest, the flag the coroutine polls. After the skip it disposes the task and the movie,
 * then either goes back a scene on a debug request or sets a tutorial flag and resets to the next
 * scene.
 */
using System.Collections;
using System.IO;
using Ws;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

public class BulkDownloadBaseObj : MonoBehaviour
{
    [SerializeField]
    GameObject _gaugeRoot;

    [SerializeField]
    GameObject _downloadingRoot;

    [SerializeField]
    GameObject _downloadedRoot;

    [SerializeField]
    GameObject _skipButtonRoot;

    [SerializeField]
    Slider _gaugeBar;

    [SerializeField]
    Text _perText;

    [SerializeField]
    DisplayUGUI _dispAVPro;

    private const float BEFORE_WAIT = 1.5f;
    private const float AFTER_WAIT = 2;

    private readonly string BUNDLE_PATH = "ws/misc/bulkdownload/ws_misc_bindt";
    private readonly string ASSET_BASE = "bindt";
    private readonly string LOCAL_NAME = "_miscbindt";

    private bool _isBusy;
    private bool _moviePlay;
    private bool _skipRequest;
    /// <summary>
    /// Created in downloadProc and released by disposeDownloadTask, which OnDestroy also calls, so
    /// leaving the scene mid-download still disposes it.
    /// </summary>
    private AsBundleManager.DownloadTask _task;

    void Awake()
    {
        // The player is enabled later by startMovie, but the display is only turned on at the
        // first ready frame.
        _dispAVPro.enabled = false;
        _dispAVPro._mediaPlayer.enabled = false;

        _gaugeRoot.SetActive(false);
        _downloadingRoot.SetActive(false);
        _downloadedRoot.SetActive(false);
        _skipButtonRoot.SetActive(false);
    }

    void disposeDownloadTask()
    {
        if (_task != null)
        {
            _task.Dispose();
            // Nulling the field makes a second call, such as OnDestroy after downloadProc, do
            // nothing.
            _task = null;
        }
    }

    void OnDestroy()
    {
        disposeDownloadTask();
    }

    public void Setup()
    {
        _isBusy = true;
        _skipRequest = false;

        _gaugeRoot.SetActive(false);
        _downloadingRoot.SetActive(false);
        _downloadedRoot.SetActive(false);
        _skipButtonRoot.SetActive(false);

        updateGauge(0);

        StartCoroutine(downloadProc());
    }

    string getDataPath()
    {
        // The file name is fixed, so each run overwrites the previous movie file in the temporary
        // cache folder.
        string path = Application.temporaryCachePath + "/" + LOCAL_NAME;
        return path;
    }

    IEnumerator startMovie()
    {
        SpinnerManager.Instance.StartSpinner();

        var async = AsBundleManager.LoadAssetAsync(BUNDLE_PATH, ASSET_BASE, typeof(TextAsset));
        yield return async;

        TextAsset ta = async.GetAsset<TextAsset>();
        
        bool isSuccess = false;

        var path = getDataPath();
        Debug.Log("MoviePath:" + path);

        if (ta != null)
        {
            try
            {
                var movieData = ta.bytes;
                // An empty or missing asset leaves isSuccess false: no file is written and no
                // movie plays, but the download flow still continues.
                if (movieData.Length > 0)
                {
                    using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(movieData, 0, movieData.Length);
                        fs.Flush();
                    }
                    isSuccess = true;
                }
            }
            catch(System.Exception e)
            {
                Debug.LogError(e);
            }
        }

        // The bundle is unloaded whether or not the copy succeeded; the player then reads only the
        // written file.
        AsBundleManager.UnloadAssetBundle(BUNDLE_PATH);

        SpinnerManager.Instance.StopSpinner();
        
        SoundManager.StopBgm();
        // Waits one frame after StopBgm, then until the BGM reports stopped, before fading in and
        // opening the movie.
        yield return null;
        yield return new WaitWhile(SoundManager.IsBgmPlaying);

        // ムービー開始
       
        FadeManager.FadeIn(0.5f);

        if (isSuccess)
        {
            _moviePlay = true;

            var mp = _dispAVPro._mediaPlayer;
            mp.Events.AddListener(delegate (MediaPlayer player, MediaPlayerEvent.EventType et, ErrorCode code)
            {
                Debug.LogFormat("Movie Event Type=[{0}]", et.ToString());
                // 最初のフレームが描画された
                if (et == MediaPlayerEvent.EventType.FirstFrameReady)
                {
                    // マテリアルが差し替えられたタイミングで初めて描画を有効化する.
                    _dispAVPro.enabled = true;
                }
            });

            // The final true asks the player to start playback as soon as the file is opened.
            mp.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, path, true);

            mp.enabled = true;

        }


    }

    void stopMovie()
    {
        // _moviePlay is set only when the file was written and opened, so after a failed copy this
        // does nothing.
        if (_moviePlay)
        {
            _dispAVPro._mediaPlayer.Stop();
            _dispAVPro._mediaPlayer.enabled = false;
            _dispAVPro.enabled = false;
            _moviePlay = false;
        }
    }

    void disposeMovie()
    {
        stopMovie();

        // When the dev config flag is set, the temporary movie file is kept; delete errors are
        // swallowed.
        if (!ConfigManager.Dev().IsBulkMovieNoDispose)
        {
            // 消す
            try
            {
                File.Delete(getDataPath());
            }
            catch (System.Exception) { }
        }
    }

    IEnumerator downloadProc()
    {
        // マスターバンドルのダウンロードリストを作る
        var bundleList = AsBundleManager.DownloadTask.GetMasterBundleList();

        // ムービーの再生開始

        yield return startMovie();

        if (!BulkDownload.MovieOnlyMode)
        {
            _gaugeRoot.SetActive(true);
            _downloadingRoot.SetActive(true);

            // Progress callbacks pass LoadedRate to the gauge, and the completion callback forces
            // 1 so the text ends at 100%.
            _task = AsBundleManager.DownloadTask.Create(bundleList, (t) =>
            {
                updateGauge(t.LoadedRate);
            }, (t) =>
            {
                updateGauge(1);
            });

            // Waits BEFORE_WAIT (1.5 s) before Run, then AFTER_WAIT (2 s) after the task stops
            // being busy before showing the finished view.
            yield return new WaitForSeconds(BEFORE_WAIT);

            _task.Run();

            yield return new WaitWhile(() => { return _task.IsBusy; });

            yield return new WaitForSeconds(AFTER_WAIT);

            // スキップ押す前にでダウンロード表示は消す
            _skipRequest = false;
            _downloadingRoot.SetActive(false);
            _downloadedRoot.SetActive(true);
            _skipButtonRoot.SetActive(true);

        }
        else
        {
            yield return new WaitForSeconds(BEFORE_WAIT);

            _skipRequest = false;
            _skipButtonRoot.SetActive(true);
        }

        // Blocks until OnSkipButtonClicked sets _skipRequest.
        yield return new WaitWhile(() => { return !_skipRequest; });

        disposeDownloadTask();
        disposeMovie();

        _isBusy = false;

        // DebugBackScene reads false outside debug builds, so release builds take the next-scene
        // path.
        if (BulkDownload.DebugBackScene)
        {
            // シーンの戻し要求を出す
            BulkDownload.DebugBackScene = false;
            SceneManager.Instance.RequestScene(SceneManager.Action.Back);
        }
        else
        {
            // 次のシーン
            yield return StartCoroutine(TutorialDataManager.setTutorialFlags(TutorialDataManager.TUTORIAL_FLAGS.FLAG3));
            // Defaults to LoginBonusAgent; CheckInviteCode may replace it through the callback
            // before the reset request.
            string sceneNext = "LoginBonusAgent";
            yield return FBDataManager.CheckInviteCode(sceneNext, (scene) =>
            {
                sceneNext = scene;
            });
            SceneManager.Instance.RequestScene(SceneManager.Action.Reset, sceneNext);
        }
    }

    void updateGauge(float rate)
    {
        if (_gaugeRoot.activeSelf)
        {
            // ゲージ更新
            rate = Mathf.Clamp01(rate);
            _gaugeBar.value = rate;
        }

        if (_downloadingRoot.activeSelf)
        {
            // For example, a rate of 0.456 rounds 45.6 to 46 and shows "46%"; any rate of 1 or
            // more shows 100.
            int per = rate >= 1 ? 100 : (int)Mathf.Round(rate * 100);
            _perText.text = string.Format("{0:d}%", per);
        }
    }

    public void OnSkipButtonClicked()
    {
        // Only the first click sets the flag and plays the OK sound; repeats are ignored until
        // downloadProc clears the flag again.
        if (!_skipRequest)
        {
            _skipRequest = true;
            USnd.AudioManager.Play(SoundManager.SE_OK);
        }
    }
}
