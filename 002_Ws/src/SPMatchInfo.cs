/*
 * Holds references to the UI parts of one special match information panel: sale-period and
 * next-start displays, shadow, campaign button, announcement and guerrilla images, normal and last
 * opening animations, title and time texts, and the announcement image button. Every field is
 * public and starts null, and the class itself runs no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using static CSDEF;

/// <summary>
/// スペシャルマッチ情報表示制御を行う.
/// スキルピースガチャとアーマーピースガチャのそれぞれの初期化を行う.
/// </summary>
public class SPMatchInfo : MonoBehaviour {

    /// <summary>販売期間予定の配置.</summary>
    public GameObject _objLimitTime = null;
    /// <summary>次開始は予定の配置.</summary>
    public GameObject _objNextTime = null;

    /// <summary>シャドウプレート.</summary>
    public GameObject _objShadow = null;

    /// <summary>キャンペーンボタン.</summary>
    public GameObject _objCampaign = null;

    /// <summary>告知画像を設置.</summary>
    public GameObject _objSkillMatchImage = null;
    /// <summary>ゲリラガチャ告知画像.</summary>
    public GameObject _objGuerrillaMatchImage = null;

    /// <summary>開始演出・通常.</summary>
    public GameObject _objOpenAnime = null;
    /// <summary>最後の演出・特別.</summary>
    public GameObject _objLastOpenAnime = null;

    /// <summary>ガチャのタイトル表示テキスト.</summary>
    public Text _txtTitle = null;

    /// <summary>販売終了までの残り時間.</summary>
    public Text _txtLimitTime = null;
    /// <summary>次開始までの残り時間.</summary>
    public Text _txtNextTime = null;

    /// <summary>告知画像.</summary>
    public Image _imgSkillMatch = null;

    /// <summary>告知画像ボタン.</summary>
    public Button _btnSkillMatch = null;


    /// <summary>
    /// Start and Update are empty, so none of the fields above are read or written here.
    /// </summary>
    void Start ()
    {
    }

    void Update ()
    {
    }

}
