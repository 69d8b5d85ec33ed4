/*
 * Button handlers for the game-over panel: each plays the OK sound, then requests the gacha menu
 * or card list with `Ahead`, or league select with `Follow`.
 */
using UnityEngine;

public class CRGameOverBaseObj : MonoBehaviour {
  public UnityEngine.GameObject _objLwfBg;

  void Start() {
  }

  public void onClickGacha() {
    USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

    Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "GachaMenu");
  }

  public void onClickTraining() {
    USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

    Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Ahead, "CardListTop");
  }

  public void onClickOk() {
    USnd.AudioManager.Play(Ws.SoundManager.SE_OK);

    Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Follow, "CRSelectLeague");
  }
}
