/*
 * Loads an LWF animation from an asset bundle onto this object's RectTransform and drives all of
 * its top-level movie clips. Load is a coroutine: it starts the asynchronous creation and waits
 * for the callback to supply the LWF object and for loadedNum to reach the instance count. It then
 * stops every clip, applies the layer recursively and marks the player ready. Once ready, each
 * OnEnable restarts every clip; enabling before Load finishes does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GachaLwfPlayer : MonoBehaviour
{
  protected LWFObject _lwfObj;
  protected bool _isReady = false;

  [SerializeField]
  protected string _bundleName;
  [SerializeField]
  protected string _lwfName;
  [SerializeField]
  protected string _infoName;

  private void OnEnable()
  {
    if(!this._isReady) return;
    gotoAndPlayMovieAllMc();
  }

  public System.Collections.Generic.IEnumerator<object> Load(int layer)
  {
    var rt = this.gameObject.GetComponent<RectTransform>();
    if(rt == null)
    {
      rt = this.gameObject.AddComponent<RectTransform>();
    }

    // An empty serialized bundle name falls back to the shared gacha default bundle.
    var bundleName = string.IsNullOrEmpty(this._bundleName)
      ? gacha.GachaComponent.DefaultBundleName
      : this._bundleName;
    int loadedNum = 0;
    LWFLoader.CreateLWF(rt, bundleName, this._lwfName, this._infoName, 0, null, (_, lwfObj) =>
      {
        this._lwfObj = lwfObj;
        loadedNum = this._lwfObj.lwf.data.instanceNames.Length;
        foreach (var movieConfig in lwfObj.lwf.data.instanceNames)
        {
          int resId = 0;
          var mcName = lwfObj.lwf.data.strings[movieConfig.stringId];
          // Each handler unregisters itself on its first event using the id returned here, then
          // adds one to loadedNum.
          resId = lwfObj.lwf.AddMovieEventHandler(mcName, null, (mv) =>
          {
            lwfObj.lwf.RemoveMovieEventHandler(mcName, (int)resId);
            loadedNum++;
          },null,null,null,null);
        }
      }, 0);

    // The creation callback may arrive later, so _lwfObj must be non-null before the next wait
    // reads its data.
    yield return new UnityEngine.WaitUntil(() => {
      return this._lwfObj != null;
    });

    yield return new UnityEngine.WaitUntil(() => {
      return loadedNum >= this._lwfObj.lwf.data.instanceNames.Length;
    });
    this.gotoAndStopMovieAllMc();
    gacha.GachaUtil.SetLayerRecursive(this.gameObject, layer);

    this._isReady = true;
  }

  protected virtual void gotoAndStopMovieAllMc()
  {
    foreach (var movieConfig in this._lwfObj.lwf.data.instanceNames)
    {
      // Every named instance is stopped with argument 1; gotoAndPlayMovieAllMc later plays them
      // all with argument 2.
      this._lwfObj.GotoAndStopMovie(this._lwfObj.lwf.data.strings[movieConfig.stringId], 1, true);
    }
  }

  protected virtual void gotoAndPlayMovieAllMc()
  {
    foreach (var movieConfig in this._lwfObj.lwf.data.instanceNames)
    {
      this._lwfObj.GotoAndPlayMovie(this._lwfObj.lwf.data.strings[movieConfig.stringId], 2, true);
    }
  }
}
