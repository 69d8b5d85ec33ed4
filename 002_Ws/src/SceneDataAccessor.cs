/*
 * Sets a Text on this object or an ancestor to the active scene's option string at Path. When a
 * parent accessor is set, the lookup path becomes the parent's Path, a dot, then Path, for example
 * "list[2].name".
 */
using UnityEngine;
using UnityEngine.UI;


using Ws;

public class SceneDataAccessor : MonoBehaviour
{
    [SerializeField]
    private SceneDataAccessor parent;
    public string Path;

    Text text;

    private void Start()
    {
        //textコンポーネントを持っているなら表示を更新する
        text = GetComponentInParent<Text>();
        if (text == null)
            return;

        string path = Path;

        //親情報がある場合は上書きする
        if (parent != null)
        {
            path = parent.Path + "." + path;
        }
        text.text = SceneManager.Instance.GetActiveSceneOptions().GetStrByPath(path);
    }
}
