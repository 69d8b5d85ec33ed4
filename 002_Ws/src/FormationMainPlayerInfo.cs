/*
 * Holds inspector references for the player detail panel and has no logic of its own. The fields
 * form groups: position backgrounds, aptitude type markers with their value texts, level, grade
 * and experience texts, and three special-skill slots plus one team-skill slot. The sense area has
 * four slots. Slots one to three each pair an icon with a no-sense image, and slot four pairs one
 * with a lock image. Other scripts fill these fields in.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
public class FormationMainPlayerInfo: MonoBehaviour
{
	/// <summary>
	/// One background per position: FW, MF, DF, GK.
	/// </summary>
	public GameObject _objBgFw;
	public GameObject _objBgMf;
	public GameObject _objBgDf;
	public GameObject _objBgGk;
	public GameObject _objMainCardView;
	public GameObject _objAptitudeTop;
	/// <summary>
	/// Five type markers, each matched with a value text below.
	/// </summary>
	public GameObject _objTypePower;
	public GameObject _objTypeSpeed;
	public GameObject _objTypeTechnique;
	public GameObject _objTypeBalance;
	public GameObject _objTypeStamina;

	public Text _txtPlayerName;
	public Text _txtLabelGrade;
	public Text _txtGrade;
	public Text _txtLabelLevel;
	public Text _txtLevel;
	public Text _txtTotalParam;
	public Text _txtTypePower;
	public Text _txtTypeSpeed;
	public Text _txtTypeTechnique;
	public Text _txtTypeBalance;
	public Text _txtTypeStamina;
	public Text _txtLabelExp;
	public Text _txtNextExp;

	public Text _txtEpLevel;
	public Text _txtNextEpLevel;

	/// <summary>
	/// Each skill slot has a matching No object and, for special skills, a lock image.
	/// </summary>
	public GameObject _objSpSkill1;
	public GameObject _objSpSkill2;
	public GameObject _objSpSkill3;
	public GameObject _objTeamSkill1;

	public GameObject _objNoSpSkill1;
	public GameObject _objNoSpSkill2;
	public GameObject _objNoSpSkill3;
	public GameObject _objNoTeamSkill1;

	public Image _imgIconSpSkill1;
	public Image _imgIconSpSkill2;
	public Image _imgIconSpSkill3;
	public Image _imgLockSpSkill1;
	public Image _imgLockSpSkill2;
	public Image _imgLockSpSkill3;
	public Image _imgIconTeamSkill1;
	public Text _txtLabelSpSkill;
	public Text _txtSpSkillName1;
	public Text _txtSpSkillName2;
	public Text _txtSpSkillName3;
	public Text _txtLabelTeamSkill;
	public Text _txtTeamSkillName1;

	public GameObject _objSenseUnique;
	public GameObject _objSenseUniqueLockBase;
	public Image _imgIconSense1;
	public Image _imgBgSenseDetail1;
	public Image _imgIconSenseDetail1;
	public Image _imgIconNoSense1;
	public Image _imgIconSense2;
	public Image _imgBgSenseDetail2;
	public Image _imgIconSenseDetail2;
	public Image _imgIconNoSense2;
	public Image _imgIconSense3;
	public Image _imgBgSenseDetail3;
	public Image _imgIconSenseDetail3;
	public Image _imgIconNoSense3;
	public Image _imgIconSense4;
	public Image _imgBgSenseDetail4;
	public Image _imgIconSenseDetail4;
	/// <summary>
	/// Slot four has a lock image where the other slots have a no-sense image.
	/// </summary>
	public Image _imgIconSenseLock4;
	public Text _txtUniqueOpen;
	public Text _txtLabelSense;
	public Text _txtSenseName1;
	public Text _txtSenseDescription1;
	public Text _txtSenseName2;
	public Text _txtSenseDescription2;
	public Text _txtSenseName3;
	public Text _txtSenseDescription3;
	public Text _txtSenseName4;
	public Text _txtSenseDescription4;
	public Image _imgEmblemEp;
	public Slider _sldExp;


	/// <summary>
	/// Radar chart and rarity star components used by the panel.
	/// </summary>
	public RadarChartScript _objRadarChart;
	public RarityStar _rarityStar;


	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
