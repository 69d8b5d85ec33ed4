/*
 * A test screen that logs every master card name to the console. It then writes a title string and
 * the ids and names of two fixed master cards into the TextResult label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ws;
using Ws.WorkData;
using Ws.WorkData.Common;
using Native = System.IntPtr;
using System.Text;
using UnityEngine.UI;

public class EvleraMasterTestController : MonoBehaviour {

	private Text t;

	// Use this for initialization
	void Start () {
		// Finds the label by object name, so Start must run before the load button is used.
		t = GameObject.Find ("TextResult").GetComponent<Text>();
	}
	
	public void OnClickedLoad()
	{
		StartCoroutine (OnClickedLoadForCoroutine());
	}

	public IEnumerator OnClickedLoadForCoroutine()
    {
		StringBuilder sb = new StringBuilder();
		// The string table is indexed by the key's GetHashCode, not by the key text.
		sb.Append (MasterData.String["EVLERA_TEST_2__TITLE".GetHashCode()].Value);

		// 全カードを出す
		MasterData.Card.GetKeys().ForEach(id => {
			Debug.Log(MasterData.Card[id].CardFullName);
        });

		// カード名、IDを表示
		MasterCard card1 = MasterData.Card[4];
		sb.Append ("<b>card id</b>: <color=red>" + card1.Id + "</color>\n");
		sb.Append ("card name: " + card1.CardFullName + "\n");
		sb.Append ("\n");

		sb.Append("card id: " + MasterData.Card[201].Id + "\n");
		sb.Append("card name: " + MasterData.Card[201].CardFullName + "\n");
		sb.Append("\n");

		t.text = sb.ToString ();
        yield return null;
    }
}
