/*
 * Marks the scene as accepting the back key by always returning true.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class SceneTest04Controller : MonoBehaviour, ISceneInfo.BackKey
{
	//-------------------------
	// Interface Method
	//-------------------------

	/** バックキー受付設定 */
	bool ISceneInfo.BackKey.Enable()
	{
		return true;
	}
}
