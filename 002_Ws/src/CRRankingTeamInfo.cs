/*
 * Holds the Text fields of one ranking row, which CRRankingBaseObj fills for each team.
 */
using UnityEngine;
using UnityEngine.UI;

public class CRRankingTeamInfo : MonoBehaviour
{
    public Text _txtDataRank;
    public Text _txtDataTeamName;
    public Text _txtDataWinPoint;
    public Text _txtDataWinCnt;
    public Text _txtDataDrawCnt;
    public Text _txtDataLoseCnt;
    public Text _txtDataGoalDiff;
}
