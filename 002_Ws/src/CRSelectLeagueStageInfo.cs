/*
 * Holds references to the text, image and button parts of one stage entry on the league selection
 * screen: time limit, match and victory counts, required points, team count, stage name, enemy
 * power, status badges, stage icon and the opening animation background.
 */
using Ws;
using AssetBundles;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CRSelectLeagueStageInfo : MonoBehaviour
{
	public GameObject	_objLimitTime;
	public GameObject	_objSelectButton;
	public GameObject	_objRewardButton;
	public Text			_txtLimitTime;
	public Text			_txtMatchNum;
	public Text			_txtVictoryCnt;
	public Text			_txtNeedGp;
	public Text			_txtTeamNum;
	public Text			_txtStageName;
	public Text			_txtEnemyPower;
	
	public Image		_imgNew;
	public Image		_imgRewardComplete;
	public Image		_imgChampionComplete;
	public Image		_imgStageIcon;

	public GameObject	_objLwfBgOpen;

	public GameObject	_objVictory;
}
