/*
 * Test scene handlers. Open and close start the appear or disappear transition on the WindowRoot
 * child and log the direction when it ends. Exit resets to SceneSelecter, next asks for
 * confirmation in a No/Yes dialog before resetting to Quariria, and back returns to the previous
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class SceneTest02Controller : MonoBehaviour {

	private Image windowImage;

	void Awake()
	{
		var trn = this.transform.FindChild("Canvas/Root/WindowRoot/Image/Image");
		if (trn)
		{
			windowImage = trn.GetComponent<Image>();
		}
	}
	//指定Transitionに対し、開閉を行うメソッド2つ
	private void onWindowActionComp(object sender, ITransitionEventArgs args)
	{
		Debug.Log("onWindowActionComp[" + (args.IsAppear() ? "Appear" : "Disappear") + "]");
	}
	public void onWindowOpen()
	{
		var trn = this.transform.FindChild("Canvas/Root/WindowRoot");
		if (trn != null)
		{
			ITransition 	trans = trn.GetComponent<ITransition>();
			trans.StartAppear(onWindowActionComp);
		}
	}
	public void onWindowClose()
	{
		var trn = this.transform.FindChild("Canvas/Root/WindowRoot");
		if (trn != null)
		{
			ITransition 	trans = trn.GetComponent<ITransition>();
			trans.StartDisappear(onWindowActionComp);
		}
	}
	//終了ボタンを押したらタイトルへ戻るメソッド
	public void onExitButtonClicked()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "SceneSelecter", null, false);
	}

	public void onNextButtonClicked()
	{
		SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(
			"シーンを終了し\n次シーンへ遷移してもよいですか？",
			DialogManager.TemplateType.NoYes,
			"終了確認",
			(id) => {
				// Only callback id 1 triggers the reset; any other id does nothing.
				if (id == 1)
				{
					SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Reset, "Quariria", null, false);
				}
			}
			,999, 0, DialogManager.SizeType.Default, null, null, null);
	}

	public void onBackButtonClicked()
	{
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Back);
	}
}
