/*
 * This dialog lets the user pick which stamp packs to show. On the first Init it collects pack ids
 * from initially owned stamps and from the user's stamp ids. It then creates one entry per pack
 * and waits for all the icons to load. Two dictionaries keyed by pack id hold the state.
 * _statePackBefore is the committed choice read by GetStatePack and IsFilter. _statePackAfter is
 * the pending choice edited by entry clicks and the All On/Off buttons. OK copies pending to
 * committed, while Cancel and the back key drop the edits. OpenPostProcess resets the entries and
 * the pending state to the committed one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SCDialogCategoryObj : DialogBase
{
	public GameObject content;
	public GameObject element;
	public GameObject buttonOn;
	public GameObject buttonOff;

	public GameObject TXT_SC__00005;
	public GameObject TXT_SC__00013;
	public GameObject TXT_SC__00012;
	public GameObject TXT_SYS__OK;
	public GameObject TXT_SYS__CANCEL;

	private Ws.TextInfo.List _TextInfoList;
	/// <summary>
	/// This lazily builds the map from text ids to label objects. It runs on first access, after
	/// the serialized fields are assigned, and the setter ignores any value.
	/// </summary>
	private Ws.TextInfo.List _textInfoList
	{
		get
		{
			if (_TextInfoList == null)
			{
				_TextInfoList = new Ws.TextInfo.List()
				{
					dic = new Dictionary<string, Ws.TextInfo.Replace>()
					{
						{
							SCDataManager.TXT_SYS__OK
							, new Ws.TextInfo.Replace()
							{
								id = SCDataManager.TXT_SYS__OK
								, obj = TXT_SYS__OK
							}
						}
						,
						{
							SCDataManager.TXT_SYS__CANCEL
							, new Ws.TextInfo.Replace()
							{
								id = SCDataManager.TXT_SYS__CANCEL
								, obj = TXT_SYS__CANCEL
							}
						}
						,
						{
							SCDataManager.TXT_SC__00005
							, new Ws.TextInfo.Replace()
							{
								id = SCDataManager.TXT_SC__00005
								, obj = TXT_SC__00005
							}
						}
						,
						{
							SCDataManager.TXT_SC__00013
							, new Ws.TextInfo.Replace()
							{
								id = SCDataManager.TXT_SC__00013
								, obj = TXT_SC__00013
							}
						}
						,
						{
							SCDataManager.TXT_SC__00012
							, new Ws.TextInfo.Replace()
							{
								id = SCDataManager.TXT_SC__00012
								, obj = TXT_SC__00012
							}
						}
					}
				};
			}
			return _TextInfoList;
		}
		set { }
	}

	private bool _isOpenOnce = false;

	private Dictionary<uint, SCDialogCategoryElementObj> _elements = new Dictionary<uint, SCDialogCategoryElementObj>();

	private Dictionary<uint, bool> _statePackBefore = new Dictionary<uint, bool>();
	private Dictionary<uint, bool> _statePackAfter = new Dictionary<uint, bool>();

	public override IEnumerator Init()
	{
		_textInfoList.Set();

		// パック順に表示しなければならない！
		uint packId = 0;
		// Entries are built only on the first open. Later opens reuse the same pack set, so packs
		// gained after that get no entry.
		if (_isOpenOnce == false)
		{
			// ベースチャットは最初から「初期所持」なので「所持刻印IDs」には含まれない
			foreach (Ws.MasterStamp msStamp in Ws.MasterData.Stamp.Where(msStamp => msStamp.HasInitially == true))
			{
				// Stamps of the same pack map to one pack id. The ContainsKey checks keep one key
				// per pack, with every pack starting on.
				packId = (uint)Ws.MasterData.StampPack[msStamp.Id].PackId;
				
				if (_statePackBefore.ContainsKey(packId) == false) _statePackBefore.Add(packId, true);
				if (_statePackAfter.ContainsKey(packId) == false) _statePackAfter.Add(packId, true);
			}

			if (Ws.WorkData.Work.User.StampIds.Count > 0)
			{
				// (ユーザが持つ刻印リストから作成する)
				foreach (Ws.WorkData.User.StampIdWork workStampId in Ws.WorkData.Work.User.StampIds)
				{
					packId = (uint)Ws.MasterData.StampPack[workStampId.Id].PackId;

					if (_statePackBefore.ContainsKey(packId) == false) _statePackBefore.Add(packId, true);
					if (_statePackAfter.ContainsKey(packId) == false) _statePackAfter.Add(packId, true);
				}
			}

			// Both dictionaries gain the same keys, so every committed key has an element and a
			// pending value.
			if (_statePackBefore.Count > 0)
			{
				List<Coroutine> coroutineList = new List<Coroutine>();
				foreach (KeyValuePair<uint, bool> pair in _statePackBefore)
				{
					GameObject obj = Instantiate(element, content.transform, false);

					var obj2 = obj.GetComponent<SCDialogCategoryElementObj>();
					// All the entry Init coroutines are started before any is awaited, so the icon
					// loads run side by side. Each entry's callback edits only the pending state.
					coroutineList.Add(StartCoroutine(obj2.Init(pair.Key,
						(uint id, bool isActive) =>
						{
							ChangeStatePack(id, isActive);
						})));
					_elements.Add(pair.Key, obj2);
				}

				if (coroutineList.Count > 0)
				{
					foreach (Coroutine coroutine in coroutineList)
					{
						// Yielding a Coroutine waits until it finishes. Ones that already finished
						// let the loop continue.
						yield return coroutine;
					}
				}
			}

			_isOpenOnce = true;
			// The template is deactivated only after all clones are made from it.
			element.SetActive(false);
		}

		// The dialog's own setup runs before the base Init.
		yield return StartCoroutine(base.Init());
	}

	public override IEnumerator OpenPostProcess()
	{
		if (_statePackBefore.Count > 0 && _statePackAfter.Count > 0)
		{
			foreach (KeyValuePair<uint, bool> pair in _statePackBefore)
			{
				// Entries and pending state are reset to the committed choice, so edits dropped by
				// a cancel don't reappear.
				_elements[pair.Key].SetActive(pair.Value);
				_statePackAfter[pair.Key] = pair.Value;
			}
		}

		// The entries are made visible one frame later.
		yield return 0;

		SetDispElements(true);
	}

	private void ChangeStatePack(uint packId, bool isActive)
	{
		// This edits only the pending state. Nothing is committed until OK.
		_statePackAfter[packId] = isActive;
	}

	public void OnClickButtonFilterAllOn()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);

		if (_statePackBefore.Count > 0 && _statePackAfter.Count > 0)
		{
			foreach (KeyValuePair<uint, bool> pair in _statePackBefore)
			{
				_statePackAfter[pair.Key] = true;

				_elements[pair.Key].SetActive(true);
			}
		}
	}

	public void OnClickButtonFilterAllOff()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_SWITCH);

		if (_statePackBefore.Count > 0 && _statePackAfter.Count > 0)
		{
			foreach (KeyValuePair<uint, bool> pair in _statePackBefore)
			{
				_statePackAfter[pair.Key] = false;

				_elements[pair.Key].SetActive(false);
			}
		}
	}

	public void OnClickButtonOK()
	{
		// Both dictionaries hold the same keys, so this copies every pending value over the
		// committed one.
		foreach (KeyValuePair<uint, bool> pair in _statePackAfter)
		{
			_statePackBefore[pair.Key] = pair.Value;
		}

		USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

		StartCoroutine(Close(false));

		// The entries are hidden at once while the Close coroutine runs.
		SetDispElements(false);
	}

	public void OnClickButtonCancel()
	{
		USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);
		
		StartCoroutine(Close(false));

		SetDispElements(false);
	}

	public void SetDispElements(bool isDisp)
	{
		if (_elements.Count > 0)
		{
			foreach (KeyValuePair<uint, SCDialogCategoryElementObj> pair in _elements)
			{
				pair.Value.SetDisp(isDisp);
			}
		}
	}

	public Dictionary<uint, bool> GetStatePack()
	{
		return _statePackBefore;
	}

	/// <summary>
	/// Returns true when at least one pack is switched off. With no packs, or all of them on, it
	/// returns false.
	/// </summary>
	public bool IsFilter()
	{
		bool isFilter = false;

		if(_statePackBefore.Count > 0)
		{
			foreach(KeyValuePair<uint, bool> pair in _statePackBefore)
			{
				if(pair.Value == false)
				{
					isFilter = true;
					break;
				}
			}
		}

		return isFilter;
	}

	/// <summary>
	/// The back key acts like Cancel and discards pending edits.
	/// </summary>
	protected override void OnBackKey()
	{
		OnClickButtonCancel();
	}
}
