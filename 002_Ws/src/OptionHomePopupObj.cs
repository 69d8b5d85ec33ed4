/*
 * Holds the scene references for the option popups: an Image per popup, which OptionHomeBaseObj
 * activates and then waits on until it is inactive, and a GameObject per popup, from which
 * OptionHomeController takes each option panel's component and initializes it with the matching
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ホームにあるポップアップボタンに関するコード
/// </summary>
public class OptionHomePopupObj : MonoBehaviour
{
    public UnityEngine.UI.Image _imgPopUpPushSetting;
    public UnityEngine.UI.Image _imgPopUpSoundSetting;
    public UnityEngine.UI.Image _imgPopUpLanguageSetting;
    public UnityEngine.UI.Image _imgPopUpGraphicSetting;
    public UnityEngine.UI.Image _imgPopUpGameSetting;
    public UnityEngine.UI.Image _imgPopUpNormalSetting;

    // 各オプションのポップアップ以下の各オプション項目を設定------
    //プッシュ通知設定ポップアップ
    public UnityEngine.GameObject _objPopUpPushSetting;
    public UnityEngine.GameObject _objPopUpSoundSetting;
    public UnityEngine.GameObject _objPopUpLanguageSetting;
    public UnityEngine.GameObject _objPopUpGraphicSetting;
    public UnityEngine.GameObject _objPopUpGameSetting;

    // Use this for initialization
    void Start()
    {

    }
}
