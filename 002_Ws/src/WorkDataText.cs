/*
 * On start, shows the work-data string at the serialized path in the nearest parent Text.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws.WorkData;

public class WorkDataText : MonoBehaviour {

	[SerializeField]
	private string path;
	private Text	text;

	void Start()
	{
		text = this.GetComponentInParent<Text>();
		text.text = Work.Instance.GetStr(this.path);
	}
}
