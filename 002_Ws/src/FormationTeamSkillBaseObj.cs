/*
 * Builds a popup that lists the team skills of one deck, then loads the card images for that list.
 * loopItem clears the list and adds a row for each filled deck slot whose card has a team skill.
 * Each row gets the skill owner's details and, nested under it, an entry for each of the first 11
 * slots the skill targets. It stores the card views and user card ids per deckId, and
 * loopCardImage reads them, so loopItem must run first for that deckId. onClickOk stops the
 * coroutine kept in _loadCardCoroutine and hides the parent given to init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static CSDEF;
using Ws;
using UnityEngine;
using UnityEngine.UI;
using USnd;
using LocalCardData;

public class FormationTeamSkillBaseObj : MonoBehaviour {
	private Image _imgPopUpParent;
	public GameObject _objLoopTop;
	public GameObject _objLoopItem;
	public GameObject _objLoopItemTarget;
	public Text _txtTitle;
	public Text _txtOk;
	/// <summary>
	/// Lists for the deck being built; loopItem swaps in new ones on each call.
	/// </summary>
	private List<GameObject> _imgMainCard = new List<GameObject>();
	private List<ulong> _mainUserCardId = new List<ulong>();
	private List<GameObject> _imgTargetCard = new List<GameObject>();
	private List<ulong> _targetUserCardId = new List<ulong>();
	
	// 全デッキを保存
	private Dictionary<uint, List<GameObject>> _imgAllDeckMainCard = new Dictionary<uint, List<GameObject>>();
	private Dictionary<uint, List<ulong>> _allDeckMainUserCardId = new Dictionary<uint, List<ulong>>();
	private Dictionary<uint, List<GameObject>> _imgAllDeckTargetCard = new Dictionary<uint, List<GameObject>>();
	private Dictionary<uint, List<ulong>> _allDeckTargetUserCardId = new Dictionary<uint, List<ulong>>();
	
	/// <summary>
	/// onClickOk stops this coroutine when it is set.
	/// </summary>
	public Coroutine _loadCardCoroutine;		// ロードコルーチン格納

	/// <summary>
	/// True while loopCardImage is loading, so a second call made meanwhile returns at once and
	/// loads nothing.
	/// </summary>
	private bool _bLoadCard;
	
	void Start()
	{
	}
	
	public void init(Image parent)
	{
		_imgPopUpParent = parent;
	}
	
	public void loopItem(uint deckId)
	{
		// New lists are made instead of clearing the old ones, because the old lists stay stored
		// under an earlier deckId and clearing them would empty that entry.
		_imgMainCard = new List<GameObject>();
		_mainUserCardId = new List<ulong>();
		_imgTargetCard = new List<GameObject>();
		_targetUserCardId = new List<ulong>();
		// ページ内のボタンを生成
		foreach (Transform child in _objLoopTop.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		FormationData.DeckData deckData = FormationDataManager._dicAllDeckData[deckId];
		MasterFormation masterFormation = MasterData.Formation[deckData.FormationId];
		ReadOnlyCollection<CARD.ROLE> roles = masterFormation.GetPosRoles();
		List<ulong> userCardIds = deckData.DeckUserCardIds;

		foreach (ulong userCardId in userCardIds) {
			// A zero id is an empty slot and gets no row.
			if (userCardId == 0) {
				continue;
			}
			// ローカルデータ参照
			LocalCard targetLocalCard = LocalCardData.LocalCardData.localCardData[userCardId];
			// スキルあり
			if (targetLocalCard.MasterCardData.TeamSkillId > 0) {
				GameObject targetObj = Instantiate(_objLoopItem, _objLoopTop.transform, false);
				FormationTeamSkillCardInfo teamSkillCardInfo = targetObj.GetComponent<FormationTeamSkillCardInfo>();
				// 棟色
				teamSkillCardInfo._imgFrame.gameObject.SetActive(false);
				FormationDataManager.setRoleColor(teamSkillCardInfo._imgFrame, targetLocalCard.MasterCardData.PosCatId);
				
				// _imgMainCard and _mainUserCardId are filled together, so the same index means
				// the same card; loopCardImage relies on this.
				_imgMainCard.Add(teamSkillCardInfo._objCardView);
				_mainUserCardId.Add(targetLocalCard.UserCardId);
				MasterCardTeamSkill teaSkillMaster = MasterData.CardTeamSkill[targetLocalCard.MasterCardData.TeamSkillId];
				teamSkillCardInfo._txtPlayerName.text = targetLocalCard.MasterCardData.CardFullName;
				teamSkillCardInfo._txtSkillName.text = teaSkillMaster.TeamSkillName;
				teamSkillCardInfo._txtSkillDescription.text = teaSkillMaster.GetTeamSkillDesc();
				
				// スキルアイコンを表記
				Ws.TextureLoader.SkillRankIconAgent.ExecSprite((Sprite tex) => {
					teamSkillCardInfo._imgSkillIcon.SetSpriteAndEnabled(tex);
				}, teaSkillMaster.Rank);

				// Slot i is checked against roles[i], so userCardIds and roles need at least 11
				// entries; all targets from every skill go into one flat list, so a card hit by
				// two skills is listed twice.
				for (int i = 0; i < 11; i++) {
					if (userCardIds[i] > 0) {
						LocalCard roleTargetLocalCard = LocalCardData.LocalCardData.localCardData[userCardIds[i]];
						// The check gets the skill id, the owner's id and the slot's role, not the
						// target card's own id.
						if (LocalCardData.LocalCardData.checkTeamSkillTarget(targetLocalCard.MasterCardData.TeamSkillId, userCardId, roles[i])) {
							// 対象者を表記
							GameObject targetTeamSkillObj = Instantiate(_objLoopItemTarget, teamSkillCardInfo._objLoopTop.transform, false);
							FormationTeamSkillTargetCard targetTeamSkillCardInfo = targetTeamSkillObj.GetComponent<FormationTeamSkillTargetCard>();
							// 棟色
							targetTeamSkillCardInfo._imgFrame.gameObject.SetActive(false);
							FormationDataManager.setRoleColor(targetTeamSkillCardInfo._imgFrame, roleTargetLocalCard.MasterCardData.PosCatId);
							_imgTargetCard.Add(targetTeamSkillCardInfo._objCardView);
							_targetUserCardId.Add(roleTargetLocalCard.UserCardId);
						}
					}
				}
			}
		}

		// Each call builds fresh lists, which are stored for this deckId.
		_imgAllDeckMainCard[deckId] = _imgMainCard;
		_allDeckMainUserCardId[deckId] = _mainUserCardId;
		_imgAllDeckTargetCard[deckId] = _imgTargetCard;
		_allDeckTargetUserCardId[deckId] = _targetUserCardId;
	}
	
	/// <summary>
	/// Loads main card images first, then target images, one at a time, each waiting for the one
	/// before; a card is skipped while this object is inactive in the hierarchy, but the loop goes
	/// on.
	/// </summary>
	public IEnumerator loopCardImage(uint deckId) {
		if(!_bLoadCard){
			_bLoadCard = true;
			FormationDataManager fdm = new FormationDataManager();
			
			List<GameObject> targetMainCard = _imgAllDeckMainCard[deckId];
			List<ulong> targetMainCardId = _allDeckMainUserCardId[deckId];
			List<GameObject> targetTargetCard = _imgAllDeckTargetCard[deckId];
			List<ulong> targetTargetCardId = _allDeckTargetUserCardId[deckId];

			// メインカード
			for (int i = 0; i < targetMainCard.Count; i++) {
				LocalCard target = LocalCardData.LocalCardData.localCardData[targetMainCardId[i]];
				// Unity cannot start a coroutine on an inactive GameObject, so loading is skipped
				// rather than started.
				if (this.gameObject.activeInHierarchy){
					yield return StartCoroutine(fdm.getPlayerImage(targetMainCard[i], target.CardId, target.UserCardData.IsKira, CARD.SIZE.SMALL));
				}
			}
			
			// 対象カード
			for (int i = 0; i < targetTargetCard.Count; i++) {
				LocalCard target = LocalCardData.LocalCardData.localCardData[targetTargetCardId[i]];
				if (this.gameObject.activeInHierarchy){
					yield return StartCoroutine(fdm.getPlayerImage(targetTargetCard[i], target.CardId, target.UserCardData.IsKira, CARD.SIZE.SMALL));
				}
			}
			
			// Cleared only after both loops end.
			_bLoadCard = false;
		}
	}
	
	public void onClickOk()
	{
		AudioManager.Play(Ws.SoundManager.SE_CANCEL, -1f);
		// The null check covers the case where no loading coroutine was stored.
		if(_loadCardCoroutine != null) StopCoroutine(_loadCardCoroutine);
		// Needs init to have run first, or _imgPopUpParent is null.
		_imgPopUpParent.gameObject.SetActive(false);
	}
}
