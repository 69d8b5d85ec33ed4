/*
 * Holds the card view and frame of one team skill target entry.
 */
using UnityEngine;
using UnityEngine.UI;


public class FormationTeamSkillTargetCard : MonoBehaviour {
	public GameObject _objCardView;
	public Image _imgFrame;

}
