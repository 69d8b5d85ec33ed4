/*
 * Popup for login bonus details. Start hides the window, and onOpenPopUp and onClosePopUp each
 * play the matching window sound before opening or closing the WindowAction.
 */
using Ws;
using UnityEngine;

/// <summary>
/// ログインボーナス詳細
/// </summary>
public class LoginBonusDialog : PopupBase
{
    [SerializeField] WindowAction _windowAction;

    //----------------------------
    public bool IsBusy { get; private set; }
    public bool IsOpen { get; private set; }

    //----------------------------
    public void Start()
    {
        _windowAction.SetActive(false);
    }

    public void onOpenPopUp()
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_OPEN);
        _windowAction.Open();
    }

    public void onClosePopUp()
    {
        USnd.AudioManager.Play(SoundManager.SE_WINDOW_CLOSE);
        _windowAction.Close();
    }
}
