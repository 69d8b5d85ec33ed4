/*
 * Holds the inspector-assigned parts of one difficulty plate: the three line objects, the cost
 * text, the plate image, four small item icons and the select button. Apart from returning the
 * icons as a list, it has no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;
using static CSDEF;

/// <summary>
/// スペシャルマッチ・ガチャの難易度プレートの表示を制御する.
/// </summary>
public class SPMatchDifficultInfo : MonoBehaviour {

    /// <summary>難易度プレートの表示用オブジェクト.</summary>
    public GameObject _objDifficult  = null;
    /// <summary>難易度プレートの表示用オブジェクト.</summary>
    public GameObject _objLineEasy   = null;
    /// <summary>難易度プレートの表示用オブジェクト.</summary>
    public GameObject _objLineNormal = null;
    /// <summary>難易度プレートの表示用オブジェクト.</summary>
    public GameObject _objLineHard   = null;
    /// <summary>必要GC数のDは表示リテラル.</summary>
    public Text _txtGcCost = null;
    /// <summary>スキルピース・アーマーピースのプレート.</summary>
    public Image _imgDifficult = null;

    /// <summary>難易度小アイコンの表示用オブジェクト.</summary>
    public Image _imgItemIcon1 = null;
    /// <summary>
    /// Icons 2 to 4 are the remaining slots in the same row of small icons as _imgItemIcon1.
    /// </summary>
    public Image _imgItemIcon2 = null;
    public Image _imgItemIcon3 = null;
    public Image _imgItemIcon4 = null;


    /// <summary>購入ボタン.</summary>
    public Button _btnSelectDifficult = null;

    /// <summary>
    /// 難易度小アイコンの表示用オブジェクト
    /// </summary>
    public List<Image> getImageItemIcons()
    {
        // Builds a new list on each call, in the fixed order 1 to 4; an unassigned slot shows up
        // as a null entry rather than being skipped.
        return new List<Image>(){
            _imgItemIcon1,_imgItemIcon2,_imgItemIcon3,_imgItemIcon4
        };
    }
    /// <summary>
    /// Start and Update are empty; no field is touched by this class at runtime.
    /// </summary>
    void Start ()
    {
    }

    void Update ()
    {
    }

}
