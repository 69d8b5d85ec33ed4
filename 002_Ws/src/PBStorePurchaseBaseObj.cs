/*
 * Runs an in-app purchase store screen in Unity: Setup checks the billing library, loads the
 * sellable items into _purchaseDic, asks the store for product details, builds one plate per valid
 * item and then completes any pending purchases. A plate click starts buyItemProc, which checks
 * pending purchases again, verifies or registers the buyer's age with the server, asks the user to
 * confirm, obtains a nonce, starts the purchase and passes a success to onPurchaseFinished. Each
 * coroutine sets its own BusyFlag bit while it runs. The menu is interactable only when no bit is
 * set, and a rebuild requested during a purchase starts once every bit clears.
 */
using GarvetraCommonIAB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ws;
using Ws.Net;
using Ws.Net.Billing;
using Ws.WorkData;
using Ws.WorkData.Result.Billing;

/// <summary>
/// Implements the plate click notification and the back-key message interface. Every flow runs as a
/// coroutine on this MonoBehaviour.
/// </summary>
public class PBStorePurchaseBaseObj : MonoBehaviour, PBStorePBPlateItemObj.IEventNotify, IBackKeyMessage
{
    /// <summary>
    /// Relative page paths passed to WebViewManager.OpenWebViewWcSite by the law-rule and terms
    /// buttons.
    /// </summary>
    private const string LAWRULE_URL = "redirect.php?to=tokusho";
    private const string PBTERMS_URL = "legal/pb_terms.php";

    /// <summary>
    /// Bits of _coroutineBusy, one per coroutine. Nested coroutines set their own bits, so several
    /// can be set at once: for example, BuyItemProc 0x08 together with OnPurchaseFinished 0x40
    /// gives 0x48.
    /// </summary>
    [Flags]
    private enum BusyFlag
    {
        SetupStoreItemDic				= 0x00000001,
        SetupStoreitemProc				= 0x00000002,
        ProductDetailEndProc			= 0x00000004,
        BuyItemProc						= 0x00000008,
        UnfinishedPurchaseItemProc		= 0x00000010,
        ContinueUnfinishedPurchases		= 0x00000020,
        OnPurchaseFinished				= 0x00000040,
        GetProductDetails				= 0x00000080,
    }

    [SerializeField] GameObject _template;
    [SerializeField] GameObject _platePrefab;
    [SerializeField] GameObject _rulePrefab;
    /// <summary>
    /// Parent of all plates; checkProductItemDetails destroys its children and builds new ones on
    /// every setup.
    /// </summary>
    [SerializeField] RectTransform _content;
    [SerializeField] GameObject _popupRoot;
    [SerializeField] PopupBase _ageSelectPopup;
    [SerializeField] GameObject _lawRuleButtonObj;

    /// <summary>
    /// Store items keyed by product id. setupStoreItemDic clears and refills it, and it is read
    /// when filtering product details, when buying and when completing a purchase.
    /// </summary>
    Dictionary<string, PBStorePurchase.StoreItem> _purchaseDic = new Dictionary<string, PBStorePurchase.StoreItem>();
    /// <summary>
    /// Advertising id written by the AdManager.getGpsAdId callback and sent with the Complete
    /// request.
    /// </summary>
    string _gpsAdId = string.Empty;

    /// <summary>
    /// Nonce passed to AndroidIAB.buyItem when the content server is off or SkipPaymentRegist is
    /// set; otherwise the nonce comes from the Regist API.
    /// </summary>
    private const string DUMMY_NONCE = "dummy_nonce";

    // デバッグビルドのみ: ビジーフラグ状態表示
    Text _debugText = null;
    /// <summary>
    /// Last flag value written to _debugText, so Update rewrites the text only when _coroutineBusy
    /// has changed.
    /// </summary>
    BusyFlag _debugFlag;

    /// <summary>
    /// Product details from the last getItemDetails callback. It is set to null before each
    /// request, and getItemName(Purchase) searches it for titles.
    /// </summary>
    List<ProductInfo> _productList = null;
    /// <summary>
    /// Number of plates built by the last checkProductItemDetails call; productDetailEndProc leaves
    /// the screen when it is zero.
    /// </summary>
    int _validItemCount = 0;

    /// <summary>
    /// Billing availability, checked only on the first setup; rebuilds reuse the stored value.
    /// </summary>
    bool _iabEnable = false;
    /// <summary>
    /// Set after a consumed purchase or a purchase timeout. clearBusy starts rebuildSetup once
    /// every busy bit is clear and the screen is not ending.
    /// </summary>
    bool _reqRebuildStoreItem = false;

    // 有効な購入包容年齢選択ポップアップ
    bool _ageSelectDone = false;
    /// <summary>
    /// Choice made in the age popup. It is reset to Unregistered each time the popup opens and cast
    /// to int for SetUserAge.
    /// </summary>
    PBStorePurchase.AGE_STATE _ageSelectState = PBStorePurchase.AGE_STATE.Unregistered;

    /// <summary>
    /// Set when the screen is leaving; it makes IsBusy true and stops clearBusy from starting a
    /// rebuild.
    /// </summary>
    bool _isEnd = false;

    // 排他制御用フラグ
    BusyFlag _coroutineBusy;
    /// <summary>
    /// Adds a bit and refreshes interactability. Callers clear the same bit on every exit path,
    /// including each early yield break; a bit left set keeps the menu locked.
    /// </summary>
    void setBusy(BusyFlag flag)
    {
        _coroutineBusy |= flag;
        updateBusyFlag();
    }
    void clearBusy(BusyFlag flag)
    {
        _coroutineBusy &= ~flag;
        // A rebuild starts only when the last bit clears: with 0x48 set, clearing
        // OnPurchaseFinished leaves 0x08, so the rebuild waits for BuyItemProc. The rebuild path
        // skips updateBusyFlag because StartCoroutine runs setupStoreItemProc up to its first
        // yield, and its setBusy refreshes interactability right away.
        if (_coroutineBusy == 0 && !_isEnd && _reqRebuildStoreItem){
            rebuildSetup();
        }else{
            updateBusyFlag();
        }
    }
    void updateBusyFlag()
    {
        // The shared menu follows only the coroutine bits. _isEnd and an open web view block
        // clicks through IsBusy but leave the menu interactable.
        SingletonMonoBehaviour<MenuManager>.Instance.SetInteractable(_coroutineBusy == 0);
    }
    public bool IsBusy
    {
        // Guard used by every click handler here: true while the screen is ending, while any
        // coroutine bit is set, or while a web view is open.
        get{ return _isEnd || _coroutineBusy != 0 || WebViewManager.IsWebViewOpen(); }
    }
    void Awake()
    {
        // Passes this GameObject to the age popup's SetBackKeyMessageTransferObject before Start
        // hides the popup. OnBackKeyRecieved at the end of the class cancels the popup when it is
        // shown.
        _ageSelectPopup.SetBackKeyMessageTransferObject(this.gameObject);
    }
	void Start ()
	{
        // Looks up the optional Body/DebugText child; if that child is absent, Update has nothing
        // to write to.
        if(Debug.isDebugBuild){
            // デバッグビルドのみ: ビジーフラグ状態表示
            var trs = transform.FindChild("Body/DebugText");
            if(trs != null){
                _debugText = trs.GetComponent<Text>();
            }
        }

        // Hides the template and the age popup until they are needed. The law-rule button is shown
        // only for the JPN server.
        _template.SetActive(false);
        ageSelectPopupActivate(false);

        _lawRuleButtonObj.SetActive(ServerUrl.IsJPN);

        PBStoreCommon.SetPBStoreDispDateTime();
	}

    void Update()
    {
        if(Debug.isDebugBuild){
            // デバッグビルドのみ: ビジーフラグ状態表示
            if(_debugText != null && _debugFlag != _coroutineBusy){
                _debugFlag = _coroutineBusy;
                // A [Flags] enum prints the names of its set bits joined by commas, so 0x48 shows
                // as "BuyItemProc, OnPurchaseFinished".
                _debugText.text = (_debugFlag == 0) ? "None" : _debugFlag.ToString();
            }
        }
    }

    /// <summary>
    /// 開発用にダミーデータを生成
    /// </summary>
    void setupDummyData()
    {
        // Six fixed product ids. Priority and the name suffix run from 1 to 6 in array order, and
        // every item gets the same price, kind 0, LimitNum -1 and a wide StartDt to EndDt window.
        string[] pids = new string[]{
            "jp.garvetra.wepes.tier1",
            "jp.garvetra.wepes.tier4",
            "jp.garvetra.wepes.tier8",
            "jp.garvetra.wepes.tier25",
            "jp.garvetra.wepes.tier41",
            "jp.garvetra.wepes.tier56"
        };
        int cnt = 1;
        foreach(string pid in pids){
            var item = new PBStorePurchase.StoreItem();
            item.ProductId = pid;
            item.PurchaseId = 0;
            item.Price = "100";
            item.Currency = "\\";
            item.Name = "DmyItem" + cnt.ToString();
            item.Description = string.Format("Dummy-Item-{0}", cnt);
            item.Priority = cnt;
            item.Kind = 0;
            item.LimitNum = -1;
            item.VmAmounts = 0;
            item.VmAmountsFree = 0;
            item.StartDt = DateTime.Parse("1900-01-01 00:00:00");
            item.EndDt = DateTime.Parse("3000-12-31 23:59:59");
            // Add throws on a duplicate key, so the dictionary must be empty first;
            // setupStoreItemDic clears it before calling this method.
            _purchaseDic.Add(pid, item);
            cnt++;
        }
    }

    IEnumerator setupStoreItemDic()
    {
        // Called only from setupStoreItemProc when billing is available. It refills the dictionary
        // either from the server's GetPurchases result or, when the content server is off, from
        // setupDummyData after a 0.1 s wait.
        setBusy(BusyFlag.SetupStoreItemDic);

        Debug.Log("setupStoreItemDic start");
        _purchaseDic.Clear();
        if(PBStorePurchase.IsOn(PBStorePurchase.StoreBehavior, PBStorePurchase.STORE_BEHAVIOR.EnableContentServer)){
            Debug.Log("Billing.GetPurchases start");
            // 購入対象情報一覧取得
            var api = WebApiManager.Request<GetPurchases>(null, true, true);
            // Yielding the request waits for it to finish; the result is then read from the shared
            // Work.Result.Billing.GetPurchases, not from api.
            yield return api;
            Debug.LogFormat("Billing.GetPurchases end, PurchasesCount={0}", Work.Result.Billing.GetPurchases.Purchases.Count);

            // Every server entry becomes one StoreItem keyed by its ProductId; a repeated
            // ProductId makes Add throw.
            var tmpList = new List<PBStorePurchase.StoreItem>();
            foreach(var p in Work.Result.Billing.GetPurchases.Purchases){
                var item = new PBStorePurchase.StoreItem();
                item.Set(p);
                tmpList.Add(item);
            }
            foreach(var item in tmpList){
                _purchaseDic.Add(item.ProductId, item);
            }
        }else{
            Debug.Log("setDummyData start");
            yield return new WaitForSeconds(0.1f);
            setupDummyData();
            Debug.Log("setDummyData end");
        }
        Debug.Log("setupStoreItemDic end");
        clearBusy(BusyFlag.SetupStoreItemDic);
    }

    /// <summary>
    /// プロダクト情報取得
    /// </summary>
    /// <param name="items"></param>
    void getProductDetails(Dictionary<string, PBStorePurchase.StoreItem> items, System.Action post_action)
    {
        Debug.Log("getProductDetails start");
        // Skips the store query when EnableStore is off or there are no items, and calls
        // post_action at once so productDetailEndProc still runs. On the first setup _productList
        // is still null, so that procedure reports that no products were found and leaves the
        // screen.
        if(!PBStorePurchase.IsOn(PBStorePurchase.StoreBehavior, PBStorePurchase.STORE_BEHAVIOR.EnableStore)
            || items == null || items.Count <= 0
        ){
            post_action();
            Debug.Log("getProductDetails end, empty purchases, leave store");
            return;
        }

        // Callback for AndroidIAB.getItemDetails. It stores and logs the details, rebuilds the
        // plates, clears GetProductDetails and only then runs post_action, so productDetailEndProc
        // sees an up-to-date _productList and _validItemCount.
        IabDelegate.OnGetItemDetailsFinished detailsDelegate = (Result result, List<ProductInfo> details) => {
            _productList = details;
            Log.Info("Store", string.Format("getItemDetails:[{0}] count={1}",
                (result.isSuccess())? "Success" : "Failed", details.Count));
            Log.Info("Store", string.Format("  Code:{0}", result.code));
            Log.Info("Store", string.Format("  Response:{0}", result.getResponse()));
            Log.Info("Store", string.Format("  Message:[{0}]", result.getMessage()));

            if(result.isSuccess() && details.Count > 0){
                Log.Info("Store", "=== Product detail list ===");
                foreach(var item in details){
                    Log.Info("Store", string.Format(
                        "id:[{0}] title:[{1}] price:{2:f2} dispPrice:{3}",
                        item.productId, item.title, item.price, item.displayedPrice
                    ));
                }
            }

            // 取得したパーチェス一覧をプレートにして表示。
            // 有効期限切れのプロダクトは表示しない。
            // [ 有効期限判定 ] DateTime型のStartDt、EndDtをStoreItem.IsValid()でチェック
            checkProductItemDetails(details);
            clearBusy(BusyFlag.GetProductDetails);
            post_action();
            Debug.Log("getProductDetails end");
        };

        // Set before the request so the busy mask stays non-zero after setupStoreItemProc clears
        // its own bit while the details are pending.
        setBusy(BusyFlag.GetProductDetails);
        // アイテム情報一覧取得
        var pids = items.Keys.ToArray();
        if(Debug.isDebugBuild){
            // デバッグビルドのみ: プロダクトID一覧表示
            Log.Info("Store", string.Format("ProductInfo count:{0}", items.Keys.Count));
            foreach(var pid in pids){
                Log.Info("Store", string.Format("  pid:[{0}]", pid));
            }
        }
        // Cleared so that no list from an earlier request is read before the new callback stores
        // one.
        _productList = null;
        // Requests details for every product id in the dictionary; only ids the store returns can
        // become plates.
        AndroidIAB.getItemDetails(pids, detailsDelegate);
    }

    /// <summary>
    /// 取得したプロダクト一覧の各プロダクトを表示処理
    /// </summary>
    /// <param name="plist"></param>
    void checkProductItemDetails(List<ProductInfo> plist)
    {
        // 親オブジェクトの子オブジェクトをクリーンアップ
        foreach (Transform t in _content.transform)
        {
            // Destroy takes effect at the end of the frame. A null or empty list leaves the
            // content empty, and the rule plate is skipped as well.
            Destroy(t.gameObject);
        }
        _validItemCount = 0;
        if(plist == null || plist.Count == 0){
            return;
        }

        // Keeps details whose product id is in _purchaseDic and whose item passes IsValid, ordered
        // by Priority and then IconId. For example, A (priority 2), B (priority 1, icon 5), C
        // (priority 1, icon 3) and an unknown D give C, B, A and a count of 3.
        var items = plist
            .Where(e => { PBStorePurchase.StoreItem item; return _purchaseDic.TryGetValue(e.productId, out item) && item.IsValid(); })
                .OrderBy(e => _purchaseDic[e.productId].Priority)
                .ThenBy(e => _purchaseDic[e.productId].IconId);

        foreach(var pInfo in items){
            var item = _purchaseDic[pInfo.productId];
            // Attaching the details lets buyItemProc and onPurchaseFinished later read price,
            // currency and title from the StoreItem.
            item.ProductInfo = pInfo;
            _validItemCount++;

            GameObject platePrefabObj = Instantiate(_platePrefab, _content.transform, false);
            // Plates are named after their PurchaseId, and Setup receives this GameObject along
            // with the item.
            platePrefabObj.name = "StoreItem_" + item.PurchaseId.ToString();
            var plateItem = platePrefabObj.GetComponent<PBStorePBPlateItemObj>();
            plateItem.Setup(item, this.gameObject);
        }

        // jp仕様の場合は規約情報のプレートを追加
        if(ServerUrl.IsJPN){
            // Appended after the sorted item plates, so it is always last.
            Instantiate(_rulePrefab, _content.transform, false);
        }
    }

    /// <summary>
    /// 完了していない注文処理があるアイテムを購入処理する。
    /// </summary>
    /// <returns>The continue unfinished purchases.</returns>
    /// <param name="purchaseTupleList">Purchase tuple list.</param>
    IEnumerator continueUnfinishedPurchases(List<SimpleTuple<Result, Purchase>> purchaseTupleList)
    {
        // Handles each pending purchase by its result code. Code 0 completes the purchase through
        // onPurchaseFinished, -1 and -2 share one message, -3 has its own message, and any other
        // code is passed over silently.
        setBusy(BusyFlag.ContinueUnfinishedPurchases);
        foreach (var tpl in purchaseTupleList) {
            var result = tpl.First;
            var purchase = tpl.Second;
            string msg = string.Empty;
            Log.Info("Store", "code: " + result.code);
            switch (result.code) {
            case -2:
            case -1:
                msg = Ws.TextResources.GetText("TXT_ST__00072");
                break;
            case 0:
                // success.
                yield return onPurchaseFinished(purchase);
                break;
            case -3:
                msg = Ws.TextResources.GetText("TXT_ST__00073");
                break;
            default:
                break;
            }

            if (!string.IsNullOrEmpty(msg)){
                // WaitClick.
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                    msg, DialogManager.TemplateType.OkOnly
                );
                
                // Wait touch.
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            }
        }
        clearBusy(BusyFlag.ContinueUnfinishedPurchases);
    }

    /// <summary>
    /// 完了していない注文処理があるアイテムを購入処理する。
    /// </summary>
    /// <returns>The continue unfinished purchases.</returns>
    /// <param name="purchaseList">Purchase list.</param>
    IEnumerator continueUnfinishedPurchases(List<Purchase> purchaseList)
    {
        // Completes every pending purchase in list order, each through its own onPurchaseFinished;
        // this overload shows no message of its own.
        setBusy(BusyFlag.ContinueUnfinishedPurchases);
        foreach (var purchase in purchaseList) {
            yield return onPurchaseFinished(purchase);
        }
        clearBusy(BusyFlag.ContinueUnfinishedPurchases);
    }

    string getItemName(ProductInfo info)
    {
        if(info == null || info.title == null){
            return string.Empty;
        }
        // Cuts the title at its last '(': "Coins (My Game)" becomes "Coins " with the trailing
        // space kept. A title with no '(' is returned whole.
        int idx = info.title.LastIndexOf("(");
        return (idx >= 0)? info.title.Substring(0, idx) : info.title;
    }

    string getItemName(Purchase p)
    {
        // Matches product ids against _productList with CompareTo, so the name depends on the
        // details callback having run; no match gives an empty name.
        foreach (var info in _productList) {
            if (p.productId.CompareTo(info.productId) == 0) {
                return getItemName(info);
            }
        }
        return string.Empty;
    }

    uint getItemNum(string productId)
    {
        PBStorePurchase.StoreItem item;
        if (_purchaseDic.TryGetValue(productId, out item) && item.IsValid()){
            // Returns the sum of both amounts for a listed, valid item: 100 paid plus 20 free
            // gives 120. A missing or invalid item gives 0.
            return item.VmAmounts + item.VmAmountsFree;
        }
        return 0;
    }
    uint getItemNum(ProductInfo info)
    {
        return getItemNum(info.productId);
    }

    uint getItemNum(Purchase p)
    {
        return getItemNum(p.productId);
    }

    IEnumerator onPurchaseFinished(Purchase purchase)
    {
        // Completes one purchase. It may first report the purchase to the content server, then
        // acts on the returned status, waits until any consume callback has run, and finally shows
        // the resulting message.
        setBusy(BusyFlag.OnPurchaseFinished);
        Debug.Log("onPurchaseFinished");
        var flg_done = false;
        // Read before any request, so the name comes from the current _productList.
        var item_name = getItemName(purchase);
        // Stays 0 when the content server is off or NoVerify is set, which sends the purchase
        // straight to the consume branch below.
        var status = 0;
        Debug.Log("Receipt:" + purchase.getReceipt());
        if (PBStorePurchase.IsOn(PBStorePurchase.StoreBehavior, PBStorePurchase.STORE_BEHAVIOR.EnableContentServer)
            && !PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.NoVerify)
        ){
            PBStorePurchase.StoreItem item;
            if(!_purchaseDic.TryGetValue(purchase.productId, out item)){
                // ここには来ないはず
                clearBusy(BusyFlag.OnPurchaseFinished);
                yield break;
            }

            // Reset before the query so that a value from an earlier purchase is not sent if the
            // callback sets none.
            _gpsAdId = string.Empty;
            yield return AdManager.getGpsAdId( (string retId) => { _gpsAdId = retId; });
            Debug.LogFormat("AdManager.getGpsAdId=[{0}]", _gpsAdId);

            // Sends the receipt, the price and currency from the attached ProductInfo, and the
            // device identifiers. The status is then read from the shared Complete result.
            var api = WebApiManager.Request<Complete>(new Complete(){
                receipt = purchase.getReceipt(),
                currency = item.ProductInfo.currency,
                price = item.ProductInfo.price,
                adid = AdManager.getAdjustId(),
                android_id = AdManager.getAndroidId(),
                gps_adid = _gpsAdId,
                idfa = AdManager.getIdfa(),
                idfv = AdManager.getIdfv()
            }, true, true);
            yield return api;
            status = Work.Result.Billing.Complete.IabError;
        }

        var msg = string.Empty;
        var title = Ws.TextResources.GetText("TXT_ST__00031");
        // Status -5 finishes with a message and no consume; -4 and 0 consume the item; -9 consumes
        // it and shows a fixed message; any other status only shows a message. flg_done controls
        // the wait below, so each branch either sets it or starts a callback that sets it.
        switch(status){
            case -5:
                flg_done = true;
                msg = Ws.TextResources.GetText("TXT_ST__00074");
            break;
            case -4:
            case 0:
                // With NoConsume set, the purchase is left unconsumed and msg stays empty, so no
                // dialog is shown.
                if(PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.NoConsume)){
                    flg_done = true;
                    Debug.Log("This purchase is not finished because debug flag \"isNoConsume\" is true.");
                }else{
                    // The message is written inside the consume callback. The coroutine reads msg
                    // only after flg_done turns true, so it sees the value the callback wrote.
                    Action<bool> setConsumeResultMessage = (isSuccess) => {
                        if(isSuccess){
                            msg = string.Format("{0}\n\n{1}", Ws.TextResources.GetText("TXT_ST__00032"), item_name);
                        }else{
                            msg = Ws.TextResources.GetText("TXT_ST__00071");
                        }
                        flg_done = true;
                    };
                    // Consume the product.
                    GarvetraCommonIAB.AndroidIAB.consumeItem(
                        purchase, (r, p) => { setConsumeResultMessage(r.isSuccess()); }
                    );
                    // Runs right after the consume is started, without waiting for its result.
                    _purchaseDic[purchase.productId].IsForceValid = false;
                }
                // Both the -4 and the 0 path request a rebuild; it starts from clearBusy when the
                // last busy bit clears.
                _reqRebuildStoreItem = true;
            break;
            case -9:
                // テスト用アイテムによるIAB経由処理
                GarvetraCommonIAB.AndroidIAB.consumeItem(purchase, 
                    (r, p) => { flg_done = true; }
                );
                msg = Ws.TextResources.GetText("TXT_ST__00075");
                break;
			default:
                flg_done = true;
                msg = Ws.TextResources.GetText("TXT_ST__00076");
            break;
        }

        // 完了まで待機
        yield return new WaitWhile(() => { return flg_done == false; });

        if(!string.IsNullOrEmpty(msg))
        {
            // Waits for any open dialog, shows the result under a fixed title, and waits for that
            // dialog to close before the bit is cleared.
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                msg, DialogManager.TemplateType.OkOnly,
                title, null, 999, 0, DialogManager.SizeType.Small
            );
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
        }

        clearBusy(BusyFlag.OnPurchaseFinished);
    }

    IEnumerator productDetailEndProc()
    {
        // Runs after the product details arrive. It leaves the screen when no details or no valid
        // items came back; otherwise it settles pending purchases.
        setBusy(BusyFlag.ProductDetailEndProc);
        Debug.Log("productDetailEndProc start");
        // 取得できたプロダクト数チェック
        if(_productList == null || _productList.Count <= 0){
            // 取得できたプロダクトがない場合は購入処理ができないので処理終了
            Debug.Log("==> productList empty");
            string msg = Ws.TextResources.GetText("TXT_ST__00077");
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                msg, DialogManager.TemplateType.OkOnly,
                string.Empty, null, 999, 0, DialogManager.SizeType.Small
            );
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            // _isEnd is set before clearBusy so that clearing the last bit cannot start a rebuild,
            // and IsBusy stays true while the scene goes back.
            _isEnd = true;
            clearBusy(BusyFlag.ProductDetailEndProc);
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
            yield break;
        }

        // 取得できた有効期限内のプロダクト数チェック
        if(_validItemCount == 0){
            // 取得できた有効期限内のプロダクトがない場合は購入処理ができないので処理終了
            Debug.Log("==> validItem empty");
            string msg = Ws.TextResources.GetText("TXT_ST__00078");
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                msg, DialogManager.TemplateType.OkOnly,
                string.Empty, null, 999, 0, DialogManager.SizeType.Small
            );
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            _isEnd = true;
            clearBusy(BusyFlag.ProductDetailEndProc);
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
            yield break;
        }

        // 未処理の購入取引があれば処理
        Debug.Log("==> unfinishedPurchase check");
        // Pending purchases are settled while this bit keeps the menu locked, before the user can
        // click a plate.
        yield return unfinishedPurchaseItemProc();

        clearBusy(BusyFlag.ProductDetailEndProc);
    }

    /// <summary>
    /// 外部セットアップ
    /// </summary>
    public void Setup()
    {
        // Public entry point. It enables Store logging in debug builds and starts the first setup,
        // the only one that checks billing availability.
        if (Debug.isDebugBuild) {
            Log.SetCategoryEnable("Store", true);
        }

        StartCoroutine(setupStoreItemProc(true));
    }

    /// <summary>
    /// 内部セットアップの要求
    /// </summary>
    void rebuildSetup()
    {
        // The request flag is cleared first so that the next clearBusy call cannot start a second
        // rebuild.
        _reqRebuildStoreItem = false;
        StartCoroutine(setupStoreItemProc(false));
    }

    /// <summary>
    /// IAB有効確認
    /// </summary>
    /// <returns>IAB利用可能な場合に<c>true</c></returns>
    bool isIabEnable()
    {
        bool ret = false;
        ret = AndroidIAB.canMakePayment();
        return ret;
    }

    /// <summary>
    /// 内部セットアップ
    /// </summary>
    /// <returns></returns>
    /// <param name="isFirst">画面最初の初期化の場合に<c>true</c></param>
    IEnumerator setupStoreItemProc(bool isFirst)
    {
        setBusy(BusyFlag.SetupStoreitemProc);

        // Only the first setup checks billing. If billing is unavailable, it restarts billing and
        // polls every frame for up to 3 s, stopping early once canMakePayment returns true.
        if(isFirst){
            _iabEnable = isIabEnable();
            if (! _iabEnable) {
                Debug.Log("IABLib Disable, Restart start");
                // IABの初期化が終わっていないのに購入処理を開始すると、詰む。
                InAppBilling.Restart();

                // For example, with 0.5 s frames and billing available on the third frame,
                // waitTimer goes 2.5, 2.0, 1.5 and is then zeroed, which ends the wait. Without
                // availability the wait ends when the timer reaches 0, and _iabEnable stays false.
                float waitTimer = 3f;
                yield return new WaitWhile(() => {
                    waitTimer -= Time.deltaTime;
                    if(waitTimer > 0f && isIabEnable()){
                        _iabEnable = true;
                        waitTimer = 0f;
                    }
                    return (waitTimer > 0f);
                });
                Debug.LogFormat("IABLib Restart end; State=[{0}]", _iabEnable);
            }
        }

        // When billing is unavailable the dictionary is not refilled, so getProductDetails works
        // on whatever the dictionary already holds, which is nothing on the first setup.
        if (_iabEnable) {
            yield return setupStoreItemDic();
        }

        // 取得できたパーチェス情報からプロダクト情報取得
        getProductDetails(_purchaseDic, () => {
            StartCoroutine(productDetailEndProc());
        });

        clearBusy(BusyFlag.SetupStoreitemProc);
    }

    #region PBStorePBPlateItemObj.IEventNotify member declaration
    void PBStorePBPlateItemObj.IEventNotify.OnClickPBPlate(PBStorePBPlateItemObj itemObj)
    {
        // Clicks are ignored while any flow runs, and buyItemProc sets its bit before its first
        // yield, so only one purchase can run at a time.
        if(IsBusy){
            return;
        }
        Debug.LogFormat("PBプレートアイテムから押下通知を受信:[{0}]", itemObj.ProductId);
        USnd.AudioManager.Play(SoundManager.SE_OK);
        StartCoroutine(buyItemProc(itemObj.ProductId));
    }
    #endregion

    /// <summary>
    /// 未処理の購入処理の処置
    /// </summary>
    /// <returns></returns>
    IEnumerator unfinishedPurchaseItemProc()
    {
        // Asks AndroidIAB for the inventory and waits until the callback supplies a list. A
        // non-empty list gets a notice dialog, and its purchases are then completed one by one.
        setBusy(BusyFlag.UnfinishedPurchaseItemProc);
        List<Purchase> purchaseList = null;
        List<SimpleTuple<Result, Purchase>> purchaseTupleList = null;

        AndroidIAB.getInventory(
            (r, pl) => { purchaseList = pl; }
        );

        yield return new WaitWhile(() => purchaseList == null && purchaseTupleList == null);

        if((purchaseList != null && purchaseList.Count > 0)
            || (purchaseTupleList != null && purchaseTupleList.Count > 0)
        ){
            string msg = Ws.TextResources.GetText("TXT_ST__00079");
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                msg, DialogManager.TemplateType.OkOnly,
                string.Empty, null, 999, 0, DialogManager.SizeType.Small
            );
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            // The plain list takes priority; the tuple overload is used only when no plain list is
            // present.
            if(purchaseList != null){
                yield return continueUnfinishedPurchases(purchaseList);
            }else if(purchaseTupleList != null){
                yield return continueUnfinishedPurchases(purchaseTupleList);
            }
        }
        clearBusy(BusyFlag.UnfinishedPurchaseItemProc);
    }

    /// <summary>
    /// 商品の購入処理
    /// </summary>
    /// <returns></returns>
    /// <param name="productId">プロダクトID</param>
    IEnumerator buyItemProc(string productId)
    {
        // Stops quietly when the product id is not in the dictionary or its item has no
        // ProductInfo, clearing the bit on each of these exits.
        setBusy(BusyFlag.BuyItemProc);
        PBStorePurchase.StoreItem item;
        if(!_purchaseDic.TryGetValue(productId, out item)){
            // ここには来ないはず
            clearBusy(BusyFlag.BuyItemProc);
            yield break;
        }
        uint purchaseId = item.PurchaseId;
        ProductInfo productInfo = item.ProductInfo;
        if(productInfo == null){
            // ここには来ないはず
            clearBusy(BusyFlag.BuyItemProc);
            yield break;
        }

        // 未処理があるかもしれないので...
        yield return unfinishedPurchaseItemProc();

        // 年齢購入制限開発時強制フラグ
        bool isForceRegistAge = PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.ForceRegistAge);
        
        // 購入条件の確認
        while(true){
            // 年齢購入制限が未設定なら制限回避顔
            bool canBuy = true;
            // Each pass calls VerifyCanBuy unless SkipPayableCheck is set, in which case canBuy
            // stays true and isRegistedAge stays false. ForceRegistAge sends the first pass into
            // the age flow even after a positive answer. It is cleared after SetUserAge, so the
            // next pass decides on the server's answer alone.
            bool isRegistedAge = false;
            // ストアプラットフォーム年齢購入制限～同意情報チェックにスキップ
            if(!PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.SkipPayableCheck)){
                // 年齢購入制限&&同意情報チェック
                var verifyApi = WebApiManager.Request<VerifyCanBuy>(new VerifyCanBuy(){
                    purchase_id = purchaseId
                }, true, true);
                yield return verifyApi;

                var wkVerify = Work.Result.Billing.VerifyCanBuy;
                canBuy = wkVerify.CanBuy;
                isRegistedAge = wkVerify.IsRegistedAge;
            }
            // For example, CanBuy false with IsRegistedAge false leads to the popup, then
            // SetUserAge, then a second VerifyCanBuy. CanBuy false with IsRegistedAge true, and no
            // force flag, shows a message and ends the purchase.
            if(canBuy && !isForceRegistAge){
                // 購入OKならbreak
                break;
            }else{
                // 年齢購入制限以外（同意情報不足）はメッセージ出して終了
                if(isRegistedAge && !isForceRegistAge){
                    string msg = Ws.TextResources.GetText("TXT_ST__00056");
                    string title = Ws.TextResources.GetText("TXT_ST__00055");
                    SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                        msg, DialogManager.TemplateType.OkOnly, title
                    );
                    yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                    clearBusy(BusyFlag.BuyItemProc);
                    yield break;
                }
                // 年齢が未設定なら選択促すメッセージ出して会員登録フローへ
                for(;;){
                    // ポップアップボタン選択状態初期化
                    openAgeSelectPopup();
                    // Waits for the first choice in the popup. Cancel ends the purchase, and any
                    // age opens a confirmation dialog; any answer other than OK (button id 1)
                    // reopens the popup.
                    yield return new WaitWhile(() => _ageSelectDone == false);
                    closeAgeSelectPopup();
                    if(_ageSelectState == PBStorePurchase.AGE_STATE.Unregistered){
                        // 登録せずに終了
                        clearBusy(BusyFlag.BuyItemProc);
                        yield break;
                    }else{
                        // 確認ダイアログ表示
                        int btnId = -1;
                        string title = Ws.TextResources.GetText("TXT_ST__00020");
                        string msg;
                        switch(_ageSelectState){
                        case PBStorePurchase.AGE_STATE.Kids:
                            msg = Ws.TextResources.GetText("TXT_ST__00052");
                            break;
                        case PBStorePurchase.AGE_STATE.Teen:
                            msg = Ws.TextResources.GetText("TXT_ST__00053");
                            break;
                        case PBStorePurchase.AGE_STATE.Adult:
                        default:
                            msg = Ws.TextResources.GetText("TXT_ST__00054");
                            break;
                        }
                        SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                            msg, DialogManager.TemplateType.CancelOk, title, (id) => { btnId = id; }, 0
                        );
                        yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                        if(btnId == 1){
                            // OK押下
                            break;
                        }
                    }
                }
                // 年齢購入制限APIコール
                var api = WebApiManager.Request<SetUserAge>(new SetUserAge(){
                    age = (int)_ageSelectState
                }, true, true);
                // Sends the chosen age as its enum value; the loop then verifies again with the
                // force flag off.
                yield return api;
                isForceRegistAge = false;
            }
        }

        // 購入決定ダイアログを表示し、はいを押したら購入処理
        {
            // Shows the item name and the displayed price, or an empty string if the price is
            // null. The purchase goes ahead only on OK (button id 1); cancel or any other id ends
            // it here.
            string itemName = getItemName(productInfo);
            string priceText = productInfo.displayedPrice ?? string.Empty;
            string msg = string.Format("{0}\n\n\n{1}\n\n{2}",
                Ws.TextResources.GetText("TXT_ST__00028"), itemName, priceText);
            string title = Ws.TextResources.GetText("TXT_ST__00027");
            int buy = -1;
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                msg, DialogManager.TemplateType.CancelOk, title, (id) => { buy = id; }, 0
            );

            // WaitClick.
            yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());

            // キャンセルならここでおしまい
            if(buy != 1){
                clearBusy(BusyFlag.BuyItemProc);
                yield break;
            }
        }

        // A server nonce is requested only when the content server is on and SkipPaymentRegist is
        // off. An empty nonce ends the purchase without a message.
        string nonce = null;
        // デバッグフラグ判定　nonceダミー
        if(!PBStorePurchase.IsOn(PBStorePurchase.StoreBehavior, PBStorePurchase.STORE_BEHAVIOR.EnableContentServer)
            || PBStorePurchase.IsOn(PBStorePurchase.DevSetting, PBStorePurchase.DEV_SETTING.SkipPaymentRegist)
        ){
            nonce = DUMMY_NONCE;
        }else{
            // コンテンツサーバー呼び出し、決済情報格納取得 
            float price = productInfo.price;
            string currency = productInfo.currency;
            var registBillingApi = WebApiManager.Request<Regist>(new Regist(){
                purchase_id = purchaseId,
                price = price,
                currency = currency
            }, true, true);
            yield return registBillingApi;

            nonce = Work.Result.Billing.Regist.BillingState.Nonce;
            if(string.IsNullOrEmpty(nonce)){
                clearBusy(BusyFlag.BuyItemProc);
                yield break;
            }
        }

        // 購入キック
        {
            IabDelegate.OnBuyFinishedDelegate startPurchasingCallback;
            Result buyFinishedResult = null;
            Purchase buyFinishedPurchase = null;

            // Keeps the result and, only on success, the purchase; the wait below ends as soon as
            // buyFinishedResult is non-null.
            startPurchasingCallback = (Result res, Purchase pur) => {
                buyFinishedResult = res;
                buyFinishedPurchase = (res.isSuccess()) ? pur : null;
            };

            bool isBuy = false;

            isBuy = AndroidIAB.buyItem(productInfo, nonce, startPurchasingCallback);  

            // When buyItem returns false, the user gets a message and no callback is awaited.
            if (! isBuy) {
                string msg = string.Empty;
                msg = Ws.TextResources.GetText("TXT_ST__00081");
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
                    msg, DialogManager.TemplateType.OkOnly
                );
                yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
            }else{
                // 購入応答待ち
                SingletonMonoBehaviour<SpinnerManager>.Instance.StartSpinner(SpinnerManager.PosType.RightBottom);
                bool isTimeout = false;
                float timerSec = 0f;
                // Polls every frame, adding Time.deltaTime until a result arrives or 60 s have
                // passed. At 30 fps, about 1800 frames without a callback set isTimeout and end
                // the wait with the result still null.
                yield return new WaitWhile(() => {
                    bool ret = (buyFinishedResult == null);
                    if(ret && !isTimeout){
                        timerSec += Time.deltaTime;
                        if(timerSec >= 60f){
                            isTimeout = true;
                        }
                    }
                    return (ret && !isTimeout);
                });
                SingletonMonoBehaviour<SpinnerManager>.Instance.StopSpinner();

                // 改めて注文処理する
                if(buyFinishedResult != null && buyFinishedResult.isSuccess() && buyFinishedPurchase != null){
                    // Process the transation.
                    yield return onPurchaseFinished(buyFinishedPurchase);
                }else{
                    string msg = Ws.TextResources.GetText("TXT_ST__00083");
                    if(buyFinishedResult == null){
                        // コールバックが来なかった（キャンセル）
                        Log.Info("Store", "GarvetraCommonIAB.buyItem timeout");
                        _reqRebuildStoreItem = true;
                        msg = Ws.TextResources.GetText("TXT_ST__00074");
                    }
                    SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(msg, DialogManager.TemplateType.OkOnly);
                    // WaitClick.
                    yield return new WaitWhile(() => SingletonMonoBehaviour<DialogManager>.Instance.IsActive());
                }
            }
        }

        clearBusy(BusyFlag.BuyItemProc);
    }

    #region 年齢選択ポップアップ
    void ageSelectPopupActivate(bool active)
    {
        // The popup root and the popup itself are always shown or hidden together.
        _popupRoot.SetActive(active);
        _ageSelectPopup.gameObject.SetActive(active);
    }
    void openAgeSelectPopup()
    {
        // Resets the choice so that the wait on _ageSelectDone needs a fresh click.
        _ageSelectDone = false;
        _ageSelectState = PBStorePurchase.AGE_STATE.Unregistered;
        ageSelectPopupActivate(true);
    }
    void closeAgeSelectPopup()
    {
        ageSelectPopupActivate(false);
    }
    void setAgeSelectState(PBStorePurchase.AGE_STATE state)
    {
        // Only the first choice after the popup opens counts; later clicks are ignored until
        // openAgeSelectPopup resets the flag. Cancel plays the cancel sound, and any age plays the
        // OK sound.
        if(!_ageSelectDone){
            USnd.AudioManager.Play((state == PBStorePurchase.AGE_STATE.Unregistered)? SoundManager.SE_CANCEL : SoundManager.SE_OK);
            _ageSelectDone = true;
            _ageSelectState = state;
        }
    }

    /// <summary>
    /// Popup button handlers; each one maps to a single AGE_STATE.
    /// </summary>
    public void OnAgeSelectCancel()
    {
        setAgeSelectState(PBStorePurchase.AGE_STATE.Unregistered);
    }
    public void OnAgeSelectKids()
    {
        setAgeSelectState(PBStorePurchase.AGE_STATE.Kids);
    }
    public void OnAgeSelectTeen()
    {
        setAgeSelectState(PBStorePurchase.AGE_STATE.Teen);
    }
    public void OnAgeSelectAdult()
    {
        setAgeSelectState(PBStorePurchase.AGE_STATE.Adult);
    }
    #endregion

    public void OnClickBackButton()
    {
        // Ignored while busy. Setting _isEnd before the scene change keeps IsBusy true and blocks
        // any rebuild.
        if(!IsBusy){
            _isEnd = true;
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
        }
    }

    /// <summary>
    /// jpの場合の法令情報ボタンイベント
    /// </summary>
    public void OnClickLawRuleButton()
    {
        if(!IsBusy){
            // Opens the page in a web view. While the web view is open, IsBusy is true, so plate
            // clicks and the other buttons are ignored.
            WebViewManager.OpenWebViewWcSite(LAWRULE_URL, false);
        }
    }

    /// <summary>
    /// jpだけどルール説明ボタン
    /// </summary>
    public void OnClickPbRuleButton()
    {
        if(!IsBusy){
            WebViewManager.OpenWebViewWcSite(PBTERMS_URL, false);
        }
    }

    public void OnBackKeyRecieved()
    {
        // The back key only cancels the age popup, and only while the popup is visible; otherwise
        // this handler does nothing.
        if(_ageSelectPopup.gameObject.activeSelf){
            OnAgeSelectCancel();
        }
    }
}
