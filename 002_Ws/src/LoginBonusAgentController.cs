/*
 * Chooses, on Start, which home scene follows login, and clears the local login-bonus flag on
 * every path. Only when that flag was set, isWatchedOver is false and a bonus exists does a bonus
 * scene open. Otherwise MainHome opens.
 */
using UnityEngine;
using UnityEngine.UI;

using Ws;

public class LoginBonusAgentController : MonoBehaviour {

    /// <summary>
    /// Static, so after a bonus scene has opened, later runs of this check in the same session go
    /// to MainHome.
    /// </summary>
    public static bool isWatchedOver = false;

    // Use this for initialization
    void Start () {
        doDailyLogin();
    }

    //  ログインボーナスシーンへ遷移するかどうか
    void doDailyLogin()
    {
        //  ローカルにログインフラグが立っていて、まだお知らせ表示を見ていないなら
        if (LocalSaveData.LoadLoginBonusFlag() && !LoginBonusAgentController.isWatchedOver) 
        {
            LocalSaveData.SaveLoginBonusFlag(false);
            
            if (Ws.WorkData.Work.User.LoginBonus.Exists()) 
            {
                isWatchedOver = true;
                
                // 初期化して一番最初のログイン時の場合はスペシャルログインボーナスを表示する
                if ((Ws.WorkData.Work.User.LoginBonus.LoginCnt == 0) && (Ws.WorkData.Work.User.LoginBonus.SpLoginBonusId > 0))
                {
                    Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "SpLoginBonusHome");
                    
                }
                else
                {
                    Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "LoginBonusHome");
                }
            }
            //  ボーナスなかったらメインへ
            else
            {
                Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MainHome");
            }
        }
        //  見たことないならメインへ
        else
        {
            LocalSaveData.SaveLoginBonusFlag(false);
            Ws.SceneManager.Instance.RequestScene(Ws.SceneManager.Action.Reset, "MainHome");
        }
    }

}
