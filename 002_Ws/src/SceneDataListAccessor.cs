/*
 * Clones a template object once per element of the list at path in the active scene options. Each
 * clone's SceneDataAccessor gets an indexed path, and each clone is parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneDataListAccessor : MonoBehaviour
{
    //データを生成するための雛形オブジェクト
    [SerializeField]
    private GameObject originalGameObj;

    //データとして登録するオブジェクトへのパス
    [SerializeField]
    protected string path;

    private void Start()
    {
        var t = Ws.SceneManager.Instance.GetActiveSceneOptions().GetByPath(path);

        if (t.GetType() == typeof(List<object>))
        {
            var list = (List<object>)t;

            for (int i = 0; i < list.Count; i++)
            {
                var obj = Instantiate(originalGameObj);

                //パスをずらしてプレハブに登録する
                var accessor = obj.GetComponent<SceneDataAccessor>();
                if (accessor != null)
                {
                    // For path "players", the clones get "players[0]", "players[1]" and so on.
                    accessor.Path = path + "[" + i + "]";
                }

                obj.SetActive(true);
                obj.transform.SetParent(this.gameObject.transform, false);
            }
        }
    }
}
