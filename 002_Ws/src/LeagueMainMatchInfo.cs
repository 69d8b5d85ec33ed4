using UnityEngine;
using UnityEngine.UI;
using Ws;

/// <summary>
/// リーグメイン対戦情報Objクラス
/// </summary>
public class LeagueMainMatchInfo : MonoBehaviour
{
    /// <summary> 結果 WIN</summary>
    public GameObject _objWin;
    /// <summary> 結果 DRAW</summary>
    public GameObject _objDraw;
    /// <summary> 結果 LOSE</summary>
    public GameObject _objLose;
    /// <summary> リプレイOFF</summary>
    public GameObject _objReplayOff;
    /// <summary>リプレイON </summary>
    public GameObject _objReplayOn;
    /// <summary>秒 </summary>
    public Text _txtSec;
    /// <summary>日 </summary>
    public Text _txtDay;
    /// <summary>時間 </summary>
    public Text _txtTime;
    /// <summary> 相手チーム名</summary>
    public Text _txtTeamName;
    /// <summary> 相手チーム名結果(勝/分/負)</summary>
    public Text _txtResult;
    /// <summary> 相手エンブレム</summary>
    public Image _imgEmblem;
    /// <summary> リプレイボタン</summary>
    public Button _btnReplay;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
