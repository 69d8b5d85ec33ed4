using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// カード順位情報Objクラス
/// </summary>
public class LeaguePlayerRankingInfo : MonoBehaviour
{
    /// <summary>
    /// 自分以外
    /// </summary>
    public GameObject _objOther;

    /// <summary>
    /// 自分
    /// </summary>
    public GameObject _objSelf;

    /// <summary>
    /// MVPアイコン
    /// </summary>
    public GameObject _objMvpIcon;

    /// <summary>カード </summary>
    public CardView _objCardView;
    /// <summary>エンブレム画像</summary>
    public Image _imgEmblemIcon;
    /// <summary> 順位 </summary>
    public Text _txtRank;
    /// <summary> カード名 </summary>
    public Text _txtCardName;
    /// <summary> カードLv </summary>
    public Text _txtCardLv;
    /// <summary> 勝ち点 得点/アシスト </summary>
    public Text _txtWinPoint;
    /// <summary> 獲得EP </summary>
    public Text _txtGetEp;
    /// <summary> 所属チーム名 </summary>
    public Text _txtTeamName;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
