/*
 * Scene controller that enables the back key and goes back through the scene manager.
 */
using UnityEngine;
using Ws;

public class ShopMenuController : MonoBehaviour, ISceneInfo.BackKey {

	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	public void BackScene()
	{
		SceneManager.Instance.RequestScene(SceneManager.Action.Back);
	}

}
