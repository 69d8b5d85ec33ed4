/*
 * Prepares SNS sharing tests. Init builds a message from a text resource and the room invite code,
 * a URL from the socket server host and a fixed user number, and the app icon path. The three
 * click handlers then open the share list with text only, image only, or both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Ws;
using Net = Ws.Net;

/// <summary>
/// SNSチェック
/// </summary>
public class VellarexSnsCheckerBaseObj : MonoBehaviour
{
    private bool _IsExec;
    private string _Message = string.Empty;
    private string _Url = string.Empty;
    private string _Image = string.Empty;

    public IEnumerator Init()
    {
        // If the work data or its systems are missing, Init stops before anything is set. _IsExec
        // then stays false and every click handler does nothing.
        if (WorkData.Work.Instance == null ||
            !WorkData.Work.Systems.Exists())
        {
            yield break;
        }

        // 使用可、不可
        _IsExec = WorkData.Work.Systems.IsFalsedSnsFeatures ? false : true;

        // メッセージ生成
        _Message = string.Format(TextResources.GetText("TXT_FB__00071"),
            WorkData.Work.Mode.Fm.Room.InviteCode, string.Empty);

        string Dummy_User_No = "111111";
        _Url = "https://" + Ws.Net.ServerUrl.Socket + "/1/" + Dummy_User_No;

        // 画像モード
        _Image = SNSLink.GetAppIconPath();
    }

    public void OnClickText()
    {
        if (_IsExec)
        {
            SNSLink.OpenListWindow(_Message, _Url, string.Empty);
        }
    }

    public void OnClickImage()
    {
        if (_IsExec)
        {
            SNSLink.OpenListWindow(string.Empty, string.Empty, _Image);
        }
    }

    public void OnClickTextImage()
    {
        if (_IsExec)
        {
            SNSLink.OpenListWindow(_Message, _Url, _Image);
        }
    }
}
