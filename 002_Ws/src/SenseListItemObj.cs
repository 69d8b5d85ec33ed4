/*
 * One selectable sense row in a list. Setup stores the ids and flags, marks a fixed sense as
 * selected from the start, shows the category badge and lock, and fills the name, description,
 * rank icon and sense icon from MasterData and texture loaders. Clicks on the row are passed to
 * the notify target along with the row itself, and the owner drives selection through IsSelected
 * or SetForceSelected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Ws;

public class SenseListItemObj : MonoBehaviour, IPointerClickHandler {
	public enum Category {
		Base,
		Trainer,
		New,
	}


	public interface IEventNotify : IEventSystemHandler {
		void OnSensePlateClicked(SenseListItemObj itemObj);
	}


	private GameObject _notyfyTarget;

	private uint				_uniqueNo;
	private uint				_senseId;
	private Category			_category;
	private bool				_isFixSense;
	private bool				_isSelected;
	private bool				_isLocked;

	[SerializeField]
	private Image				_baseImage;
	[SerializeField]
	private GameObject			_selectFrame;
	[SerializeField]
	private Image				_senseIcon;
	[SerializeField]
	private Image				_rankIcon;
	[SerializeField]
	private Text				_nameText;
	[SerializeField]
	private Text				_explainText;
	[SerializeField]
	private List<GameObject>	_categoryList = new List<GameObject>();
	[SerializeField]
	private Image				_locakImage;


	public bool		IsSelected {
		get { return _isSelected; }
		set {
			// The frame is redrawn only when the value actually changes.
			if(_isSelected ^ value) {
				_isSelected = value;
				updateSelectFrame();
			}
		}
	}

	/// <summary>
	/// Sets the value and redraws the frame even if the value is unchanged.
	/// </summary>
	public void SetForceSelected(bool value) {
		_isSelected = value;
		updateSelectFrame();
	}

	public uint UniqueNo {
		get { return _uniqueNo; }
	}

	public uint SenseId {
		get { return _senseId; }
	}


	public void Setup(uint uniqueNo, uint senseId, Category cate, bool fixSense, bool fixLocked, GameObject notyfyObj = null) {
		_notyfyTarget = notyfyObj;

		_uniqueNo = uniqueNo;
		_senseId = senseId;
		_category = cate;
		_isFixSense = fixSense;
		_isSelected = fixSense;
		_isLocked = fixLocked;

		updateSelectFrame();

		// A fixed sense row turns off raycasting on its base image, so that image does not catch
		// pointer clicks.
		_baseImage.raycastTarget = !fixSense;
		// The lock image shows only for a fixed sense that is also locked.
		_locakImage.enabled = fixSense && _isLocked;

		// Badges are matched by object name, e.g. Category.Trainer turns on the child named
		// Category_Trainer and hides the rest.
		var sceneCate = "Category_"+cate;
		foreach(var categoryObj in _categoryList) {
			categoryObj.SetActive( categoryObj.name.CompareTo(sceneCate)==0 );
		}


		var mSense = MasterData.CardKnack[senseId];
		_nameText.text = mSense.CardKnackName;
		_explainText.text = ExMasterCardKnack.GetKnackDesc(mSense);

		var rankId = (CSDEF.SPSKILL.RANK)(int)mSense.CardKnackRank;
		TextureLoader.SkillRankIconAgent.ExecSprite((spr) => {
			ExtImage.SetSpriteAndEnabled(_rankIcon, spr);
		}, rankId);

		TextureLoader.SenseIconAgent.ExecSprite((spr) => {
			ExtImage.SetSpriteAndEnabled(_senseIcon, spr);
		}, senseId, CSDEF.KNACK.SIZE.SMALL, true);
	}

	void updateSelectFrame() {
		_selectFrame.SetActive(_isSelected);
	}


	void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
		GameObject target = _notyfyTarget;
		// Without a notify target that can handle IEventNotify, the click is ignored.
		if(ExecuteEvents.CanHandleEvent<IEventNotify>(target)) {
			ExecuteEvents.Execute<IEventNotify>(target, null, (ev, data)=> {
				ev.OnSensePlateClicked(this);
			});
		}
	}
}
