/*
 * Drives the stamp deck edit screen. It copies the user's saved deck into two slot maps numbered
 * from 1, lets drag-and-drop callbacks from the slot objects edit only the working copy, and sends
 * that copy to the server on save. _deckBefore holds the last saved state and _deckAfter the
 * edited state; comparing them decides whether the save button is enabled and whether leaving asks
 * for confirmation. Init must run first, since it creates the category dialog that
 * GetOwnStampIdDic reads for pack filtering and builds the slot objects that the drop handlers
 * reset. A flag per button blocks repeated taps while the matching coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stamp deck edit screen.
/// </summary>
public class SCTopBaseObj : MonoBehaviour, IDisposable, Ws.IBackKeyMessage
{
	private Ws.TextInfo.List _TextInfoList;
	/// <summary>
	/// Built once on first read with the three text ids this screen shows in dialogs; assignments
	/// through the setter are discarded.
	/// </summary>
	private Ws.TextInfo.List _textInfoList
	{
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new Ws.TextInfo.List {
					dic = new Dictionary<string, Ws.TextInfo.Replace> {
						{ "TXT_SC__00015", new Ws.TextInfo.Replace { id = "TXT_SC__00015", obj = null} },
						{ "TXT_SC__00006", new Ws.TextInfo.Replace { id = "TXT_SC__00006", obj = null} },
						{ "TXT_SC__00014", new Ws.TextInfo.Replace { id = "TXT_SC__00014", obj = null} }
					}
				};
			}
			return _TextInfoList;
		}
		set
		{
		}
	}

	public GameObject elementDeck;
	public GameObject contentDeck;
	public SCTopStampScrollView scrollView;
	public GameObject buttonSave;
	public GameObject buttonBack;
	public GameObject buttonFilterOff;
	public GameObject buttonFilterOn;

	private GameObject _dialogCategoryObj;
	private SCDialogCategoryObj _dialogCategory;

	/// <summary>
	/// Deck as last saved, slot number (from 1) to stamp id; overwritten from _deckAfter after a
	/// save completes.
	/// </summary>
	private Dictionary<uint, uint> _deckBefore = new Dictionary<uint, uint>();
	/// <summary>
	/// Working copy edited by the drop handlers; it keeps the same slot keys as _deckBefore,
	/// because the handlers only replace values of slots that already exist, and IsChangeDeck
	/// relies on that.
	/// </summary>
	private Dictionary<uint, uint> _deckAfter = new Dictionary<uint, uint>();
	/// <summary>
	/// One element object per slot, cloned by ResetDeck from the elementDeck template.
	/// </summary>
	private Dictionary<uint, SCTopStampElementDeckObj> _deck = new Dictionary<uint, SCTopStampElementDeckObj>();

	/// <summary>
	/// Each guard stays true while its coroutine runs, so a second tap does nothing.
	/// </summary>
	private bool _isClickButtonSave = false;
	private bool _isClickButtonBack = false;
	private bool _isClickButtonCategory = false;

	/// <summary>
	/// Init this instance.
	/// </summary>
	public IEnumerator Init()
	{
		yield return StartCoroutine(SetDialogCategory());

		// The template is switched on while clones are made so that Instantiate copies it active;
		// it is hidden again below so only the clones show.
		this.elementDeck.GetComponent<CanvasGroup>().alpha = 0f;
		this.elementDeck.SetActive(true);

		List<Coroutine> coroutineList = new List<Coroutine>();

		// Slots are numbered from 1 so that 0 can mean "not in the deck" in UpdateDeckFromOwn and
		// UpdateDeckFromDeck.
		uint index = 1;
		foreach (uint stampId in Ws.WorkData.Work.User.StampDeck.GetStampIds())
		{
			_deckBefore.Add(index, stampId);
			_deckAfter.Add(index, stampId);

			++index;
		}
		// Both coroutines start at once and run side by side; the loop below waits for each to
		// finish.
		coroutineList.Add(StartCoroutine(ResetDeck()));
		coroutineList.Add(StartCoroutine(ResetOwn()));

		if (coroutineList.Count > 0)
		{
			foreach (Coroutine coroutine in coroutineList)
			{
				yield return coroutine;
			}
		}

		this.elementDeck.GetComponent<CanvasGroup>().alpha = 0f;
		this.elementDeck.SetActive(false);

		SetButtonFilter(_dialogCategory.IsFilter());

		// Started without waiting: the polling loop keeps running for as long as this object runs
		// coroutines.
		StartCoroutine(UpdateObj());
	}

	/// <summary>
	/// Resets the deck.
	/// </summary>
	/// <returns>The deck.</returns>
	private IEnumerator ResetDeck()
	{
		List<Coroutine> coroutineList = new List<Coroutine>();

		foreach (KeyValuePair<uint, uint> pair in _deckAfter)
		{
			// A slot object is reused when the slot already has one, so a repeat call only
			// reinitialises it.
			if (!_deck.ContainsKey(pair.Key))
			{
				GameObject stampObj = Instantiate(this.elementDeck, this.contentDeck.transform, false) as GameObject;
				_deck.Add(pair.Key, stampObj.GetComponent<SCTopStampElementDeckObj>());
			}
			// Each slot gets two drop callbacks: one for a stamp dragged from the owned list and
			// one for a stamp dragged from another slot.
			coroutineList.Add(StartCoroutine(_deck[pair.Key].Init(
				pair.Key,
				pair.Value,
				delegate(uint deckIndex, uint stampId)
				{
					UpdateDeckFromOwn(deckIndex, stampId);
				},
				delegate(uint deckIndex, uint stampId)
				{
					UpdateDeckFromDeck(deckIndex, stampId);
				}
			)));
		}

		if (coroutineList.Count > 0)
		{
			foreach (Coroutine coroutine in coroutineList)
			{
				yield return coroutine;
			}
		}
	}

	/// <summary>
	/// Resets the own.
	/// </summary>
	/// <returns>The own.</returns>
	private IEnumerator ResetOwn()
	{
		List<Coroutine> coroutineList = new List<Coroutine>();

		Dictionary<uint, bool> stampIdDic = GetOwnStampIdDic();
		coroutineList.Add(StartCoroutine(this.scrollView.Init(stampIdDic)));

		if (coroutineList.Count > 0)
		{
			foreach (Coroutine coroutine in coroutineList)
			{
				yield return coroutine;
			}
		}
	}

	/// <summary>
	/// Gets the own stamp identifier dic.
	/// </summary>
	/// <returns>The own stamp identifier dic.</returns>
	private Dictionary<uint, bool> GetOwnStampIdDic()
	{
		// Pack id to whether the category filter shows that pack; every pack id looked up below
		// must be present, or the dictionary indexer throws.
		Dictionary<uint, bool> statePack = _dialogCategory.GetStatePack();

		Dictionary<uint, bool> stampIdDic = new Dictionary<uint, bool>();
		// Stamps owned from the start and stamps the user acquired are both listed; each id must
		// occur once across the two, as Add throws on a repeated key. The bool marks whether the
		// stamp is in the edited deck.
		foreach (Ws.MasterStamp msStamp in Ws.MasterData.Stamp.Where(msStamp => msStamp.HasInitially == true))
		{
			if (statePack[(uint)Ws.MasterData.StampPack[msStamp.Id].PackId] == true)
			{
				stampIdDic.Add((uint)msStamp.Id, _deckAfter.ContainsValue((uint)msStamp.Id));
			}
		}
		foreach (Ws.WorkData.User.StampIdWork stampIdWork in Ws.WorkData.Work.User.StampIds)
		{
			if (statePack[(uint)Ws.MasterData.StampPack[stampIdWork.Id].PackId] == true)
			{
				stampIdDic.Add(stampIdWork.Id, _deckAfter.ContainsValue(stampIdWork.Id));
			}
		}

		return stampIdDic;
	}

	/// <summary>
	/// Sets the dialog category.
	/// </summary>
	/// <returns>The dialog category.</returns>
	public IEnumerator SetDialogCategory()
	{
		AssetBundles.AssetBundleLoadAssetOperation asyncObj = Ws.AsBundleManager.LoadAssetAsync(SCDataManager.BUNDLE_PATH_SC_BASE, SCDataManager.ASSET_SC_DIALOG_CATEGORY, typeof(GameObject));
		if (asyncObj != null)
		{
			yield return asyncObj;

			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if (prefab != null)
			{
				if (!prefab.GetComponent<CanvasGroup>())
				{
					prefab.AddComponent<CanvasGroup>();
				}
				// Alpha is set on the loaded prefab before instancing, so the dialog stays
				// invisible while its Init runs and is shown only afterwards.
				prefab.GetComponent<CanvasGroup>().alpha = 0f;

				_dialogCategoryObj = Instantiate(prefab, transform, false) as GameObject;

				_dialogCategory = _dialogCategoryObj.GetComponent<SCDialogCategoryObj>();
				if (_dialogCategory != null)
				{
					yield return StartCoroutine(_dialogCategory.Init());
				}

				_dialogCategoryObj.GetComponent<CanvasGroup>().alpha = 1f;
			}

			// The bundle is released once the instance exists; if the load operation is null,
			// nothing is created and _dialogCategory stays null.
			Ws.AsBundleManager.UnloadAssetBundle(SCDataManager.BUNDLE_PATH_SC_BASE);
		}
	}

	/// <summary>
	/// Determines whether this instance is change deck.
	/// </summary>
	/// <returns><c>true</c> if this instance is change deck; otherwise, <c>false</c>.</returns>
	private bool IsChangeDeck()
	{
		bool isChange = false;
		foreach (KeyValuePair<uint, uint> pair in _deckAfter)
		{
			// Stops at the first slot whose stamp differs from the saved one; a pure reorder of
			// the same stamps counts as a change.
			if (_deckBefore[pair.Key] != pair.Value)
			{
				isChange = true;
				break;
			}
		}
		return isChange;
	}

	/// <summary>
	/// Updates the object.
	/// </summary>
	/// <returns>The object.</returns>
	public IEnumerator UpdateObj()
	{
		while(true)
		{
			// Checked every half second rather than on each edit; the save button is enabled only
			// when the deck differs and no save is in progress.
			yield return new WaitForSeconds(0.5f);

			if (_isClickButtonSave == false && IsChangeDeck())
			{
				buttonSave.GetComponent<ButtonAction>().SetEnableRepeat(true);
			}
			else
			{
				buttonSave.GetComponent<ButtonAction>().SetEnableRepeat(false);
			}
		}
	}

	/// <summary>
	/// Raises the click button save event.
	/// </summary>
	public void OnClickButtonSave()
	{
		// Ignored while more than one touch is down.
		if (WSCCommon.GetTouchCount() > 1)
		{
			return;
		}

		if (!_isClickButtonSave)
		{
			// The flag stays set until SaveDeck finishes, which also keeps UpdateObj from
			// re-enabling the button meanwhile.
			_isClickButtonSave = true;
			this.buttonSave.GetComponent<ButtonAction>().SetEnableRepeat(false);
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK, -1f);
			StartCoroutine(SaveDeck());
		}
	}

	/// <summary>
	/// Saves the deck.
	/// </summary>
	/// <returns>The deck.</returns>
	private IEnumerator SaveDeck()
	{
		// The array length follows the user's saved deck; position i takes slot i+1 from the
		// edited copy, or the saved id if that slot is missing. Example: saved [10,20,30] and
		// edited {1:20,2:10,3:30} send [20,10,30].
		uint[] stampIds = new uint[Ws.WorkData.Work.User.StampDeck.GetStampIds().Count];
		int index = 0;
		foreach (uint stampId in Ws.WorkData.Work.User.StampDeck.GetStampIds())
		{
			if (_deckAfter.ContainsKey((uint)(index + 1)))
			{
				stampIds[index] = _deckAfter[(uint)(index + 1)];
			}
			else
			{
				stampIds[index] = stampId;
			}
			++index;
		}

		yield return StartCoroutine(Ws.Net.WebApiManager.Request<Ws.Net.User.SetStampDeck>(new Ws.Net.User.SetStampDeck() { StampIds = stampIds }, true, true));
		
		// Shown once the request coroutine returns; the code then waits until the player closes
		// it.
		SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(_textInfoList.dic["TXT_SC__00015"].str, Ws.DialogManager.TemplateType.OkOnly);
		yield return new WaitWhile(() => SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());

		// Committing the edit into the saved copy makes IsChangeDeck false, so the save button
		// stays off and leaving no longer asks for confirmation.
		foreach (KeyValuePair<uint, uint> pair in _deckAfter)
		{
			_deckBefore[pair.Key] = pair.Value;
		}
		UpdateFrame();

		this.buttonSave.GetComponent<ButtonAction>().SetEnableRepeat(false);
		this._isClickButtonSave = false;
	}

	/// <summary>
	/// Updates the frame.
	/// </summary>
	public void UpdateFrame()
	{
		// Rebuilds the in-deck flags so the owned list marks the stamps the edited deck now holds.
		Dictionary<uint, bool> stampIdDic = GetOwnStampIdDic();
		this.scrollView.ResetFrame(stampIdDic);
	}

	/// <summary>
	/// Raises the click button back event.
	/// </summary>
	public void OnClickButtonBack()
	{
		if (!_isClickButtonBack)
		{
			_isClickButtonBack = true;
			this.buttonBack.GetComponent<ButtonAction>().SetEnableRepeat(false);
			MainHomeBaseObj.IsShowMenuDefault = true;
			USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL, -1f);
			StartCoroutine(SceneBack());
		}
	}

	/// <summary>
	/// Scenes the back.
	/// </summary>
	/// <returns>The back.</returns>
	private IEnumerator SceneBack()
	{
		// Defaults to Ok so an unchanged deck leaves at once without a dialog.
		int result = (int)MessageDialog.ButtonIndex.Ok;
		if (IsChangeDeck())
		{
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(_textInfoList.dic["TXT_SC__00006"].str, Ws.DialogManager.TemplateType.CancelOk,
				_textInfoList.dic["TXT_SC__00014"].str,
				delegate(int id)
				{
					// Stores the pressed button; it is read only after the dialog is no longer
					// active.
					result = id;
				});
			yield return new WaitUntil(() => !SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
		}

		if (result == (int)MessageDialog.ButtonIndex.Ok)
		{
			SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene(Ws.SceneManager.Action.Back);
		}
		else
		{
			// On cancel the guard and button are restored so the player can press back again.
			this._isClickButtonBack = false;
			this.buttonBack.GetComponent<ButtonAction>().SetEnableRepeat(true);
		}
	}

	/// <summary>
	/// Raises the click button footer event.
	/// </summary>
	/// <param name="sceneName">Next scene name.</param>
	/// <param name="callback">Callback.</param>
	public void OnClickButtonFooter(string sceneName, Action<bool> callback)
	{
		StartCoroutine(ExecOnClickButtonFooter(sceneName, callback));
	}

	/// <summary>
	/// Execs the on click button footer.
	/// </summary>
	/// <returns>The on click button footer.</returns>
	private IEnumerator ExecOnClickButtonFooter(string sceneName, Action<bool> callback)
	{
		// Same confirmation as SceneBack, but the answer goes back to the caller, which decides
		// whether to change scene: true when the deck is unchanged or Ok was pressed.
		int result = (int)MessageDialog.ButtonIndex.Ok;
		if (IsChangeDeck())
		{
			SingletonMonoBehaviour<Ws.DialogManager>.Instance.ShowDialog(_textInfoList.dic["TXT_SC__00006"].str, Ws.DialogManager.TemplateType.CancelOk,
				_textInfoList.dic["TXT_SC__00014"].str,
				delegate(int id)
				{
					result = id;
				});
			yield return new WaitUntil(() => !SingletonMonoBehaviour<Ws.DialogManager>.Instance.IsActive());
		}

		if (result == (int)MessageDialog.ButtonIndex.Ok)
		{
			callback(true);
		}
		else
		{
			callback(false);
		}
	}

	/// <summary>
	/// Raises the click category event.
	/// </summary>
	public void OnClickCategory()
	{
		if (WSCCommon.GetTouchCount() > 1)
		{
			return;
		}

		if (!_isClickButtonCategory)
		{
			_isClickButtonCategory = true;
			// Only the filter button currently shown is disabled; SetButtonFilter shows one of the
			// two at a time.
			if (this.buttonFilterOff.activeInHierarchy)
			{
				this.buttonFilterOff.GetComponent<ButtonAction>().SetEnableRepeat(false);
			}
			if (this.buttonFilterOn.activeInHierarchy)
			{
				this.buttonFilterOn.GetComponent<ButtonAction>().SetEnableRepeat(false);
			}
			USnd.AudioManager.Play(Ws.SoundManager.SE_OK, -1f);
			StartCoroutine(Category());
		}
	}

	/// <summary>
	/// Category this instance.
	/// </summary>
	private IEnumerator Category()
	{
		yield return StartCoroutine(_dialogCategory.Open(true));
		// The dialog object being deactivated is taken as the dialog closing; the owned list is
		// then rebuilt with the new filter.
		yield return new WaitWhile(() => _dialogCategoryObj.activeInHierarchy == true);

		Dictionary<uint, bool> stampIdDic = GetOwnStampIdDic();
		yield return StartCoroutine(this.scrollView.Reset(stampIdDic));
		
		if (this.buttonFilterOff.activeInHierarchy)
		{
			this.buttonFilterOff.GetComponent<ButtonAction>().SetEnableRepeat(true);
		}
		if (this.buttonFilterOn.activeInHierarchy)
		{
			this.buttonFilterOn.GetComponent<ButtonAction>().SetEnableRepeat(true);
		}
		SetButtonFilter(_dialogCategory.IsFilter());

		_isClickButtonCategory = false;
	}

	/// <summary>
	/// Sets the button filter.
	/// </summary>
	/// <param name="isFilter">If set to <c>true</c> is filter.</param>
	private void SetButtonFilter(bool isFilter)
	{
		if (isFilter)
		{
			this.buttonFilterOff.SetActive(false);
			this.buttonFilterOn.SetActive(true);
		}
		else
		{
			this.buttonFilterOff.SetActive(true);
			this.buttonFilterOn.SetActive(false);
		}
	}

	/// <summary>
	/// Updates the deck from own.
	/// </summary>
	/// <param name="deckIndexDrop">Deck index drop.</param>
	/// <param name="stampIdDrag">Stamp identifier drag.</param>
	public void UpdateDeckFromOwn(uint deckIndexDrop, uint stampIdDrag)
	{
		uint stampIdDrop = _deckAfter[deckIndexDrop];

		// Stays 0 if the dragged stamp is not in the deck; slot keys start at 1, so 0 is never a
		// real slot.
		uint stampIndexDeckTo = 0;
		if (_deckAfter.ContainsValue(stampIdDrag) == true)
		{
			// The search runs before the drop slot is overwritten, otherwise it would find the
			// drop slot itself.
			foreach (KeyValuePair<uint, uint> pair in _deckAfter)
			{
				if (stampIdDrag == pair.Value)
				{
					stampIndexDeckTo = pair.Key;
					break;
				}
			}
		}

		_deckAfter[deckIndexDrop] = stampIdDrag;
		StartCoroutine(_deck[deckIndexDrop].Reset(deckIndexDrop, stampIdDrag));
		// When the stamp was already in another slot, the two slots swap. Example: deck
		// {1:10,2:20,3:30}, stamp 30 dropped on slot 1 gives {1:30,2:20,3:10}; stamp 40 dropped on
		// slot 1 gives {1:40,2:20,3:30} and 10 leaves the deck.
		if (stampIndexDeckTo > 0)
		{
			_deckAfter[stampIndexDeckTo] = stampIdDrop;
			StartCoroutine(_deck[stampIndexDeckTo].Reset(stampIndexDeckTo, stampIdDrop));
		}
		// The owned list is refreshed because the set of stamps in the deck may have changed.
		UpdateFrame();
	}

	/// <summary>
	/// Updates the deck from deck.
	/// </summary>
	/// <param name="deckIndexDrop">Deck index drop.</param>
	/// <param name="stampIdDrag">Stamp identifier drag.</param>
	public void UpdateDeckFromDeck(uint deckIndexDrop, uint stampIdDrag)
	{
		// Finds the slot the stamp was dragged from; if none matches, 0 remains and the
		// ContainsKey check below skips the swap, since no slot is 0.
		uint deckIndexDrag = 0;
		foreach (KeyValuePair<uint, uint> pair in _deckAfter)
		{
			if (pair.Value == stampIdDrag)
			{
				deckIndexDrag = pair.Key;
				break;
			}
		}

		if (_deckAfter.ContainsKey(deckIndexDrag) == true)
		{
			// Plain swap of the two slots; the owned list is not refreshed because the set of
			// stamps in the deck is unchanged.
			uint stampIdDrop = _deckAfter[deckIndexDrop];
			_deckAfter[deckIndexDrop] = stampIdDrag;
			_deckAfter[deckIndexDrag] = stampIdDrop;
			StartCoroutine(_deck[deckIndexDrop].Reset(deckIndexDrop, stampIdDrag));
			StartCoroutine(_deck[deckIndexDrag].Reset(deckIndexDrag, stampIdDrop));
		}
	}

	/// <summary>
	/// Dispose this instance.
	/// </summary>
	public void Dispose()
	{
		// _dialogCategory is null when SetDialogCategory created nothing.
		if (_dialogCategory != null)
		{
			_dialogCategory.Delete();
		}
	}

	/// <summary>
	/// On back key recieved.
	/// </summary>
	void Ws.IBackKeyMessage.OnBackKeyRecieved()
	{
		// The back key follows the same path as the on-screen back button, including the
		// unsaved-changes prompt.
		OnClickButtonBack();
	}
}
