/*
 * Controls the home screen: when the scene appears it shows the shared header and footer, the back
 * key and back button reset navigation to the SceneSelecter scene, and each menu button requests
 * its named scene as a forward step.
 */
using UnityEngine;
using Ws;

public class HomeController : MonoBehaviour, ISceneInfo.BackKey, IBackKeyMessage
{
    /// <summary>
    /// The back key is always accepted on this screen.
    /// </summary>
    bool ISceneInfo.BackKey.Enable()
    {
        return true;
    }

    void OnAppearSceneStart()
    {
        MenuManager.Instance.SetHeaderActive(true);
        MenuManager.Instance.SetFooterActive(true);
    }

    public void OnBackKeyRecieved()
    {
        OnBackButtonClicked();
    }

    /// <summary>
    /// Every menu move goes through here, so all of them push the same Ahead action with no
    /// parameters.
    /// </summary>
    private void changeNextScene(string sceneName)
    {
        var manager = SceneManager.Instance;
        manager.RequestScene(SceneManager.Action.Ahead, sceneName, null, false);
    }

    public void OnBackButtonClicked()
    {
        var manager = SceneManager.Instance;
        manager.RequestScene(SceneManager.Action.Reset, "SceneSelecter", null, false);
    }

    /// <summary>
    /// マッチ振分へ
    /// </summary>
    public void OnMatchMenuButtonClicked()
    {
        changeNextScene("MTHome");
    }

    /// <summary>
    /// カードメニューへ
    /// </summary>
    public void OnCardMenuButtonClicked()
    {
        changeNextScene("CardMenu");
    }

    /// <summary>
    /// ガチャへ
    /// </summary>
    public void  OnGachaMenuButtonClicked() {
		changeNextScene ("GachaMenu");
	}
	
	/// <summary>
	/// ショップへ
	/// </summary>
	public void OnShopMenuButtonClicked() {
		changeNextScene("ShopMenu");
	}
	
	/// <summary>
	/// その他へ
	/// </summary>
	public void OnOtherMenuButtonClicked() {
		changeNextScene("OtherMenu");
	}
}
