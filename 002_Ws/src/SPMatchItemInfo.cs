/*
 * Holds the icon image and the count text for one prize item of a special match; it is a plain
 * holder with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using static CSDEF;

/// <summary>
/// スペシャルマッチ・ガチャのアイテムアイコンの表示を制御する.
/// </summary>
public class SPMatchItemInfo : MonoBehaviour {

    /// <summary>当たりアイテムの表示用オブジェクト.</summary>
    public Image _imgItemIcon= null;

    /// <summary>当たりアイテム数は表示リテラル.</summary>
    public Text _txtItemNum = null;

    void Start ()
    {
    }

    void Update ()
    {
    }

}
