/*
 * Shows the user's paid and free P&B amounts, each as x followed by the number. The object turns
 * itself off in Awake, and the plate turns it on and calls Setup only for paid gachas. Reflesh
 * rereads the user's totals from work data and updates both texts.
 */
using UnityEngine;
using UnityEngine.UI;

/* ----------------------------------------------------------------------------------- */
///  @class : GachaMenuPlatePBInfo
/* ----------------------------------------------------------------------------------- */
public class GachaMenuPlatePBInfo : MonoBehaviour
{

	/* ----------------------------------------------------------------------------------- */
	#region field
	[SerializeField] private Text _paidNumText = null;
	[SerializeField] private Text _freeNumText = null;
	public uint PaidPb { get; private set; }
	public uint FreePb { get; private set; }
	public uint TotalPb { get; private set; }

	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region public plop
	public void Setup()
	{
		Reflesh();
	}

	public void Reflesh()
	{
		var user = Ws.WorkData.Work.User;

		TotalPb = user.Pb;
		PaidPb = user.PaidPb;
		// The free amount is the total minus the paid part, computed with Ws.Util.USub.
		FreePb = Ws.Util.USub(TotalPb, PaidPb);
		updateNumText();
	}
	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region MonoBehaviour functions
	
	/* ----------------------------------------------------------------------------------- */
	private void Awake()
	{
		// Starts hidden until a plate activates it.
		gameObject.SetActive(false);
	}
	#endregion

	/* ----------------------------------------------------------------------------------- */
	#region Setup 初期化系処理

	/* ----------------------------------------------------------------------------------- */
	private void updateNumText()
	{
		_paidNumText.text = string.Format("x{0}", PaidPb);
		_freeNumText.text = string.Format("x{0}", FreePb);
	}
	#endregion
}
