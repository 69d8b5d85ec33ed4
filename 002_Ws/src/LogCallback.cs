/*
 * Turns the scene's debug panel, in debug builds only, into an on-screen log viewer and a set of
 * developer tools. Awake subscribes LogCallbackHandler to Unity's log stream, which writes each
 * message into a fixed ring of 128 UI nodes, and wires every optional button to its action. The
 * actions are coroutines that send debug requests through WebApiManager: give currency,
 * experience, cards and recovery, or read and change the account migration setting. A second
 * window is drawn with IMGUI while the static subWindow flag is set. While it is open, Update also
 * polls IntentPlugin for a launch URL that carries a migration code. In release builds only the
 * debug button is hidden and nothing else is wired.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using Ws;
using Ws.WorkData;
using Ws.Net;

/// <summary>
/// ログ画面表示のデバッグ用
/// </summary>
public class LogCallback : SingletonMonoBehaviour<LogCallback>
{
    /// <summary>
    /// The inspector references below are mostly optional: Awake skips wiring any button whose
    /// reference is null. Content and Node are used without a null check, so they must be assigned
    /// in debug builds.
    /// </summary>
    public GameObject DebugView;
    public ScrollRect ScrollView;
    public GameObject Content;
    public GameObject Node;
    public Button DebugButton;
    public Button CloseButton;
    public Button ClearButton;
    public Button BgButton;
    public Button AddButton;
    public Button GpButton;
    public Button CoinButton;
    public Button ExpButton;
    public Button PbButton;
    public GameObject ImageMask;
    public Button WindowButton;
    public Button WindowButton2;
    public InputField InputPlayer;
    public InputField InputCoin;
    public InputField InputExp;
    public InputField InputPb;
    /// <summary>
    /// These defaults are shown as the input fields' placeholder text. Each button also uses its
    /// default when the field is left empty, so a blank card field gives card 41.
    /// </summary>
    public uint defaultPlayer = 41;
    public int defaultCoin = 10000000;
    public int defaultExp = 1000;
    public int defaultPb = 1000;

    /// <summary>
    /// Cached on the first bgChange call. It stays null, and the search is repeated on each call,
    /// until a child named ImageBg with an Image is found.
    /// </summary>
    private Image bg = null;

    /// <summary>
    /// Height in UI units of a collapsed log node. A node's LayoutElement.minHeight equal to this
    /// value marks it as collapsed in the expand toggle.
    /// </summary>
    const int nodeHeight = 50;

    /// <summary>
    /// Capacity of the log ring. Once index reaches 128 it wraps to 0, and the oldest node is
    /// destroyed and replaced by each new message.
    /// </summary>
    const int logMax = 128;
    /// <summary>
    /// Slot that the next message will take. It is static but nodeList is not, and logClear does
    /// not reset it.
    /// </summary>
    static int index = 0;
    GameObject[] nodeList = new GameObject[logMax];
    /// <summary>
    /// Set when a log node is expanded. It pauses autoScroll so that the list does not jump away
    /// from the node being read. Opening the panel with DebugButton sets it back to false.
    /// </summary>
    static bool showDetail = false;

    /// <summary>
    /// Position and size of the IMGUI window. If ImageMask is assigned, Awake replaces it with the
    /// mask's size placed at the origin.
    /// </summary>
    public Rect windowRect = new Rect(0f, 0f, 200f, 100f);
    /// <summary>
    /// Cached migration state. getMigrateInfo fills both fields, a successful setMigrateId changes
    /// migrateGoogle, and clearMigrateId empties it. windowFunc only reads these values, so what it
    /// shows is only as fresh as the last request.
    /// </summary>
    private int migrateGarvetra = 0;
    private string migrateGoogle = string.Empty;

    /// <summary>
    /// Indexed by the numeric value of Unity's LogType: Error red, Assert orange, Warning yellow,
    /// Log white, Exception red. The order must match that enum.
    /// </summary>
    Color[] colors = new Color[]
    {
        new Color(1f, 0, 0, 1f),
        new Color(1f, 0.5f, 0, 1f),
        new Color(1f, 1f, 0, 1f),
        new Color(1f, 1f, 1f, 1f),
        new Color(1f, 0, 0, 1f)
    };

    void Awake()
    {
        // Everything in this branch, including log capture, happens only in development builds.
        if (Debug.isDebugBuild)
        {
            Application.logMessageReceived += LogCallbackHandler;

            if (ImageMask != null)
            {
                // The window takes the mask's width and height, but x and y are reset so that it
                // starts at the top-left corner.
                windowRect = ImageMask.GetComponent<RectTransform>().rect;
                windowRect.x = windowRect.y = 0;
            }

            // Fills every slot in advance, so LogCallbackHandler always has an object to Destroy
            // and logClear never meets an empty slot.
            for (int count = 0; count < logMax; ++count)
            {
                //ログ欄
                nodeList[count] = Instantiate(Node);
                nodeList[count].transform.SetParent(Content.transform, false);
                nodeList[count].name = "node" + count;
            }
            if (DebugButton != null && DebugView != null)
            {
                // Toggles the panel. Opening it also re-enables auto-scroll and refreshes the
                // migration state in the background.
                DebugButton.onClick.AddListener(delegate ()
                {
                    if (DebugView.activeSelf)
                    {
                        DebugView.SetActive(false);
                    }
                    else
                    {
                        showDetail = false;
                        DebugView.SetActive(true);

                        StartCoroutine(getMigrateInfo());
                    }
                });
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(delegate ()
                {
                    DebugView.SetActive(false);
                });
            }

            if (ClearButton != null)
            {
                ClearButton.onClick.AddListener(delegate ()
                {
                    logClear();
                });
            }

            if (BgButton != null)
            {
                BgButton.onClick.AddListener(delegate ()
                {
                    bgChange();
                });
            }

            if (AddButton != null && InputPlayer != null)
            {
                var placeholder = InputPlayer.placeholder;
                if (placeholder != null)
                {
                    placeholder.GetComponent<Text>().text = defaultPlayer.ToString();
                }

                AddButton.onClick.AddListener(delegate()
                {
                    Ws.ConfigManager.Load();
                    // Random.Range with int bounds excludes 1000, so the card is kira with chance
                    // AddCardKiraRate/1000. For example, a rate of 50 gives 5%. ConfigManager.Load
                    // runs on every click, so the rate is re-read each time.
                    bool knightRate = UnityEngine.Random.Range(0, 1000) < Ws.ConfigManager.Dev().AddCardKiraRate;
                    uint cardid = defaultPlayer;
                    // uint.Parse throws on text that is not a non-negative integer, and in that
                    // case debugAddCard is never started.
                    if (InputPlayer.text != string.Empty) {
                        cardid = uint.Parse(InputPlayer.text);
                    }
                    
                    // カード付与
                    StartCoroutine(debugAddCard(cardid, knightRate));
                });
            }

            if (GpButton != null)
            {
                GpButton.onClick.AddListener(delegate()
                {
                    // G全回復
                    StartCoroutine(debugHealGpFull());
                });
            }

            if (CoinButton != null && InputCoin != null)
            {
                var placeholder = InputCoin.placeholder;
                if (placeholder != null)
                {
                    placeholder.GetComponent<Text>().text = defaultCoin.ToString();
                }
                CoinButton.onClick.AddListener(delegate()
                {
                    // The same pattern holds for coin, exp and PB: an empty field gives the
                    // default, otherwise int.Parse of the text.
                    int coin = defaultCoin;
                    if (InputCoin.text != string.Empty) {
                        coin = int.Parse(InputCoin.text);
                    }

                    StartCoroutine(debugAddMoney(coin));
                });
            }

            if (ExpButton != null && InputExp != null)
            {
                var placeholder = InputExp.placeholder;
                if (placeholder != null)
                {
                    placeholder.GetComponent<Text>().text = defaultExp.ToString();
                }
                ExpButton.onClick.AddListener(delegate()
                {
                    int exp = defaultExp;
                    if (InputExp.text != string.Empty) {
                        exp = int.Parse(InputExp.text);
                    }

                    StartCoroutine(debugAddExp(exp));
                });
            }

            if (PbButton != null && InputPb != null)
            {
                var placeholder = InputPb.placeholder;
                if (placeholder != null)
                {
                    placeholder.GetComponent<Text>().text = defaultPb.ToString();
                }
                PbButton.onClick.AddListener(delegate()
                {
                    int pb = defaultPb;
                    if (InputPb.text != string.Empty) {
                        pb = int.Parse(InputPb.text);
                    }

                    StartCoroutine(debugAddPb(pb));
                });
            }

            if (WindowButton != null)
            {
                // Closes the IMGUI window and its mask, plays the OK sound, asks the scene manager
                // for the DMTop scene, then hides the log panel.
                WindowButton.onClick.AddListener(delegate()
                {
                    subWindow = false;
                    if (ImageMask != null)
                    {
                        ImageMask.SetActive(false);
                    }
                    USnd.AudioManager.Play(Ws.SoundManager.SE_OK);
                    SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "DMTop", null, false);
                    DebugView.SetActive(false);
                });
            }

            if (WindowButton2 != null)
            {
                WindowButton2.onClick.AddListener(delegate()
                {
                    // Opens the IMGUI window. OnGUI and Update read this static flag on their next
                    // frame.
                    subWindow = true;
                    if (ImageMask != null)
                    {
                        ImageMask.SetActive(true);
                    }
                });
            }

        }
        else if (DebugButton != null)
        {
            // Release builds: the button is made non-interactable and hidden. No log handler or
            // tool is registered.
            DebugButton.interactable = false;
            DebugButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// PBプレゼント
    /// </summary> 
    IEnumerator debugAddPb(int addPb)
    {
        // Every server action here runs only for a logged-in user (a non-zero UserId) in a debug
        // build. Otherwise the coroutine ends at once.
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            CommandResult apiResult = null;
            var request = new Ws.Net.DebugWscs2.User.AddPb() {
                AddValue = addPb
            };
            // The result arrives through the callback. WaitWhile suspends this coroutine until
            // apiResult is set, and only after that can ResultCode be read.
            WebApiManager.Request(request, comResult => { apiResult = comResult; });
            yield return new WaitWhile(() => (apiResult == null));

            if (apiResult.ResultCode == 200)
            {
                Debug.LogWarning("[AddPb] " + addPb + " 追加しました");
            }
        }
    }

    /// <summary>
    /// EXPプレゼント
    /// </summary> 
    IEnumerator debugAddExp(int addExp)
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            // Unlike the callback pattern, this yields whatever Request returns and ignores the
            // result. Nothing is logged on success or failure.
            yield return WebApiManager.Request(new Ws.Net.DebugWscs2.User.AddExp() {
                AddValue = addExp
            });
        }
    }

    /// <summary>
    /// コインプレゼント
    /// </summary> 
    IEnumerator debugAddMoney(int addMoney)
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            CommandResult apiResult = null;
            var request = new Ws.Net.DebugWscs2.User.AddMoney() {
                AddValue = addMoney
            };
            WebApiManager.Request(request, comResult => { apiResult = comResult; });
            yield return new WaitWhile(() => (apiResult == null));
            
            if (apiResult.ResultCode == 200)
            {
                Debug.LogWarning("[AddMoney] " + addMoney + " 追加しました↓\nページ更新して確認してください");
            }
        }
    }

    /// <summary>
    /// G全回復
    /// </summary> 
    IEnumerator debugHealGpFull()
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            yield return WebApiManager.Request(new Ws.Net.DebugWscs2.User.HealGpFull());
        }
    }

    /// <summary>
    /// カードプレゼント
    /// </summary>
    IEnumerator debugAddCard(uint cardId, bool isKira)
    {
        // Ids that MasterData.Card does not know are silently ignored. A known id is sent cast to
        // int.
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild && MasterData.Card.Exists(cardId))
        {
            var request = new Ws.Net.DebugWscs2.User.AddCard() {
                CardId = (int)cardId,
                IsKira = isKira,
            };
            yield return WebApiManager.Request(request);
        }
    }

    /// <summary>
    /// 引継ぎ設定状態を取得
    /// </summary>
    IEnumerator getMigrateInfo()
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            // After the request completes, the fields are copied from
            // Work.Result.User.GetMigrationInfo, which the request is expected to have filled.
            yield return WebApiManager.Request(new Ws.Net.User.GetMigrationInfo(),true);
            migrateGarvetra = (int)Work.Result.User.GetMigrationInfo.GarvetraIdState;
            migrateGoogle = Work.Result.User.GetMigrationInfo.GoogleId;
        }
    }

    /// <summary>
    /// 引継ぎ設定確認
    /// </summary>
    /// <param name="migrateId">引継ぎID</param>
    /// <param name="overwrite">上書きフラグ</param>
    /// <param name="mailMode">メールアドレス引継ぎ時はtrue</param>
    private void setMigrateIdCheck(string migrateId, bool overwrite = false, bool mailMode = false){
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            // Null or empty ids show no dialog. windowFunc can pass an empty id when no Google
            // account is signed in.
            if(migrateId != null && migrateId != string.Empty){
                string displayStr = string.Empty;
                if(!overwrite){
                    if(mailMode){
                        displayStr = "メールアドレスで引継ぎ設定をします。よろしいですか？";
                    }else{
                        displayStr = "Google Play ゲームで引継ぎ設定をします。よろしいですか？";
                    }
                }else{
                    displayStr = "このIDは既に別のセーブデータと引継ぎ設定をしています。\n\n";
                    displayStr += "以前の設定を解除し、現在のデータで設定しますか？";
                }
                
                // The dialog callback passes the chosen button. Only id 1 (OK in the CancelOk
                // template) starts the request; any other id does nothing.
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(displayStr, DialogManager.TemplateType.CancelOk, "引継ぎ設定確認", (id) =>
                {
                    if (id == 1) {
                        // 引継ぎ設定
                        StartCoroutine(setMigrateId(migrateId, overwrite, mailMode));
                    }
                });
            }
        }
    }

    /// <summary>
    /// 引継ぎ設定
    /// </summary>
    /// <param name="migrateId">引継ぎID</param>
    /// <param name="overwrite">上書きフラグ</param>
    /// <param name="mailMode">メールアドレス引継ぎ時はtrue</param>
    IEnumerator setMigrateId(string migrateId, bool overwrite = false, bool mailMode = false)
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            if(migrateId != null && migrateId != string.Empty){
                CommandResult apiResult = null;
                // mailMode picks the request type. A Garvetra code is sent as Code, a Google id as
                // GoogleId, and both carry the overwrite flag.
                if(mailMode){
                    var request = new Ws.Net.User.AuthGarvetraId() {
                        Code = migrateId,
                        AllowOverwrite = overwrite
                    };
                    WebApiManager.Request(request, comResult => { apiResult = comResult; });
                    yield return new WaitWhile(() => (apiResult == null));
                }else{
                    var request = new Ws.Net.User.SetGoogleId() {
                        GoogleId = migrateId,
                        AllowOverwrite = overwrite
                    };
                    WebApiManager.Request(request, comResult => { apiResult = comResult; });
                    yield return new WaitWhile(() => (apiResult == null));
                }

                // A non-200 result ends the coroutine without any dialog.
                if (apiResult.ResultCode == 200)
                {
                    int resultCat = 0;
                    if(mailMode){
                        resultCat = (int)Work.Result.User.AuthGarvetraId.MigrationSettingResultCat;
                    }else{
                        resultCat = (int)Work.Result.User.SetGoogleId.MigrationSettingResultCat;
                    }
                    
                    // A result category of 0 means the setting was made and migrateGoogle is
                    // updated. Category 3 in mail mode shows the maintenance dialog. Any other
                    // category goes back to setMigrateIdCheck with overwrite true, so the user can
                    // confirm replacing the old link.
                    if(resultCat == 0){
                        migrateGoogle = migrateId;
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog("引継ぎの設定が完了しました", DialogManager.TemplateType.OkOnly, "引継ぎ設定完了");
                    }else if(resultCat == 3 && mailMode){
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog("KONAMIIDサーバがメンテナンス中のため処理できませんでした。\n時間を置いて再度実行してください。", DialogManager.TemplateType.OkOnly, "メンテナンス中");
                    }else{
                        // This call leads back into setMigrateId with AllowOverwrite true once the
                        // user confirms.
                        setMigrateIdCheck(migrateId,true, mailMode);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 引継ぎ設定確認
    /// </summary>
    private void clearMigrateIdCheck(){
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            string displayStr = string.Empty;
            // Only the Google link can be removed here. Without a cached Google id, no dialog is
            // shown.
            if(migrateGoogle == string.Empty){
                return;
            }
            displayStr = "Google Play ゲームでの引継ぎ設定を解除します。よろしいですか？";
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(displayStr, DialogManager.TemplateType.CancelOk, "引継ぎ設定解除確認", (id) =>
            {
                if (id == 1) {
                    // 引継ぎ設定解除
                    StartCoroutine(clearMigrateId());
                }
            });
        }
    }

    /// <summary>
    /// 引継ぎ設定解除
    /// </summary>
    IEnumerator clearMigrateId()
    {
        if (!Work.User.UserId.Equals(0u) && Debug.isDebugBuild)
        {
            CommandResult apiResult = null;
            var request = new Ws.Net.User.ClearGoogleId();
            WebApiManager.Request(request, comResult => { apiResult = comResult; });
            yield return new WaitWhile(() => (apiResult == null));
            
            if (apiResult.ResultCode == 200)
            {
                // Clearing the cache makes windowFunc show the Google link as unset.
                migrateGoogle = string.Empty;
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog("引継ぎの設定を解除しました", DialogManager.TemplateType.OkOnly, "引継ぎ設定解除完了");
            }
        }
    }

    /// <summary>
    /// ログを消す
    /// </summary>
    void logClear()
    {
        // Nodes are hidden, not destroyed. Each one becomes visible again only when a new message
        // reaches its slot and LogCallbackHandler replaces it with an active instance.
        for (int count = 0; count < logMax; ++count)
        {
            nodeList[count].SetActive(false);
        }
    }

    /// <summary>
    /// 背景色を切り換え
    /// </summary>
    void bgChange()
    {
        // FindChild searches direct children of DebugView only.
        if(bg == null)
        {
            Transform ImageTrans = DebugView.transform.FindChild("ImageBg");
            bg = (ImageTrans != null) ? ImageTrans.gameObject.GetComponent<Image>() : null;
        }

        if (bg != null)
        {
            Color col = bg.color;
            // Any alpha other than exactly 1 goes back to 1. For example, 0.5 becomes 1 and 0.7
            // becomes 1, so after the first click the two states alternate.
            if (col.a == 1f)
            {
                col.a = 0.5f;
            }
            else
            {
                col.a = 1f;
            }
            bg.color = col;
        }
    }

    /// <summary>
    /// ログ表示
    /// </summary>
    /// <param name="condition">表示メッセージ</param>
    /// <param name="stackTrace">スタックトレース</param>
    /// <param name="type">種別</param>
    void LogCallbackHandler(string condition, string stackTrace, LogType type)
    {
        // Wraps the ring. For example, the 129th message lands in slot 0 and replaces the first.
        if(index >= logMax)
        {
            index = 0;
        }
        // Destroy is deferred to the end of the frame. The fresh instance takes the slot at once,
        // and because SetParent appends it as the last child, new messages always appear at the
        // bottom whatever their slot.
        Destroy(nodeList[index]);

        nodeList[index] = Instantiate(Node);

        GameObject node = nodeList[index];
        if(node != null)
        {
            node.SetActive(true);
            node.transform.SetParent(Content.transform, false);
            node.name = "node" + index;

            //changelog
            Transform textTransform = node.transform.FindChild("Text");
            Text textText = (textTransform != null) ? textTransform.gameObject.GetComponent<Text>() : null; 
            if(textText != null)
            {
                textText.text = condition + "\n" + stackTrace;
                // The collapsed look is 0.8 alpha in the color for this LogType.
                textText.color = setColor(textText, type, 0.8f);
            }

            //scroll
            StartCoroutine("autoScroll");

            //ボタン制御
            Transform buttonTransform = node.transform.FindChild("NodeButton");
            Button buttonButton = (buttonTransform != null) ? buttonTransform.gameObject.GetComponent<Button>() : null;
            if (buttonButton != null)
            {
                // The listener is added to a freshly instantiated node, so each node has exactly
                // one. The closure captures this node's own text, button and log type.
                buttonButton.onClick.AddListener(delegate ()
                {
                    LayoutElement layout = node.GetComponent<LayoutElement>();
                    if (layout != null && textTransform != null)
                    {
                        float val = layout.minHeight;
                        // Collapsed (minHeight still 50): the text is hidden, auto-scroll is
                        // paused, and the size fitter is switched on so the text can measure its
                        // full height. show then applies that height one short wait later.
                        // Otherwise the node collapses back to 50 with a half-transparent button.
                        if (val == nodeHeight)
                        {
                            textText.color = setColor(textText, type, 0f);

                            showDetail = true;

                            textTransform.GetComponent<ContentSizeFitter>().enabled = true;
                            StartCoroutine(show(layout, textTransform, textText, type));
                            buttonButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1f);

                        }
                        else
                        {
                            // The fitter is turned off first so the text stops driving its own
                            // size before the fixed height is restored.
                            textTransform.GetComponent<ContentSizeFitter>().enabled = false;
                            layout.minHeight = nodeHeight;
                            buttonButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                            textText.color = setColor(textText, type, 0.8f);
                        }
                    }
                });
            }
        }

        ++index;
    }

    Color setColor(Text text, LogType type, float alpha)
    {
        // The color comes from the table by the numeric LogType. Only alpha is replaced, so the
        // same hue serves hidden (0), collapsed (0.8) and expanded (1) states.
        Color color = colors[(int)type];
        color.a = alpha;

        return color;
    }

    IEnumerator show(LayoutElement layout ,Transform transform, Text text, LogType type)
    {
        // Waits about one frame so the ContentSizeFitter has resized the text before its height is
        // read.
        yield return new WaitForSeconds(0.01f);

        // Expanded height is the text height plus one collapsed row. For example, text 180 high
        // gives minHeight 230. The text is then made fully visible.
        layout.minHeight = transform.GetComponent<RectTransform>().sizeDelta.y + nodeHeight;
        text.color = setColor(text, type, 1f);
    }

    IEnumerator autoScroll()
    {
        // Started by name from LogCallbackHandler after each message. The short wait lets the
        // layout take in the new node first.
        yield return new WaitForSeconds(0.01f);

        if (DebugView != null)
        {
            if (!showDetail)
            {
                float contentHeight = Content.GetComponent<RectTransform>().sizeDelta.y;
                // Scrolls only when the content is taller than the panel. anchoredPosition.y is
                // set to the full content height so the newest message, at the bottom, comes into
                // view.
                if (contentHeight > DebugView.GetComponent<RectTransform>().sizeDelta.y)
                {
                    Content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, contentHeight);
                }
            }
        }
    }
    

    /// <summary>
    /// Shared by OnGUI, Update and the buttons. WindowButton2 sets it, and WindowButton or the
    /// window's close button clears it.
    /// </summary>
    static bool subWindow = false;

    void OnGUI()
    {
        
        if (subWindow)
        {
            // GUI.Window draws windowFunc in the given rect and returns the rect, which is stored
            // back each frame.
            windowRect = GUI.Window(0, windowRect, windowFunc, string.Empty);
        }

    }

    /// <summary>
    /// セーブデータ操作ウィンドウ
    /// </summary>
    /// <param name="windowID">ウィンドウID</param>
    void windowFunc(int windowID)
    {
        // Styles are rebuilt on every OnGUI pass. Buttons use font size 30. The green style is
        // used for the signed-in Google name, and the yellow one is defined alongside it.
        GUIStyleState okStyle = new GUIStyleState();
        okStyle.textColor = Color.green;
        GUIStyleState ngStyle = new GUIStyleState();
        ngStyle.textColor = Color.yellow;
        GUIStyle labelButtonStyle = new GUIStyle(GUI.skin.button);
        labelButtonStyle.fontSize = 30;
        GUIStyle okButtonStyle = new GUIStyle(GUI.skin.button);
        okButtonStyle.fontSize = 30;
        okButtonStyle.normal = okStyle;
        GUIStyle ngButtonStyle = new GUIStyle(GUI.skin.button);
        ngButtonStyle.fontSize = 30;
        ngButtonStyle.normal = ngStyle;

        //背景色変更
        if (GUI.Button(new Rect(Screen.width * 0f, 0f, Screen.width * 0.25f, 100f), "背景色", labelButtonStyle))
        {
            bgChange();
        }
        //ログ消去
        if (GUI.Button(new Rect(Screen.width * 0.25f, 0f, Screen.width * 0.25f, 100f), "ログ消去", labelButtonStyle))
        {
            logClear();
        }
        // 閉じるボタン
        if (GUI.Button(new Rect(Screen.width * 0.75f, 0f, Screen.width * 0.25f, 100f), "閉じる", labelButtonStyle))
        {
            subWindow = false;
            if (ImageMask != null)
            {
                ImageMask.SetActive(false);
            }
        }
        
        //GarvetraID情報
        string migrateGarvetraStr = "未設定";
        // Maps the cached Garvetra state to a label. Any value other than AUTHED or MAINTENANCE
        // shows as not set.
        if(migrateGarvetra == (int)CSDEF.MIGRATION.GARVETRA_ID_STATE.AUTHED){
            migrateGarvetraStr = "設定済み";
        }else if(migrateGarvetra == (int)CSDEF.MIGRATION.GARVETRA_ID_STATE.MAINTENANCE){
            migrateGarvetraStr = "メンテナンス中";
        }
        GUI.Label(new Rect(0f, 100f, (float)Screen.width, 50f), "GARVETRA ID : " + migrateGarvetraStr, labelButtonStyle);
        // GarvetraID設定
        if (GUI.Button(new Rect(Screen.width * 0f, 150f, Screen.width * 0.25f, 100f), "設定", labelButtonStyle))
        {
            // Both buttons build the same entry URL. The first opens it outside the app with
            // Application.OpenURL, and the second opens it in the in-app web view. The resulting
            // code comes back through the launch URL that Update polls.
            string garvetraIDURL = Constants.GarvetraId.GetGarvetraIdURL(Constants.GarvetraId.EntryState.Entry);
            Debug.Log("GARVETRA_ID URL: " + garvetraIDURL);
            Application.OpenURL(garvetraIDURL);
        }

        // KONAMIID設定(WEBVIEW)
        if (GUI.Button(new Rect(Screen.width * 0.25f, 150f, Screen.width * 0.25f, 100f), "設定2", labelButtonStyle))
        {
            string garvetraIDURL = Constants.GarvetraId.GetGarvetraIdURL(Constants.GarvetraId.EntryState.Entry);
            Debug.Log("GARVETRA_ID URL: " + garvetraIDURL);
            WebViewManager.OpenWebView(garvetraIDURL , false , null , null , WebViewManager.Mode.Normal, false);
        }

        // Google情報
        string migrateGoogleStr = "未設定";
        // If the cached id matches the signed-in Google account, it shows as set. If it differs,
        // it shows as set on another account. If it is empty, it shows as not set.
        if(migrateGoogle != null && migrateGoogle != string.Empty && migrateGoogle.Equals(GooglePlayGamesManager.Instance.GetId())){
            migrateGoogleStr = "設定済み";
        }else if(migrateGoogle != null && migrateGoogle != string.Empty && !migrateGoogle.Equals(GooglePlayGamesManager.Instance.GetId())){
            migrateGoogleStr = "他アカウントで設定済み";
        }
        GUI.Label(new Rect(0f, 250f, (float)Screen.width, 50f), "GooglePlay : " + migrateGoogleStr, labelButtonStyle);
        
        // GoogleID情報
        GUI.Label(new Rect(0f, 300f, (float)Screen.width, 50f), GooglePlayGamesManager.Instance.GetName(), okButtonStyle);
        // Google設定
        if (GUI.Button(new Rect(Screen.width * 0f, 350f, Screen.width * 0.25f, 100f), "設定", labelButtonStyle))
        {
            // Starts linking with the currently signed-in Google id, first without overwrite.
            setMigrateIdCheck(GooglePlayGamesManager.Instance.GetId(),false,false);
        }

        // Google解除
        if (GUI.Button(new Rect(Screen.width * 0.25f, 350f, Screen.width * 0.25f, 100f), "解除", labelButtonStyle))
        {
            clearMigrateIdCheck();
        }

        // Googleログイン
        if (GUI.Button(new Rect(Screen.width * 0.5f, 350f, Screen.width * 0.25f, 100f), "LOGIN", labelButtonStyle))
        {
            GooglePlayGamesManager.Instance.SignIn(null, false);
        }

        // Googleログアウト
        if (GUI.Button(new Rect(Screen.width * 0.75f, 350f, Screen.width * 0.25f, 100f), "LOGOUT", labelButtonStyle))
        {
            GooglePlayGamesManager.Instance.SignOut();
        }

    }

    void Update()
    {
        if(subWindow){
            // The launch URL is checked only while the window is open. Any URL received while it
            // is closed stays with the plugin until the window opens.
            string garvetraIdCode = IntentPlugin.Instance.GetInitializeUrl();
            if(garvetraIdCode != null && garvetraIdCode.Length > 0){
                bool isCorrect = false;
                // The URL must contain a fixed prefix that ends in a code parameter. Splitting on
                // '=' must give exactly two parts; for example, prefix?code=abc gives the code
                // abc, which is passed on as a Garvetra id in mail mode.
                if(garvetraIdCode.Contains("jp.garvetra.wecc://konamiid?code=")){
                    char[] delimiter = {'='};
                    string[] codes = garvetraIdCode.Split(delimiter);
                    if(codes.Length == 2){
                        isCorrect = true;
                        Debug.LogWarning("@CODE:" + codes[1]);
                        setMigrateIdCheck(codes[1],false, true);
                    }
                }
                
                // A URL without the prefix, or one with more than one '=', is only logged as an
                // error.
                if(!isCorrect){
                    Debug.LogWarning("@CODE_ERROR:" + garvetraIdCode);
                }
                // The URL is cleared whether or not it was valid, so each one is handled only
                // once.
                IntentPlugin.Instance.ClearInitializeUrl();
            }
        }
    }
}
