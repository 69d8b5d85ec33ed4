/*
 * Scene base object that rebuilds a set of copies of a template item under a parent, and sends the
 * scene manager back when clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AcademyEventBaseObj : MonoBehaviour {
    public GameObject _objLoopTop;
    public GameObject _objLoopItem;
    public UnityEngine.UI.Image _imgEvent;

    void Start () {
		
	}

    public void loopItem(int loopCnt)
    {
        // Existing children are destroyed first, so a second call replaces the items rather than
        // appending to them.
        foreach (Transform child in _objLoopTop.transform) {
            Destroy (child.gameObject);
        }

        for (int i = 0; i < loopCnt; i++)
        {
            GameObject instance =  Instantiate(_objLoopItem, _objLoopTop.transform, false);
        }
    }

    public void onClickBackScene()
    {
        Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Back, null, null, false);
    }
}
