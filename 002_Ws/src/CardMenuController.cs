/*
 * Lets this menu always handle the back key, and BackScene asks the scene manager singleton to go
 * back one scene.
 */
using UnityEngine;

public class CardMenuController : MonoBehaviour , Ws.ISceneInfo.BackKey {

	///------------------------------------------------------------------
	///	@brief		バックキー押下処理実行可否判定
	///	@return		true : 実行可
	//------------------------------------------------------------------
	bool Ws.ISceneInfo.BackKey.Enable()
	{
		return true;
	}

	public void BackScene(){
		SingletonMonoBehaviour<Ws.SceneManager>.Instance.RequestScene( Ws.SceneManager.Action.Back );
	}
}
