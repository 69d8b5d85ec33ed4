/*
 * Shows a card's fixed sense and up to three added sense slots. Setup uses the rarity's
 * MaxKnackNum to decide how many slots are usable, and draws the fixed sense with its limit-break
 * count and lock. Added senses are kept in two parallel arrays packed from the front, with 0
 * meaning empty, so adding fills the first gap and removing shifts later entries and their icons
 * forward. Slot clicks go to _notifyTarget as OnClickSensePlate with a zero-based index.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;
using static CSDEF;

public class SenseInfoPlate : MonoBehaviour {

	public const int MAX_ADD_SENSE_NUM = 3;

	private const int SENSE_LB_MAX = 5;

	public interface IEventNotify : IEventSystemHandler {
		void OnClickSensePlate(int index);
	}


	[SerializeField]
	private Image _fixSenseIcon;
	[SerializeField]
	private NumberPlate _fixSenseLbCnt;
	[SerializeField]
	private NumberPlate _fixSenseMaxLbCnt;
	[SerializeField]
	private GameObject _fixSenseLock;

	[SerializeField]
	private AppendSenseElm[] _senseElms = new AppendSenseElm[MAX_ADD_SENSE_NUM];

	[SerializeField]
	private GameObject _notifyTarget;

	private int _senseBoxNum;		// センス追加枠の数

	/// <summary>
	/// Sense id and unique number for a slot share the same index, and 0 marks an empty slot.
	/// </summary>
	private uint[] _senseIds	= new uint[MAX_ADD_SENSE_NUM];
	private uint[] _uniqueNo	= new uint[MAX_ADD_SENSE_NUM];





	public void Setup( uint fixSenseId, uint senseAddCnt, uint rarity) {
		var mRarity = MasterData.CardRarity[rarity];

		_senseBoxNum = (int)mRarity.MaxKnackNum;

		for( int i=0; i<MAX_ADD_SENSE_NUM; ++i ) {
			_senseElms[i].box.SetActive( i<_senseBoxNum );
		}

		_fixSenseLbCnt.SetDispNum( Util.Clamp((int)senseAddCnt, SENSE_LB_MAX) );
		_fixSenseMaxLbCnt.SetDispNum( SENSE_LB_MAX );
		// The lock stays visible until the added count reaches SENSE_LB_MAX.
		_fixSenseLock.SetActive( senseAddCnt < SENSE_LB_MAX );

		TextureLoader.SenseIconAgent.ExecSprite((spr)=> {
			ExtImage.SetSpriteAndEnabled(_fixSenseIcon, spr);
		}, fixSenseId, KNACK.SIZE.SMALL, true );
	}


/// <summary>入力制御初期化</summary>
	public void ResetSenseId() {
		for(int i = 0; i < MAX_ADD_SENSE_NUM; ++i) {
			_senseIds[i]	= 0;
			_uniqueNo[i]	= 0;

			ExtImage.SetSpriteAndEnabled(_senseElms[i].icon, null);
		}
	}

	public void AddSenseId(uint senseId, uint uniqueNo) {
		if(senseId==0) {
			return;
		}
		// Only usable slots are searched, so when all are taken the sense is not added.
		for(int i = 0; i < _senseBoxNum; ++i) {
			if(_senseIds[i]==0) {
				_senseIds[i]	= senseId;
				_uniqueNo[i]	= uniqueNo;
				TextureLoader.SenseIconAgent.ExecSprite((spr)=> {
					ExtImage.SetSpriteAndEnabled(_senseElms[i].icon, spr);
				}, senseId, KNACK.SIZE.SMALL, true );
				break;
			}
		}
	}

	public void RemoveSenseId(uint senseId, uint uniqueNo) {
		if(uniqueNo==0 || _senseBoxNum == 0) {
			return;
		}
		// Entries are matched by unique number, so two slots with the same sense id stay apart.
		// Example: removing B from A, B, C leaves A, C and an empty last slot.
		for(int i = _senseBoxNum - 1; i >= 0 ; --i) {
			if(_uniqueNo[i]==uniqueNo) {
				for(int j = i; j < _senseBoxNum-1; ++j) {
					_senseIds[j]	= _senseIds[j+1];
					_uniqueNo[j]	= _uniqueNo[j+1];

					ExtImage.SetSpriteAndEnabled(_senseElms[j].icon, _senseElms[j+1].icon.sprite);
				}
				_senseIds[_senseBoxNum-1]	= 0;
				_uniqueNo[_senseBoxNum-1]	= 0;

				ExtImage.SetSpriteAndEnabled( _senseElms[_senseBoxNum-1].icon, null);
				break;
			}
		}
	}

	public bool IsSenseFull() {
		// Slots are packed from the front, so the last usable slot is filled only when all of them
		// are.
		return _senseBoxNum>0 && _senseIds[_senseBoxNum-1] != 0;
	}


	public bool GetSenseIdAndUniqueNo(int index, out uint senseId, out uint uniqueNo) {
		senseId		= _senseIds[index];
		uniqueNo	= _uniqueNo[index];
		// index must be 0 to 2, or the array access throws.
		return senseId != 0;
	}


	void onClickSensePlate(int index) {
		// The log shows the slot number counted from one.
		Debug.LogFormat("センス{0}押下", index+1);

		var target = _notifyTarget;
		if(ExecuteEvents.CanHandleEvent<IEventNotify>(target)) {
			ExecuteEvents.Execute<IEventNotify>(target, null, (ev, data)=> {
				ev.OnClickSensePlate(index);
			});
		}

	}

	public void OnClickSense1() {
		onClickSensePlate(0);
	}

	public void OnClickSense2() {
		onClickSensePlate(1);
	}

	public void OnClickSense3() {
		onClickSensePlate(2);
	}


	/// <summary>
	/// Inspector pair of a slot's frame object and its icon image.
	/// </summary>
	[System.Serializable]
	private class AppendSenseElm {
		public GameObject box;
		public Image icon;
	}
}
