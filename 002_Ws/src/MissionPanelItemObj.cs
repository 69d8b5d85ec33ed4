/*
 * Drives one mission panel. Setup copies a LocalMissionData into fields and arranges the plate
 * sprite, reward text and icon. Depending on whether the mission is cleared, it then shows either
 * the progress area or the reward button. Clicks go through ExecuteEvents to the GameObject given
 * to Setup, and only when that object handles IEventNotify. Panel and hint clicks are sent only
 * for uncleared missions.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ws;

/// <summary>
/// ミッションパネルスクリプト
/// </summary>
//====================================================================================
public class MissionPanelItemObj : MonoBehaviour, IPointerClickHandler
{
	#region Member variable
	[SerializeField]
	private Image	_panelBase;
	[SerializeField]
	private Text	_missionText;

	[SerializeField]
	private Button	_successButton;

	[SerializeField]
	private GameObject	_progressRoot;
	[SerializeField]
	private Text	_progressText;
	[SerializeField]
	private Slider	_progressBar;

	[SerializeField]
	private Image	_hintImage;

	[SerializeField]
	private Image	_rewardIconImage;
	[SerializeField]
	private Text	_rewardNameText;
	[SerializeField]
	private Text	_rewardNumText;

	private GameObject	_notifyTarget;
	private uint		_localId;
	private uint		_missionId;
	private uint		_orderNo;
	private AcademyCommon.MissionCategory	_category;
	private bool		_isCleared;			//!< ミッション達成可能か

	private CSDEF.REWARD.CATE	_rewardCate1;
	private uint				_rewardCate2;
	private uint				_rewardCate3;
	private uint				_rewardNum;

	[System.Serializable]
	private class PlateSpriteElm
	{
		public Sprite	baseSpr;
		public string	name = string.Empty;
		public Color	hintCol = Color.white;
	}
	[SerializeField]
	private List<PlateSpriteElm>	_spriteList = new List<PlateSpriteElm>();
	#endregion

	#region property
	public uint LocalId {
		get {
			return _localId;
		}
	}

	public uint MissionId {
		get {
			return _missionId;
		}
	}

	public uint OrderNo {
		get {
			return _orderNo;
		}
	}

	public AcademyCommon.MissionCategory Category {
		get {
			return _category;
		}
	}
	#endregion

	#region Interface
	/// <summary>
	/// データをセットする
	/// </summary>
	/// <param name="data">UI描画データ</param>
	/// <param name="notifyTarget">指定に対して処理結果を通知する</param>
	public void Setup(AcademyCommon.LocalMissionData data, GameObject notifyTarget)
	{
		//	保管
		_notifyTarget = notifyTarget;
		_localId = data.localId;
		_missionId = data.missionId;
		_orderNo = data.order;
		_category = data.category;
		_missionText.text = data.explain;
		_isCleared = data.cleared;

		_rewardCate1 = data.rewardCate1;
		_rewardCate2 = data.rewardCate2;
		_rewardCate3 = data.rewardCate3;
		_rewardNum = data.rewardNum;

		//	パネル画像セット
		string panelName = string.IsNullOrEmpty(data.plateName) ? "normal" : data.plateName;
		Color hintCol = Color.white;
		PlateSpriteElm	spr = _spriteList.FirstOrDefault((e) => (string.Compare(e.name, panelName, true) == 0));
		if(spr != null) {
			_panelBase.sprite = spr.baseSpr;
			hintCol = spr.hintCol;
		}

		//	アイテム情報アレンジ
		_rewardNameText.text = ItemUtil.GetRewardName(_rewardCate1, _rewardCate2, _rewardCate3, 0, _rewardNum);
		_rewardNumText.text = string.Format("x{0}", _rewardNum);

		//	お金は「xn」表示は要らないので、非表示にする
		_rewardNumText.gameObject.SetActive(_rewardCate1 != CSDEF.REWARD.CATE.MONEY && _rewardNum != 0);

		//	報酬アイコン画像
		TextureLoader.IconAgent.ExecSprite((Sprite sprite) => {
			_rewardIconImage.SetSpriteAndEnabled(sprite);
		}, _rewardCate1, _rewardCate2, _rewardCate3);


		//	達成済みか
		if(data.cleared) {
			// ミッション項目達成済みの場合
			_progressRoot.SetActive(false);
			_progressText.text = string.Empty;
			_progressBar.value = 0;
			_hintImage.gameObject.SetActive(false);
			_hintImage.color = hintCol;
			_successButton.gameObject.SetActive(true);
		} else {
			// ミッション項目未達成の場合
			_progressRoot.SetActive(true);
			// With the gauge visible, progress 3 of 10 shows "3/10" and the bar takes
			// data.progressBar. Otherwise the text is fixed at "0/1" and the bar is 0.
			_progressText.text = data.gaugeVisible ? string.Format("{0}/{1}", data.progValue, data.progTotal) : "0/1";
			_progressBar.value = data.gaugeVisible ? data.progressBar : 0;
			// The hint icon appears only when there is hint text.
			_hintImage.gameObject.SetActive(!string.IsNullOrEmpty(data.hintText));
			_hintImage.color = hintCol;
			_successButton.gameObject.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// 通知用インターフェース
	/// </summary>
	public interface IEventNotify : IEventSystemHandler
	{
		/// <summary>
		/// Implemented by the notify target. Panel clicks, reward button clicks and hint icon
		/// clicks each arrive with the clicked panel.
		/// </summary>
		void OnClickMissionPanel(MissionPanelItemObj itemObj);
		void OnClickGetReward(MissionPanelItemObj itemObj);
		void OnClickHintIcon(MissionPanelItemObj itemObj);
	}

	#region MonoBehaviourImplementation
	/// <summary>
	/// ポインタークリック
	/// </summary>
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if(!_isCleared) {	//	ミッション未達成
			Debug.Log(string.Format("未達成ミッションパネルがクリックされた LocalId={0}", _localId));
			GameObject tg = _notifyTarget;
			if(ExecuteEvents.CanHandleEvent<IEventNotify>(tg)) {
				ExecuteEvents.Execute<IEventNotify>(tg, null, (target, data) => target.OnClickMissionPanel(this));
			}
		}
	}
	#endregion

	/// <summary>
	/// ミッション達成ボタンクリック
	/// </summary>
	public void OnSuccessButtonClicked()
	{
		// Unlike the other two handlers, this one does not check _isCleared. In Setup, the success
		// button is made active only for cleared missions.
		GameObject tg = _notifyTarget;
		if(ExecuteEvents.CanHandleEvent<IEventNotify>(tg)) {
			ExecuteEvents.Execute<IEventNotify>(tg, null, (target, data) => target.OnClickGetReward(this));
		}
	}

	/// <summary>
	/// ヒント表示ボタンクリック
	/// </summary>
	public void OnHintImageClicked()
	{
		if(!_isCleared) {
			GameObject tg = _notifyTarget;
			if(ExecuteEvents.CanHandleEvent<IEventNotify>(tg)) {
				ExecuteEvents.Execute<IEventNotify>(tg, null, (target, data) => target.OnClickHintIcon(this));
			}
		}
	}
}
