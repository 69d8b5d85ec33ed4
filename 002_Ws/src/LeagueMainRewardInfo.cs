using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リーグメイン報酬情報Objクラス
/// </summary>
public class LeagueMainRewardInfo : MonoBehaviour
{
    /// <summary>リスト親オブジェクト </summary>
    public GameObject _objLoopTop;
    /// <summary>順位 </summary>
    public Text _txtRank;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
