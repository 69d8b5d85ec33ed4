using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リーグメイン順位情報Objクラス
/// </summary>
public class LeagueMainRankingInfo : MonoBehaviour
{
    /// <summary>Other</summary>
    public GameObject _objOther;

    /// <summary>MyTeam</summary>
    public GameObject _objMyTeam;

    /// <summary>サポート画像</summary>
    public Image _imgSupport;
    /// <summary>エンブレム画像</summary>
    public Image _imgEmblem;
    /// <summary>順位</summary>
    public Text _txtRank;
    /// <summary>チーム名</summary>
    public Text _txtTeamName;
    /// <summary>勝ち点</summary>
    public Text _txtWinPoint;
    /// <summary>勝利</summary>
    public Text _txtWin;
    /// <summary>引き分け</summary>
    public Text _txtDraw;
    /// <summary>敗北</summary>
    public Text _txtLose;
    /// <summary>得点</summary>
    public Text _txtGetPoint;
    /// <summary>失点</summary>
    public Text _txtLostPoint;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
