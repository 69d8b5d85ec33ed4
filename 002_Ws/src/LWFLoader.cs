/*
 * Loads an LWF animation and its textures and hands them to an LWFObject stretched over its parent
 * RectTransform. Sources are Resources when the bundle name is empty, otherwise an asset bundle.
 * CreateLWF makes the target object under the parent and a separate loader under the resident
 * manager, then starts a coroutine. The coroutine reads the LWF bytes, parses the info file for
 * options and texture paths, and fills a name-keyed texture dictionary. It then calls
 * LWFObject.Load with closures over that data. Each loader runs one load, then removes itself or
 * its component. It can also start itself from Start using inspector values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Ws;

public class LWFLoader : MonoBehaviour
{
    //=========================
    // create時に渡せるデータ
    //=========================
    [SerializeField]
    string _bundle = string.Empty;
    [SerializeField]
    string _lwf_name = string.Empty;
    [SerializeField]
    string _info_name = string.Empty;
    /// <summary>
    /// 0 disables the automatic start in Start; CreateLWF substitutes the parent height for 0
    /// instead.
    /// </summary>
    [SerializeField]
    uint _height;
    [SerializeField]
    LWFObject _lwf_obj; // resources的な使い方を想定して、アタッチ経由可能に
    
    //=========================
    // インスペクタ上部に表示しない内部保持データ
    //=========================

    //  bundle名がないものから読み込んだ時はResourcesから読み込んでいる
    //  その時、Resources/の後にlwfへのパスを含んだ文字列を格納
    string _base_resources_path = string.Empty;
    
    //　処理続行中かどうかの判定
    bool _busy = false;

    //　LWFObjectを作成して、LWF本体と付随する画像テクスチャを読み込んだか判定
    bool _loaded = false;

    //---------------------
    // コンストラクタではインスタンス化できない、monobehaviourのメソッド
    // なので、Startを使う。
    //---------------------
    void Start()
    {
    
        // コンポーネント単体でも呼び出せるように
        if (!_loaded && !_busy && _height != 0 && !string.IsNullOrEmpty(_lwf_name) && !string.IsNullOrEmpty(_info_name) && _lwf_obj != null)
        {
            // Inspector-driven start uses id 0 and no preload callback, and wires the end event
            // through onLoadAutoSetup.
            setup(_bundle, _lwf_name, _info_name, 0, null, onLoadAutoSetup, _height, _lwf_obj);
        }
    }
    //-----------
    // コンポーネントとして設置したときは、コンポーネントだけではイベント処理を記述できないため
    // コンポーネント用のイベントリスナーに委譲する
    //-----------
    void onLoadAutoSetup(int id, LWFObject obj)
    {
        // Passes the loaded object to an LWFEventListner on the same object, if present, since an
        // inspector-placed loader has no code callback.
        var listner = obj.GetComponent<LWFEventListner>();
        if (listner != null)
        {
            listner.Setup(id, obj);
        }
    }

    //-------------------------------
    // 本処理（LWFLoaderの責務）
    //-------------------------------
    
    //　LWF読み込み用処理の起点
    //　読み込み済み、処理続行中に再度実行された時はエラー
    void setup( string bundle, string lwfName, string infoName, int id, System.Action<int, Dictionary<string, Texture2D>> preLoad, System.Action<int, LWFObject> onLoad, uint height, LWFObject obj)
    {
        // A loader accepts a single load. A second call while busy or after success throws; after
        // a failure the loader has already destroyed itself.
        if (_busy || _loaded)
        {
            throw new System.Exception("一つのLWFLoaderに対してSetupが複数回呼び出されている");
        }

        StartCoroutine(loadLwfProc(bundle, lwfName, infoName, id, preLoad, onLoad, height, obj));
    }

    //-------------------------------------------
    // テクスチャパスから、assetパスとbundle名をマッピングするための配列を返す
    // （LWF.infoの記述から読み込んだパスの情報を配列に変換する
    // パスを取得できない場合、読み込みに失敗した、として、空の配列を返す
    //　以下のいずれかの塩梅で返す
    //-------------------------------------------
    // 配列要素数1：
    //      texture assetsパスの格納
    //      (指定したbundle名と同じbundle名から読み込む想定なので、texture assetsパスのみ保持するようにする)
    //-------------------------------------------
    // 配列要素数2：
    //      1: texture assetsパスの格納
    //      2: bundle名
    //-------------------------------------------
    // 配列要素数3：
    //      1: texture asserts名
    //      2: texture assets相対パス(resourcesにある場合は、Resources/Lwf/...から。Bundleからの場合は/から始まるパス)
    //      3: 空
    //-------------------------------------------
    private string[] getTexturePaths( string lineText, bool isResourcesLoad )
    {
        // Every branch below replaces this empty default, so callers get one entry for a bare
        // bundle name, two for bundle/name, or three for Resources.
        string[] results = new string[0];

        int slashIndex = lineText.LastIndexOf('/');
        if ( slashIndex < 0 )
        {
            // texture名のみ
            if ( isResourcesLoad )
            {
                // Example with base path "Lwf/foo/": line "tex.png" gives name "tex.png", path
                // "Lwf/foo/tex.png" and an empty third entry.
                results = new string[]{ lineText, _base_resources_path + lineText, string.Empty };
            }
            else
            {
                // A bare name on a bundle load keeps only the name; the caller loads it from the
                // LWF's own bundle.
                results = new string[]{ lineText };
            }
        }
        else
        {
            //   xxx/texture   形式
            if ( isResourcesLoad )
            {
                // With a slash under Resources three entries come back: the last path part as the
                // name and the whole line as the path.
                results = new string[]{ lineText.Substring(slashIndex+1), lineText, string.Empty };
            }
            else
            {
                // Example: "common/tex.png" gives texture "tex.png" and bundle "common".
                string texture = lineText.Substring(slashIndex+1);
                string bundle  = lineText.Substring(0,slashIndex);
                results = new string[]{ texture, bundle };
            }
        }

        return results;
    }
    /// <summary>
    /// Loads one asset of type T and passes it to the callback once the asynchronous request
    /// completes.
    /// </summary>
    private IEnumerator loadAsyncAsset<T>(string bundle, string asset, System.Action<UnityEngine.Object> callback) where T : UnityEngine.Object
    {
        // An empty bundle name selects Resources; otherwise the asset bundle manager loads from
        // the named bundle.
        bool isResources = string.IsNullOrEmpty(bundle);
        UnityEngine.Object data = null;
        if (isResources == true)
        {
            var request = Resources.LoadAsync(asset, typeof(T));
            yield return request;

            // Spriteは特別対応
            if (typeof(T) == typeof(Sprite))
            {
                // Sprite requests fall back to building a sprite from a Texture2D through the
                // GetAssetSprite extension.
                data = request.GetAssetSprite();
            }
            else
            {
                data = request.asset as T;
            }
        }
        else
        {
            var request = AsBundleManager.LoadAssetAsync(bundle, asset, typeof(T));
            yield return request;

            if (typeof(T) == typeof(Sprite))
            {
                data = request.GetAssetSprite();
            }
            else
            {
                data = request.GetAsset<T>();
            }
        }
        // The callback runs before the bundle is unloaded, so callers must take the asset inside
        // it.
        callback.Invoke(data);
        if (isResources == false)
        {
            // Each bundle load is followed by an unload of that bundle once the callback has run.
            AsBundleManager.UnloadAssetBundle(bundle);
        }
    }
    //-------------------------------
    //　LWFファイルからUnityの表示に持っていく本処理
    //-------------------------------
    IEnumerator loadLwfProc( string bundle, string lwfName, string infoName, int id
                           , System.Action<int, Dictionary<string,Texture2D>> preLoad
                           , System.Action<int, LWFObject> onLoad
                           , uint height
                           , LWFObject lwfObj )
    {
         // Busy covers the whole coroutine so setup rejects a second call meanwhile.
         _busy = true;
         
        // - LWFファイルを読み込む場合はResourcesからかアセットバンドルを介して取得する
        // - テクスチャファイルは、全てLWFファイルのパスと同じフォルダから読み込まれるか、絶対パス指定
        bool isResourcesLoad = string.IsNullOrEmpty(bundle);
        // The base path is the LWF name up to and including its last slash, e.g. "Lwf/foo/anim"
        // gives "Lwf/foo/". It is used only for bare texture names under Resources.
        _base_resources_path = string.Empty;       
        // ResourcesのフォルダからLWFファイルを読み込む時は Lwf/... だけに限ったみたいだが…
        if ( isResourcesLoad )
        {
            int lastSlashIndex = lwfName.LastIndexOf('/');
            if ( lastSlashIndex >= 0 )
            {
                _base_resources_path = lwfName.Substring(0, lastSlashIndex + 1);
            }
        }
        //===================================================================
        // 表示を、Canvas以下の批にして、
        // レンダリング時の重ね順をゲーム側で統制する。
        // ---
        // （この方法だとlwf側で重ね順に関する命令はできなくなる）
        // また、再生中のサイズ小切り替えも不可能になる。
        // しかし、レンダリング順序で苦労するよりは諦めて専用システムを組んだほうが
        // きっと幸せなれる。
        //===================================================================
        var go = lwfObj.gameObject;
        var rect = go.GetComponent<RectTransform>();
        // Zero offsets with anchors 0..1 make the object fill its parent exactly. The UI vertex
        // renderer then draws it inside the canvas hierarchy.
        rect.anchorMin =Vector2.zero;
        rect.anchorMax = Vector2.one;
        
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        lwfObj.UseUIVertexRenderer();
        //========================
        // データ等の読み込み
        //========================
        byte[] dataBytes = new byte[0];
        // Additive blending flag, set only from the info file's first non-comment line.
        bool useAdd = false;
        Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();

        // アセットバンドル上のLWFファイルを読み込む
        TextAsset readTextAsset = null;
        // The LWF data arrives as a TextAsset and is used as raw bytes. If it is missing,
        // dataBytes stays empty and the failure branch below runs.
        yield return loadAsyncAsset<TextAsset>(bundle, lwfName, (obj) => { readTextAsset = obj as TextAsset; });

        if (readTextAsset != null )
        {
            // 読み込んだテキストをLwfObject上の描画に変換するためのバイナリデータに取得する
            dataBytes = readTextAsset.bytes;

            // 使用者が記載したinfoファイルを読み込み
            TextAsset infos = null;
            yield return loadAsyncAsset<TextAsset>(bundle, infoName, (obj) => { infos = obj as TextAsset; });

            // infoファイルの確認命令の解読
            if ( infos != null )
            {
                // False until the first non-comment line has been read as options; every later
                // line is a texture path.
                bool isFirstLine = false;   // 先頭行は1回しか見ないフラグ付き変数
                // Lines split on CR LF, LF or CR line endings.
                string[] lines = infos.text.Split(new string[]{"\r\n", "\n", "\r"}, StringSplitOptions.RemoveEmptyEntries );

                foreach (string line in lines)
                {
                    string calcLine = line.Trim();
                    // RemoveEmptyEntries already drops empty lines, but whitespace-only lines
                    // reach here and are skipped with lines starting with '#'.
                    if (string.IsNullOrEmpty(calcLine) || calcLine[0] == '#')
                    {
                        // コメント行
                        continue;
                    }

                    if ( !isFirstLine )
                    {
                        //================================================
                        // 先頭行であるため、LWFの起動パラメータを確認
                        //================================================
                        // [LWF-instance] 形式に入る前の行
                        // （現在は先頭行のみ対応
                        string[] prams = calcLine.Split(new string[]{"\""}, StringSplitOptions.RemoveEmptyEntries  );
                        // The first line is split on double quotes and each piece on '='. A piece
                        // "add" alone, or "add = on", turns additive blending on, "add = off"
                        // turns it off, and other keys are ignored.
                        foreach ( var p in prams )
                        {
                            string[] keyValue = p.Split(new string[]{"="}, StringSplitOptions.RemoveEmptyEntries );
                            switch( keyValue[0].Trim().ToLower() )
                            {
                                case "add":
                                    // keyValue.Length ==1......+addの書き方で判定した時(ふつはこっち)
                                    // keyValue[1].Trim().ToLower().CompareTo("on")==0..add =.....で判定した時
                                    useAdd = (keyValue.Length == 1 || keyValue[1].Trim().ToLower().CompareTo("on")==0);
                                    break;

                                default:
                                    // unknown
                                    break;
                            }
                        }
                        // ここでのデータ読み込み終了
                        isFirstLine = true;
                    }
                    else
                    {
                        //================================================
                        // LWF描画で使用するTexture2Dを読み込み
                        //================================================
                        
                        // 一行で、テクスチャファイルの置き場所とファイル名が取得できる
                        // lineには、textureへのパスが入っているが、bundle名、path等の情報は含まれていない
                        // ---
                        // 要素数が2の時は、asset名をアンダーバーを区切りを用いて2つに分けている
                        // （Resourcesフォルダの場合は別処理が必要
                        string[] resources = getTexturePaths( line.Trim(), isResourcesLoad );

                        // The entry count from getTexturePaths decides the source bundle, the
                        // dictionary key and the load path for this texture.
                        string texBundle = string.Empty;
                        string texName   = string.Empty;
                        string texPath   = string.Empty;
                        //-----
                        // 格納データの個数で、リソースファイルの情報を取得
                        // （getTexturePathsで返される値、(3)→(1)の順番で判定。）
                        //-----
                        switch ( resources.Length )
                        {
                            // "texture"
                            // 1個だけ（隣りのテクスチャから読み込む形式
                            case 1:
                                {
                                    // Only reachable on bundle loads, so the texture comes from
                                    // the LWF's own bundle under its bare name.
                                    texBundle = bundle;         // 指定のbundleから読み込む
                                    texName   = resources[0];   // パスから切り出したtexture名であるため、そのまま格納する
                                    texPath   = texName;
                                }
                                break;

                            // xxx.bundle/texture   形式
                            case 2:
                                {
                                    // The texture is loaded from the bundle named before the last
                                    // slash.
                                    texBundle = resources[1];
                                    texName   = resources[0];
                                    texPath   = texName;
                                }
                                break;
                            // path/texture.png     形式（実質Resources/Lwf/から以下あるいは/から始まるものしかありえないと思うが
                            case 3:
                                {

                                    // Only reachable on Resources loads; the empty bundle routes
                                    // loadAsyncAsset to Resources with the full path, while the
                                    // key stays the bare file name.
                                    texBundle = string.Empty;       // resources/以下から読み込むための空データ
                                    texName =  resources[0];        // 切り出したtexture名（辞書への格納キーに使う）
                                    texPath = resources[1];         // LWFファイルからの相対パスがかかれている
                                }
                                break;
                        }
                        
                        // texName、texPathの両方に有効なデータが入っている
                        if ( !string.IsNullOrEmpty( texName ) )
                        {

                            // アセットバンドル上のテクスチャファイルを非同期に読み込む
                            Texture2D tex2d = null;
                            // Textures load one at a time in file order. A failed load still
                            // stores null under its name, and a repeated name makes Dictionary.Add
                            // throw.
                            yield return loadAsyncAsset<Texture2D>(texBundle, texPath, (obj) => { tex2d = obj as Texture2D; });
                            texDic.Add( texName, tex2d );

                        }
                    } // else
                } // foreach line
            } // if infos
        }

        
        
        // Empty bytes mean the LWF asset was missing or empty. The loader logs, clears its flags
        // and removes itself, and onLoad is never called.
        if (dataBytes.Length == 0 ){
            
            Debug.LogError(string.Format("LWFファイルの読み込みに失敗 Bundle: {0}, LWF: {1}", bundle, lwfName ));
            _busy   = false;
            _loaded = false;
            destroySelf();
            yield break;
        }

        //------------------
        // 　LWFObject.Load()に渡す、LWF本体と画像ファイルを読み込むためのメソッドを組みたてる
        // 画像ファイルは
        //  LWFObject.lwf.textureLoaderに指定した関数で、
        // 　LWFObject.lwf.textureUnloaderに指定した関数はtextureLoaderで返したTexture2Dをアンロードする時に呼ばれる。
        //------------------

        // AssetBundleLoaderでロードしたデータの使用をコールバックで返す必要があるため、
        // Func<string, ****型>　で登録するための関数を作る。
        //------------------
        // LWFファイルを読み込む処理の起点
        System.Func<string, byte[]> lwfLoader = (pathName) => { return dataBytes; };
        //------------------
        // LWFのLoad開始前に、使用する画像ファイル（テクスチャ）を読み込む処理の起点
        System.Func<string, Texture2D> texLoader = (loadTexName) => {
            // LWF requests textures by path; only the part after the last '/' is the key, e.g.
            // "img/tex.png" looks up "tex.png". An unknown name returns null.
            var splitkeys = loadTexName.Split('/');
            string searchTexName = splitkeys.Length > 0 ? splitkeys[ splitkeys.Length - 1 ] : string.Empty;

            Texture2D tex2d = null;
            if ( texDic.ContainsKey( searchTexName ) )
            {
                tex2d = texDic[searchTexName];
            }
            return tex2d;
        };
        //------------------
        // LWFレンダリング終了時、解放するテクスチャファイル（Texture2D)を起点に
        System.Action<Texture2D> texUnloader = (unloadTex) => {
        };

        if ( preLoad != null )
        {
            // preLoad gets the filled dictionary before LWF loads, so entries it adds or replaces
            // are what texLoader returns.
            preLoad( id, texDic );
        }

        // The byte loader ignores the path it is given and returns the prepared bytes, and
        // textures come only from texDic; useAdd carries the info file's blend option.
        lwfObj.Load( lwfName , null, string.Empty,
                                                        0.0f, 0.0001f, 0,
                                                        null, null,
                                                        true, useAdd, null, null, null,
                                                        lwfLoader, texLoader, texUnloader, "LWF");

        if ( height != 0 )
        {
            // Fits the animation to the given height; a height of 0 skips fitting, though
            // CreateLWF has already replaced 0 with the parent height.
            lwfObj.FitForHeight((int)height );                                                  
        }
        

        _busy   = false;
        _loaded = true;

        if ( onLoad != null )
        {
            // onLoad runs after loading and height fitting, just before the loader removes itself.
            onLoad( id, lwfObj );
        }

        destroySelf();
    }

    void destroySelf()
    {
        // 誰も使ってないLWFLoaderを消す

        var mono = gameObject.GetComponent<LWFObject>();
        // When the loader shares its object with an LWFObject, as in the inspector case, only this
        // component is removed so the animation stays. A standalone loader object from CreateLWF
        // is destroyed whole.
        if ( mono != null )
        {
            Destroy( this );
        }
        else
        {
            Destroy( gameObject );
        }
    }

    //=============================
    // static メソッド
    //=============================
    public static void CreateLWF(  RectTransform parent
                                 , string bundle
                                 , string lwfName
                                 , string infoName
                                 , int id = 0
                                 , System.Action<int, Dictionary<string, Texture2D>> preLoad = null
                                 , System.Action<int, LWFObject> onLoad = null
                                 , uint height = 0
    )
    {
        // 親のサイズが指定なし（==0）の場合は親のサイズを代入
        // ID付きのGameObjectを生成し、LWFObject付き
        // (LWFObjectの準備しているのは、LWFObjectを直接指定したかったような記憶があるのでとっておく
        var instance = new GameObject( string.Format( "LWFObjectFromLoader_{0}", id ),
            typeof(RectTransform),
            typeof(LWFObject)
        );
        

        // 外部からLWFObjectアタッチ済みのインスタンスを仕様するには、LWFLoaderが別のインスタンスである必要があるので、別途作る
        instance.transform.SetParent( parent.transform, false);
        // The new object is built with a RectTransform and an LWFObject and parented without
        // keeping world position, so it takes the parent's layout.
        var lwfObj = instance.GetComponent<LWFObject>();

        // 0 means use the parent's current rect height, e.g. a 720-high parent passes 720 to
        // FitForHeight.
        if ( height == 0 ) height = (uint)parent.rect.height; //※RectTransformのサイズなので、intにしても問題ない

        //-----
        // ID付きのLWFLoaderを生成
        // 不要時消して良しなLWFObjectを仕込んで　LWFObjectのstaticメソッドで表示してもらう。
        //----
        var loaderObj = new GameObject(
            string.Format("LWFLoader_{0}", id),
            typeof(LWFLoader)
        );
        // The loader runs its coroutine on its own object under the resident manager, separate
        // from the target, and that object is destroyed when the load ends.
        loaderObj.transform.SetParent( SingletonMonoBehaviour<Ws.ResidentManager>.Instance.transform, false );

        var loader = loaderObj.GetComponent<LWFLoader>();
        loader.setup( bundle, lwfName, infoName, id, preLoad, onLoad, height, lwfObj );

    }

    /// <summary>
    /// Replaces the texture of an already cached LWF texture by setting the main texture on the
    /// cached context's material; nothing happens when the cache, the entry, the context or the
    /// material is absent.
    /// </summary>
    public static void ReplaceTexture( string lwfName, string texName, Texture2D tex2d )
    {
        var cache = LWF.UnityRenderer.ResourceCache.SharedInstance();
        if ( cache != null && cache.textureCache != null)
        {
            // Cache key is the LWF name, two slashes, then the texture name, e.g. "anim//tex.png".
            string key = lwfName + "//" + texName;
            LWF.UnityRenderer.CacheItem< LWF.UnityRenderer.TextureContext > item;
            if ( cache.textureCache.TryGetValue( key, out item ) )
            {
                var context = item.Entity();
                if ( context != null && context.material != null )
                {
                    context.material.mainTexture = tex2d;
                }
            }
        }
    }
}
