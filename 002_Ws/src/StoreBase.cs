/*
 * Runs the in-app store screen. On start it makes sure a persistent billing object exists and
 * loads the sellable items, from the content server (GetPurchases) or from a fixed offline list.
 * It then asks AndroidIAB for store details of those product IDs and builds one buy button per
 * valid item. A button press either resumes an unconsumed purchase of that product or runs
 * buyItem: birth-month registration, a server spend-limit check, a server nonce, then the store
 * purchase. Every completed purchase goes through onPurchaseFinished, which reports the receipt,
 * consumes the item and shows the result; storeBehavior decides which server and store calls
 * happen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Ws;
using Ws.Net;
using Ws.Net.Billing;
using Ws.WorkData;
using Shop;


public class StoreBase : MonoBehaviour
{
    /// <summary>
    /// Age band as an integer from the server, cast straight into this enum, so the numbers must
    /// match the server's. Unregistered (-1) makes buyItem ask for a birth month first; the Limited
    /// and Unlimited names are aliases that share the values 0 to 2.
    /// </summary>
    public enum AGE_STATE {
        Unregistered = -1,
        Kids = 0,
        Teen = 1,
        Adult = 2,
        Limited1 = Kids,
        Limited2 = Teen,
        Unlimited = Adult
    }

    /// <summary>
    /// Bit flags tested with &amp; at each step. EnableStore gates the AndroidIAB item-details
    /// lookup, and EnableContentServer gates every WebApiManager request. OffLine uses dummy items
    /// and a dummy nonce.
    /// </summary>
    [System.FlagsAttribute]
    public enum STORE_BEHAVIOR {
        OffLine = 0x00,
        EnableStore = 0x1,
        EnableContentServer = 0x2,
        EnableAll = EnableStore|EnableContentServer
    }
    /// <summary>
    /// Read at every step rather than cached, so a change through StoreBehavior affects later calls
    /// as well as the ones made from Start.
    /// </summary>
    private STORE_BEHAVIOR storeBehavior = STORE_BEHAVIOR.EnableAll;
    public STORE_BEHAVIOR StoreBehavior
    {
        get { return storeBehavior; }
        set { storeBehavior = value; }
    }

    /// <summary>
    /// Store details from getItemDetails, null until that callback runs. getItemName walks this
    /// list, so purchases get a name only once details have arrived.
    /// </summary>
    List<GarvetraCommonIAB.ProductInfo> productList;
    /// <summary>
    /// Items keyed by product_id. The store's productId is used as the key for buttons and
    /// purchase_id lookups, so every returned detail needs an entry here. Product IDs must be
    /// unique because Dictionary.Add throws on duplicates.
    /// </summary>
    private Dictionary<string, ShopItem> itemList;
    private AGE_STATE ageState = AGE_STATE.Unregistered;
    /// <summary>
    /// Buttons actually built by createBuyButtons. getProductInfo resets it and checks it
    /// afterwards to tell "no details" apart from "no valid items".
    /// </summary>
    private uint validItemCount;
    /// <summary>
    /// -1 in both birthYear and birthMonth means the birth selector was cancelled.
    /// </summary>
    private int birthYear = 0;
    private int birthMonth = 0;
    /// <summary>
    /// Set true by BirthSelectorOK or BirthSelectorCancel to release checkAge's wait loop. checkAge
    /// sets it back to false when the confirm dialog is cancelled, which makes buyItem ask again.
    /// </summary>
    private bool isInputBirth = false;

    //使用するGameObject
    public GameObject guiListViewObject;
    /// <summary>
    /// Panel shown by checkAge; BirthSelectorOK reads its child dropdowns named DDYear and DDMonth.
    /// </summary>
    public GameObject birthSelector;
    /// <summary>
    /// Instantiated once per valid product; it needs children named Text, TextTitle, TextPrice and
    /// Button.
    /// </summary>
    public GameObject itemButtonPrefab;
    /// <summary>
    /// Used by both dialog helpers; it needs children Text and Button, plus CancelButton for
    /// showOkCancelDialog.
    /// </summary>
    public GameObject messageDialogPrefab;

    public string testJson;

    public GameObject iabPrefab ;                  // InAppBillingが存在しない場合に生成するPrefab

    // デバッグ用
    public bool isVerbosLog;                      // ログ出力に詳細ログを含める
    public bool isNoVerify;                     // VerifyReceipt処理をスキップする
    public bool isNoConsume;                    // ConsumeItem処理をスキップする
    public bool isFroceRegistAge;               // 年齢入力を強制する
    public bool isSkipPayableCheck;             // VerifyCanBuy処理をスキップする
    public bool isSkipPaymentRegist;            // familia側でのRegist処理を無視する

    //初期設定

    IEnumerator Start()
    {
        // Logs the active configuration before anything else. The billing object has to exist
        // before the coroutine started by initShop reaches AndroidIAB.
        Debug.Log("store behavior:" + this.storeBehavior);
        Debug.Log("isVerboseLog=" + isVerbosLog);
        Debug.Log("isNoVerify=" + isNoVerify);
        Debug.Log("isNoConsume=" + isNoConsume);
        Debug.Log("isFroceRegistAge=" + isFroceRegistAge);
        Debug.Log("isSkipPayableCheck=" + isSkipPayableCheck);
        Debug.Log("isSkipPaymentRegist=" + isSkipPaymentRegist);

        // InAppBillingコンポーネントの生成
        createIabGameObject();
        // initShop runs the loading in its own coroutine, so Start itself ends at once.
        initShop();
        yield break;
    }

    void Update()
    {
    }

    void initShop()
    {
        StartCoroutine(getProductInfo());
    }

    /// <summary>
    /// Waits for the item list, then asks for store details. The callback picks one of three
    /// outcomes: no details means a "could not get product information" dialog; details but no
    /// valid button means a "nothing on sale" dialog; otherwise unfinished purchases are checked.
    /// Without EnableStore the callback runs at once with productList still null, so the first
    /// dialog appears.
    /// </summary>
    IEnumerator getProductInfo()
    {
        // createBuyButtons only increments the count, so it must start from zero here.
        this.validItemCount = 0;
        // Waiting on the nested coroutine ensures itemList is filled before getProductDetails
        // reads it.
        yield return StartCoroutine(getProductList());

        getProductDetails(itemList, () => {
            if((productList == null) || (productList.Count == 0))
            {
                showMessageDialog( "商品情報を取得できませんでした", () => { /* nop */ });
            }
            else if(this.validItemCount == 0)
            {
                showMessageDialog("現在購入可能な商品はありません", () => { /* nop */ });
            }
            else
            {
                checkUnfinishedPurchase();
            }
            return;
        });
    }

    /// <summary>
    /// Fills itemList. With the content server it waits for a session, requests GetPurchases, takes
    /// the user's age band from the reply and turns each purchase into a ShopItem. Otherwise it
    /// builds six dummy items priced 100, with priorities 1 to 6 and a sale window from 1900 to
    /// 3000.
    /// </summary>
    IEnumerator getProductList()
    {
        string[] itemArray = null;
        int result = -10;
        if((storeBehavior & STORE_BEHAVIOR.EnableContentServer) == STORE_BEHAVIOR.EnableContentServer)
        {
            // Requests need a session, so this waits frame by frame until the client config holds
            // a session ID.
            yield return new WaitWhile(()=>(Garvetra.WT.WebApi.WTClientConfig.SessionID == null));

            yield return WebApiManager.Request<Ws.Net.Billing.GetPurchases>(null, true, true);
            var purchases = Work.Result.Billing.GetPurchases.Purchases;
            var tmpList = new List<ShopItem>(purchases.Count);
            // The age band from the server replaces the local state. An Unregistered value here
            // triggers birth-month entry on the first purchase.
            ageState = (AGE_STATE)Work.Result.Billing.GetPurchases.User.Age;
            VerboseLog("AgeState:" + ageState);
            VerboseLog("PaymentTotal(/m):" + Work.Result.Billing.GetPurchases.User.PaymentTotal);
            VerboseLog("PaymentLimit(/m):" + Work.Result.Billing.GetPurchases.User.PaymentLimit);

            foreach (var p in purchases)
            {
                ShopItem si = new ShopItem();
                si.purchase_id = p.PurchaseId;
                si.product_id = p.ProductId;
                si.price = p.Price;
                si.currency = p.Currency;
                si.name = p.Name;
                si.description = p.Description;
                si.priority = p.Priority;
                si.kind = p.Kind;
                si.limit_num = p.LimitNum;
                si.vm_amount = p.VmAmounts;
                si.vm_amount_free = p.VmAmountsFree;
                si.start_time = p.StartTime;
                si.end_time = p.EndTime;

                VerboseLog("PurchaseID:" + si.purchase_id);
                VerboseLog("ProductID:" + si.product_id);
                VerboseLog("Price:" + si.price);
                VerboseLog("Currency:" + si.currency);
                VerboseLog("Name:" + si.name);
                VerboseLog("Description:" + si.description);
                VerboseLog("Priority:" + si.priority);
                VerboseLog("Kind:" + si.kind);
                VerboseLog("LimitNum:" + si.limit_num);
                VerboseLog("VMAmount:" + si.vm_amount);
                VerboseLog("VMAmountFree:" + si.vm_amount_free);
                VerboseLog("StartTime:" + si.start_time);
                VerboseLog("EndTime:" + si.end_time);

                // Every item is kept whether or not it is valid; invalid ones are skipped later
                // when buttons are created.
                if(si.IsValid())
                {
                    result = 0;
                }
                tmpList.Add(si);
            }
            // When the server returns no items, itemList is left as it was: null on the first run,
            // which getProductDetails treats as empty.
            if(tmpList.Count > 0)
            {
                // priority の昇順でソート
                tmpList.Sort((a,b)=>(a.priority - b.priority));
                itemList = new Dictionary<string, ShopItem>(tmpList.Count);
                foreach (var si in tmpList)
                {
                    itemList.Add(si.product_id, si);
                }
            }
        }
        else
        {
            // The short wait keeps the offline path asynchronous like the server path.
            yield return new WaitForSeconds(0.1f);
            itemArray = new string[]{
                    "jp.garvetra.wepes.tier1",
                    "jp.garvetra.wepes.tier4",
                    "jp.garvetra.wepes.tier8",
                    "jp.garvetra.wepes.tier25",
                    "jp.garvetra.wepes.tier41",
                    "jp.garvetra.wepes.tier56"
                };

            itemList = new Dictionary<string, ShopItem>();

            // The counter numbers the dummies: the first product gets name DmyItem1 and priority
            // 1, the sixth DmyItem6 and priority 6.
            short itemCnt = 1;
            foreach (var item in itemArray)
            {
                ShopItem si = new ShopItem();
                si.product_id = item;
                si.purchase_id = 0;
                si.price = "100";
                si.currency = "\\";
                si.name = "DmyItem" + itemCnt;
                si.description = "Dummy Item " + itemCnt;
                si.priority = itemCnt;
                si.kind = 0;
                si.limit_num = -1;
                si.vm_amount = 0;
                si.vm_amount_free = 0;
                si.start_time = "1900-01-01 00:00:00";
                si.end_time = "3000-12-31 23:59:59";
                itemList.Add(item, si);
                itemCnt++;
            }
            result = 0;
        }
        yield return result;
    }

    /// <summary>
    /// post_action runs exactly once. It runs at once when store access is off or there are no
    /// items; otherwise it runs from the getItemDetails callback after the buttons are built.
    /// </summary>
    void getProductDetails(Dictionary<string, ShopItem> items, System.Action post_action)
    {
        if((storeBehavior & STORE_BEHAVIOR.EnableStore) != STORE_BEHAVIOR.EnableStore)
        {
            post_action();      // no store access.
            return;             // nop
        }
        if((items == null) || items.Count <= 0)
        {
            post_action();
            return;
        }
        // The details are stored in productList before createBuyButtons and post_action run,
        // because both depend on them.
        GarvetraCommonIAB.IabDelegate.OnGetItemDetailsFinished onGetListItem = (result, details) =>
        {
            productList = details;
            Debug.Log(result);
            Debug.Log(details + " " + details.Count);
            Debug.Log("Get Item Details: " + (result.isSuccess() ? "success" : "failed"));
            createBuyButtons(details);
            post_action();
        };

        //ProductIdのみ提示すればストアから商品情報を取得して取引します。
        List<string> productIdList = new List<string>(items.Keys);
        // Only the itemList keys are sent; the store supplies titles, prices and descriptions.
        GarvetraCommonIAB.AndroidIAB.getItemDetails(productIdList.ToArray(), onGetListItem);
    }

    /// <summary>
    /// Returns as soon as the dialog is shown and does not block. Callers that must wait pass an
    /// on_close_action that sets a flag. The dialog is attached to the object named Canvas with
    /// worldPositionStays false, and its scale is reset to 1.
    /// </summary>
    void showMessageDialog(string str, System.Action on_close_action)
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
        GameObject dialog = Instantiate(messageDialogPrefab);

        Transform txtTf = dialog.transform.FindChild ("Text");
        Text txt = txtTf.GetComponent<Text>();
        txt.text = str;

        GameObject parent = GameObject.Find ("Canvas");
        dialog.transform.SetParent (parent.transform, false);
        dialog.transform.localScale = new Vector3 (1f, 1f, 1f);
        dialog.SetActive (true);

        Transform myTf = dialog.transform.FindChild ("Button");
        Button myButton = myTf.GetComponent<Button>();

        // The dialog is destroyed before the callback runs, so the callback may open another
        // dialog.
        myButton.onClick.AddListener(() => {
            DestroyObject(dialog);
            USnd.AudioManager.Play(SoundManager.SE_OK);
            on_close_action();
        });
    }

    /// <summary>
    /// Same prefab as showMessageDialog. The Button child confirms and the CancelButton child
    /// cancels; each one destroys the dialog and then runs its own action.
    /// </summary>
    void showOkCancelDialog(string str, System.Action on_ok_action, System.Action on_cancel_action)
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
        GameObject dialog = Instantiate(messageDialogPrefab);

        Transform txtTf = dialog.transform.FindChild ("Text");
        Text txt = txtTf.GetComponent<Text>();
        txt.text = str;

        GameObject parent = GameObject.Find ("Canvas");
        dialog.transform.SetParent (parent.transform, false);
        dialog.transform.localScale = new Vector3 (1f, 1f, 1f);
        dialog.SetActive (true);

        Transform myTf = dialog.transform.FindChild ("Button");
        Button myButton = myTf.GetComponent<Button>();

        myButton.onClick.AddListener(() => {
            DestroyObject(dialog);
            USnd.AudioManager.Play(SoundManager.SE_OK);
            on_ok_action();
        });

        myTf = dialog.transform.FindChild ("CancelButton");
        myButton = myTf.GetComponent<Button>();
        
        myButton.onClick.AddListener(() => {
            DestroyObject(dialog);
            USnd.AudioManager.Play(SoundManager.SE_CANCEL);
            on_cancel_action();
        });
    }

    /// <summary>
    /// Any purchase that the store inventory still reports is treated as unfinished. The user is
    /// told, and closing the dialog processes all of them in order.
    /// </summary>
    void checkUnfinishedPurchase()
    {
        GarvetraCommonIAB.AndroidIAB.getInventory((result, purchases) =>
        {
            if (purchases.Count > 0){
                Debug.Log("未完了アイテム[" + purchases.Count + "]\n");
                showMessageDialog( "完了していない購入処理があります。処理を継続します。", () => { StartCoroutine(continueUnfinishedPurchases(purchases)); } );
            }else{
                Debug.Log("未完了の購入なし");
            }
        });
    }

    /// <summary>
    /// Each purchase waits for onPurchaseFinished, which ends only after its result dialog closes,
    /// so purchases are handled one at a time.
    /// </summary>
    IEnumerator continueUnfinishedPurchases(List<GarvetraCommonIAB.Purchase> purchases)
    {
        foreach (GarvetraCommonIAB.Purchase p in purchases)
        {
            yield return StartCoroutine(onPurchaseFinished(p));
        }
        yield break;
    }

    /// <summary>
    /// Reads the price back from the purchase's developerPayload JSON. Only JPY counts; other
    /// currencies and non-Android purchases give 0. MiniJSON returns whole numbers as long and
    /// decimals as double, so {"currency":"JPY","price":120} gives 120f.
    /// </summary>
    float PurchaseToPrice(GarvetraCommonIAB.Purchase p)
    {
        GarvetraCommonIAB.AndroidPurchase ap = p as GarvetraCommonIAB.AndroidPurchase;
        if (ap == null)
        {
            return 0;
        }
        Dictionary<string, object> good = Json.Deserialize(ap.developerPayload) as Dictionary<string, object>;
        if (good["currency"] as string == "JPY")
        {
            object tmpPrice = good["price"];
            if (tmpPrice is long)
            {
                return (long)tmpPrice;
            }
            else if (tmpPrice is double)
            {
                return (float)(double)tmpPrice;
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Returns the store title up to its last "(", so "Coins (Game)" becomes "Coins " with the
    /// trailing space kept. Returns an empty string when productList has no matching productId.
    /// </summary>
    string getItemName(GarvetraCommonIAB.Purchase p)
    {
        foreach (GarvetraCommonIAB.ProductInfo info in productList)
        {
            if (p.productId == info.productId)
            {
                int idx = info.title.LastIndexOf("(");
                return (info.title.Substring(0, idx));
            }
        }
        return (string.Empty);
    }

    //商品購入ボタンを作成して、ラベルやアクション等を設定します。
    void createBuyButtons(List<GarvetraCommonIAB.ProductInfo> details)
    {
        Debug.Log("product info count:" + details.Count);
        foreach (GarvetraCommonIAB.ProductInfo product in details)
        {
            if (!itemList[product.productId].IsValid())
            {
                Debug.Log("skip " + product.title + "\n");
                continue;
            }
            GameObject prefab = null;
            if (itemButtonPrefab == null)
            {
                Debug.Log("itemButtonPrefab is null");
                break;
            }
            prefab = Instantiate(itemButtonPrefab) as GameObject;
            if (prefab == null)
            {
                Debug.Log("itemButtonPrefab instantiate failed!");
                break;
            }
            // Counted only after instantiation succeeds, so validItemCount matches the buttons
            // actually shown.
            ++validItemCount;
            prefab.SetActive(true);

            Transform tf;
            Text text;
            tf = prefab.transform.FindChild("Text");
            text = tf.GetComponent<Text>();
            text.text = product.displayedPrice + "\n" + product.description; ;

            prefab.transform.SetParent(guiListViewObject.transform, false);
            prefab.transform.localScale = new Vector3(1f, 1f, 1f);

            tf = prefab.transform.FindChild("TextTitle");
            text = tf.GetComponent<Text>();
            // The title cut matches getItemName, so buttons and result dialogs show the same name.
            int idx = product.title.LastIndexOf("(");
            text.text = product.title.Substring(0, idx);
            VerboseLog("create button " + text.text);

            tf = prefab.transform.FindChild("TextPrice");
            text = tf.GetComponent<Text>();
            text.text = product.displayedPrice;

            // The Text child ends up holding the description alone, replacing the
            // price-and-description text set earlier.
            tf = prefab.transform.FindChild("Text");
            text = tf.GetComponent<Text>();
            text.text = product.description;

            GarvetraCommonIAB.ProductInfo tmp = product; // Closure for product info
            tf = prefab.transform.FindChild("Button");
            Button button = tf.GetComponent<Button>();

            // Each press re-reads the inventory. It sums the JPY prices of held purchases up to
            // the first one for this product; for example, held items at 120 and 360 with no match
            // give 480. A match resumes that purchase instead of buying again; otherwise buyItem
            // starts with the sum.
            button.onClick.AddListener(() => {
                GarvetraCommonIAB.AndroidIAB.getInventory((result, purchased) => {
                    float sumPrice = 0;
                    foreach (GarvetraCommonIAB.Purchase purchase in purchased)
                    {
                        sumPrice += PurchaseToPrice(purchase);
                        if (tmp.productId == purchase.productId)
                        {
                            showMessageDialog("購入が完了していないため、再開します", () => { StartCoroutine(onPurchaseFinished(purchase)); } );
                            return;
                        }
                    }
                    StartCoroutine(buyItem(tmp, sumPrice));
                });
            });
        }
    }

    /// <summary>
    /// Runs the pre-purchase steps in order, and any of them can end the coroutine without buying.
    /// First comes birth-month entry when the age is unregistered, then the server spend check,
    /// then a nonce from the server. Only then does _buyItem open the store purchase.
    /// </summary>
    IEnumerator buyItem(GarvetraCommonIAB.ProductInfo product, float sum)
    {
        Debug.Log("BUY Product ID: " + product.productId);

        if(isFroceRegistAge)
        {
            this.ageState = AGE_STATE.Unregistered;
        }

        if(this.ageState == AGE_STATE.Unregistered)
        {
            // checkAge repeats while the confirm dialog is cancelled. Both values at -1 mean the
            // selector itself was cancelled, which abandons the purchase.
            do
            {
                yield return StartCoroutine(checkAge());
                if(birthMonth == -1 && birthYear == -1)
                {
                    yield break;
                }
            }while(!isInputBirth);
            // SetUserAge answers through a callback, so the coroutine waits until res is set.
            if((storeBehavior & STORE_BEHAVIOR.EnableContentServer) == STORE_BEHAVIOR.EnableContentServer)
            {
                Ws.Net.CommandResult res = null;
                WebApiManager.Request<Ws.Net.Billing.SetUserAge>(
                    new Ws.Net.Billing.SetUserAge() { birthyear=birthYear, birthmonth=birthMonth },
                    (r) => {res=r;},
                    true, true);
                yield return new WaitWhile(()=>(res == null));
            }
        }

        if((storeBehavior & STORE_BEHAVIOR.EnableContentServer) == STORE_BEHAVIOR.EnableContentServer)
        {
            if(isSkipPayableCheck)
            {
                Debug.Log("Payable check skipped.");
            }
            else
            {
                // Asks the server whether this item's purchase_id may be bought. The reply also
                // refreshes ageState, and CanBuy false ends the purchase with the monthly-limit
                // dialog.
                yield return WebApiManager.Request<Ws.Net.Billing.VerifyCanBuy>(
                new Ws.Net.Billing.VerifyCanBuy(){purchase_id = itemList[product.productId].purchase_id}, true, true);

                var user = Work.Result.Billing.VerifyCanBuy.User;
                VerboseLog("AgeState:" + user.Age);
                VerboseLog("PaymentTotal(/m):" + user.PaymentTotal);
                VerboseLog("PaymentLimit(/m):" + user.PaymentLimit);
                this.ageState = (AGE_STATE)user.Age;

                var isCanBuy = Work.Result.Billing.VerifyCanBuy.CanBuy;
                if(!isCanBuy)
                {
                    showMessageDialog( "購入可能な月額上限額を超えるため購入できません", () => { /* nop */ });
                    yield break;
                }
            }
        }
        
        // Without the content server, or with isSkipPaymentRegist, a fixed placeholder nonce is
        // used.
        string nonce = null;
        //billingAPIから支払いのノンスを取得
        if((storeBehavior & STORE_BEHAVIOR.EnableContentServer) == STORE_BEHAVIOR.EnableContentServer)
        {
            if(isSkipPaymentRegist)
            {
                Debug.Log("Skip payment regist.");
                nonce = "dummy_nonce";
            }
            else
            {
                VerboseLog("SysLang:" + Application.systemLanguage);
                VerboseLog("TimeZone:" + System.TimeZone.CurrentTimeZone.StandardName);
                VerboseLog("Currency:" + product.currency);

                // Regist registers the pending payment for this item and returns the nonce passed
                // to the store. A missing nonce ends the purchase with an error dialog.
                yield return WebApiManager.Request<Ws.Net.Billing.Regist>(
                    new Ws.Net.Billing.Regist() { purchase_id = itemList[product.productId].purchase_id, price = product.price, currency = product.currency}, true, true);
                nonce = Work.Result.Billing.Regist.BillingState.Nonce;
                if (nonce == null)
                {
                    Debug.Log("\"Nonce\" is not contained!");
                    showMessageDialog( "エラーが起こりました", () => { /* nop */ });
                    yield break;
                }
            }
        }
        else
        {
            nonce = "dummy_nonce";
        }
        Debug.Log("Nonce: " + nonce);

        _buyItem(product, nonce);
    }

    /// <summary>
    /// Starts the store purchase with the nonce. A successful store result continues in
    /// onPurchaseFinished, and a failed one shows a "purchase interrupted" dialog. A false return
    /// from buyItem shows the "no in-app purchase support" message instead.
    /// </summary>
    private void _buyItem(GarvetraCommonIAB.ProductInfo product, string nonce)
    {
        GarvetraCommonIAB.IabDelegate.OnBuyFinishedDelegate onPurchaseFinished = (result, purchase) =>
        {
            if (result.isSuccess())
            {
                StartCoroutine(this.onPurchaseFinished(purchase));
            }
            else
            {
                Debug.Log("Payment failed!/[" + result.code + "]:" + result.getMessage() + "\n");
                showMessageDialog( "購入を中断しました", () => { /* nop */ });
            }
        };
        bool ok = GarvetraCommonIAB.AndroidIAB.buyItem(product, nonce, onPurchaseFinished);

        //アプリ内課金のサポートがない場合は処理を中止します。
        if (!ok)
        {
            string message = "システムがアプリ内購入をサポートしていません。";
            showMessageDialog(message, () => { /* nop */ });
        }
    }

    /// <summary>
    /// Finishes one purchase and ends only when the user closes the final dialog, because every
    /// branch shows a dialog whose close handler sets flg_done. continueUnfinishedPurchases relies
    /// on this to go one at a time.
    /// </summary>
    IEnumerator onPurchaseFinished(GarvetraCommonIAB.Purchase purchase)
    {
        Debug.Log("onPurchaseFinished");

        bool flg_done = false;

        //購入に成功したプロダクト情報取得
        string item_name = getItemName(purchase);

        object status = 0;

        Debug.Log("Receipt:" + purchase.getReceipt());
        // Sends the receipt to the server with Billing.Complete and waits for the callback; the
        // result and error codes are logged.
        if((storeBehavior & STORE_BEHAVIOR.EnableContentServer) == STORE_BEHAVIOR.EnableContentServer
            && !isNoVerify)
        {
            Ws.Net.CommandResult res = null;
            WebApiManager.Request<Ws.Net.Billing.Complete>(
                new Ws.Net.Billing.Complete(){ receipt = purchase.getReceipt() },
                (r) => { res = r; },
                true,
                true);
            yield return new WaitWhile(()=>(res == null));
            Debug.Log("billing.Complete result:"+res.ResultCode+"error["+res.ErrorCode+"]");
        }

        // Turns the boxed status into a long: an int or long is taken as it is, anything else
        // becomes 0.
        long status_i = (status is int) ? (int)status : status as long? ?? 0;
        switch(status_i)
        {
        // 0 and -4 consume the item (unless isNoConsume is set) and report success or failure from
        // the consume callback.
        case 0:     // OK:正常
        case -4:    // AlreadyDone:最終処理が既に終了
            {
                if(isNoConsume)
                {
                    flg_done = true;
                    Debug.Log("This purchase is not finished because debug flag \"isNoConsume\" is true.");
                }
                else
                {
                    GarvetraCommonIAB.AndroidIAB.consumeItem(purchase,
                                      (r, p) =>
                                      {
                        if (r.isSuccess())
                        {
                            Debug.Log("consumed");
                        }
                        else
                        {
                            Debug.Log("consume failed");
                        }
                        //メッセージを作成
                        string message = "[" + item_name + "]\n";
                        message += ((r.isSuccess()) ? "購入が完了しました" : "購入に失敗しました");
                        showMessageDialog(message, () => { flg_done = true; });
                    });
                    // isForceValid is cleared as soon as consumeItem is called, without waiting
                    // for its callback.
                    itemList[purchase.productId].isForceValid = false;
                }
            }
            break;
        case -5:    // UnknownErrors:不明なエラー
            {
                // The item is not consumed on this path.
                showMessageDialog("サーバーエラーです", () => { flg_done = true; });
            }
            break;
        case -9:    // PurchaseHasBeenOwnedByAnother:この課金IDはすでに別のアカウントが購入を完了している
            {
                // The consume result is only logged. The "bought by another user" dialog appears
                // without waiting for it.
                GarvetraCommonIAB.AndroidIAB.consumeItem(purchase,
                                                       (r, p) =>
                {
                    if (r.isSuccess())
                    {
                        Debug.Log("consumed");
                    }
                    else
                    {
                        Debug.Log("consume failed");
                    }
                });
                //メッセージを作成
                string message = "[" + item_name + "]\n";
                message += "他のユーザーが購入したアイテムです";
                showMessageDialog(message, () => { flg_done = true; });
            }
            break;
        case -100:  // VerifyFailed:領収書検証失敗
        default:
            {
                string message = "[" + item_name + "]\n";
                message += "レシートが壊れているため、購入に失敗しました";
                showMessageDialog(message, () => { flg_done = true; });
            }
            break;
        }

        // Polls every frame until a dialog close handler sets flg_done.
        while (!flg_done)
        {
            yield return 0;
        }

        yield break;
    }

    /// <summary>
    /// Sets both values to -1, shows the selector and waits for OK or Cancel. On Cancel the values
    /// stay -1, the panel hides and isInputBirth is reset. On OK a confirm dialog follows, and
    /// cancelling it sets isInputBirth back to false so buyItem calls this again.
    /// </summary>
    IEnumerator checkAge()
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
        birthYear = birthMonth = -1;

        isInputBirth = false;
        birthSelector.SetActive(true);
        while(!isInputBirth)
        {
            yield return 0;
        }

        if(birthYear == -1 && birthMonth == -1)
        {
            birthSelector.SetActive(false);
            isInputBirth = false;
            yield break;
        }

        Debug.Log("Y:"+birthYear+"/M:"+birthMonth);
        USnd.AudioManager.Play(SoundManager.SE_SELECT);
        birthSelector.SetActive(false);

        // Confirms the chosen year and month and warns that a registered birth month cannot be
        // changed.
        string message = ""+birthYear+"年"+birthMonth+"月生まれでよろしいですか？\n";
        message += "※一度登録された誕生月情報は変更できません！";
        var done = false;
        showOkCancelDialog(message, () =>
            {
                done = true;
            },() =>
            {
                done = true;
                isInputBirth = false;
            }
            );
        while(!done)
        {
            yield return 0;
        }

        yield return birthYear;
    }
    /// <summary>
    /// Dropdown handler that parses the selected option text as an integer. YearSelector fills that
    /// dropdown with plain year numbers.
    /// </summary>
    public void UpdateBirthYear(Dropdown dd)
    {
        Dropdown.OptionData item = dd.options[dd.value];
        Debug.Log("call UpdateBirthYear:" + item.text);
        this.birthYear = int.Parse(item.text);
    }
    public void UpdateBirthMonth(Dropdown dd)
    {
        Dropdown.OptionData item = dd.options[dd.value];
        Debug.Log("call UpdateBirthMonth:" + item.text);
        this.birthMonth = int.Parse(item.text);
    }
    /// <summary>
    /// Reads the current value of every child dropdown and ignores any not named DDMonth or DDYear.
    /// Setting isInputBirth last releases checkAge's wait.
    /// </summary>
    public void BirthSelectorOK()
    {
        Dropdown[] ddList = this.birthSelector.GetComponentsInChildren<Dropdown>();
        foreach(Dropdown dd in ddList)
        {
            Dropdown.OptionData item = dd.options[dd.value];
            if(dd.name == "DDMonth")
            {
                this.birthMonth = int.Parse(item.text);
                Debug.Log(item.text);
            }
            else if (dd.name == "DDYear") {
                this.birthYear = int.Parse(item.text);
                Debug.Log(item.text);
            }
            Debug.Log("search from Dropdown list");
        }

        VerboseLog("call BirthSelectorOK");
        isInputBirth = true;
    }

    /// <summary>
    /// Both values at -1 tell checkAge and buyItem that the user backed out.
    /// </summary>
    public void BirthSelectorCancel()
    {
        VerboseLog("call BirthSelectorCancel");
        this.birthYear = this.birthMonth = -1;
        this.isInputBirth = true;
    }

    /// <summary>
    /// Writes to the log only when isVerbosLog is set.
    /// </summary>
    void VerboseLog(object message)
    {
        if (isVerbosLog == true)
        {
            Debug.Log(message);
        }
    }


    // 課金用GameObjectチェック
    // なければリソースから作成する
    void createIabGameObject(){
        // The billing object is looked up by name. The new copy gets that same name and survives
        // scene loads, so later scenes find it instead of creating another.
        GameObject iabObj = GameObject.Find("InAppBilling");
        if (iabObj == null){
            iabObj = (GameObject)GameObject.Instantiate(iabPrefab);
            iabObj.name = "InAppBilling";
            GameObject.DontDestroyOnLoad(iabObj);
        }
    }

}
