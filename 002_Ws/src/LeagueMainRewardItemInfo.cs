using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リーグメイン報酬情報Objクラス
/// </summary>
public class LeagueMainRewardItemInfo : MonoBehaviour
{
    /// <summary>報酬アイテムアイコン </summary>
    public Image _imgItemIcon;
    /// <summary>報酬アイテム数 </summary>
    public Text _txtItemNum;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
