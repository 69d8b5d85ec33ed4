/// <summary>
/// BackScene requests a Back action from the scene manager, and the back key is always enabled.
/// </summary>
public class OtherMenuController : UnityEngine.MonoBehaviour, Ws.ISceneInfo.BackKey
{
    bool Ws.ISceneInfo.BackKey.Enable() { return true; }

	/// <summary>
	/// その他トップへ戻る.
	/// </summary>
	public void BackScene()
	{
		Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Back);
	}
}
