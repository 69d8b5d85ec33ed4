using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メールボックス項目情報.
/// </summary>
public class MailBoxItemInfo : MonoBehaviour
{
	/// <summary>
	/// 報酬名.
	/// </summary>
	public Text _txtItemName;

	/// <summary>
	/// 報酬数.
	/// </summary>
	public Text _txtItemNum;

	/// <summary>
	/// 受け取り期限.
	/// </summary>
	public Text _txtLimitTime;

	/// <summary>
	/// 説明テキスト.
	/// </summary>
	public Text _txtDescription;

	/// <summary>
	/// 受け取り日時.
	/// </summary>
	public Text _txtGetDate;

	/// <summary>
	/// 報酬アイコン画像.
	/// </summary>
	public Image _imgItemIcon;

	/// <summary>
	/// 受け取りボタン.
	/// </summary>
	public Button _btnGetButton;


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update(){
	}

}
