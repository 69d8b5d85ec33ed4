/*
 * Shows the dialog used when no recovery option can be used. Before each opening it resets the
 * recorded button to cancel. It then applies a text list holding the store and cancel labels, plus
 * one title/body pair chosen by the match cost type. The pair comes from a lazily built lookup
 * that binds text ids to the four Text fields. Each button handler plays a sound, records the
 * choice and starts Close, and GetTypeButton exposes the recorded choice.
 */
using UnityEngine;
using Ws;
using static Ws.TextInfo;

public class NBDialogHealDisableObj : DialogBase
{
    public enum TYPE_BUTTON
    {
        CANCEL = 0,
        STORE,
    }
    /// <summary>
    /// Stays CANCEL unless the store button is clicked, and OpenPreProcess resets it, so a reopened
    /// dialog never reports the previous choice.
    /// </summary>
    private TYPE_BUTTON _typeButton = TYPE_BUTTON.CANCEL;
    public UnityEngine.UI.Text TXT_TITLE;
    public UnityEngine.UI.Text TXT_BODY;
    public UnityEngine.UI.Text TXT_STORE;
    public UnityEngine.UI.Text TXT_CANCEL;
         
    private Ws.TextInfo.List _TextInfoList = null;
    /// <summary>
    /// Built on first read, when the serialized Text fields are already assigned, so each entry
    /// holds the field it fills; two ids share TXT_BODY and two share TXT_TITLE, so only one id of
    /// each pair goes into a display list. The setter does nothing, so the cached lookup cannot be
    /// replaced.
    /// </summary>
    private Ws.TextInfo.List _textInfoList
    {
        get
        {
            if (_TextInfoList == null)
            {
                _TextInfoList = new Ws.TextInfo.List
                {
                    dic = new System.Collections.Generic.Dictionary<string, Ws.TextInfo.Replace>
                    {
                        {"TXT_NB__00071", new Ws.TextInfo.Replace { id = "TXT_NB__00071", text = TXT_BODY } },
                        {"TXT_NB__00072", new Ws.TextInfo.Replace { id = "TXT_NB__00072", text = TXT_BODY } },
                        {"TXT_NB__00073", new Ws.TextInfo.Replace { id = "TXT_NB__00073", text = TXT_TITLE } },
                        {"TXT_NB__00074", new Ws.TextInfo.Replace { id = "TXT_NB__00074", text = TXT_TITLE } },
                        {"TXT_NB__00075", new Ws.TextInfo.Replace { id = "TXT_NB__00075", text = TXT_STORE } },
                        {"TXT_NB__00057", new Ws.TextInfo.Replace { id = "TXT_NB__00057", text = TXT_CANCEL } },
                    }
                };
            }
            return _TextInfoList;
        }
        set { }
    }

    public override System.Collections.IEnumerator Init()
    {
        yield return base.Init();
    }

    public override void OpenPreProcess()
    {
        _typeButton = TYPE_BUTTON.CANCEL;

        // A new list is filled on every opening so that only the entries wanted this time are
        // applied; the store and cancel labels are always included.
        Ws.TextInfo.List _textInfoListDisp = new Ws.TextInfo.List();
        _textInfoListDisp.dic.Add("TXT_NB__00075", _textInfoList.dic["TXT_NB__00075"]);
        _textInfoListDisp.dic.Add("TXT_NB__00057", _textInfoList.dic["TXT_NB__00057"]);
        // GP picks the 00073/00071 pair and BP the 00074/00072 pair; any other cost type adds
        // neither, so only the two button labels are set.
        switch (MatchDataManager.startInfo.costType)
        {
            case Constants.Menu.Match.CostType.GP:
                _textInfoListDisp.dic.Add("TXT_NB__00073", _textInfoList.dic["TXT_NB__00073"]);
                _textInfoListDisp.dic.Add("TXT_NB__00071", _textInfoList.dic["TXT_NB__00071"]);
                break;
            case Constants.Menu.Match.CostType.BP:
                _textInfoListDisp.dic.Add("TXT_NB__00074", _textInfoList.dic["TXT_NB__00074"]);
                _textInfoListDisp.dic.Add("TXT_NB__00072", _textInfoList.dic["TXT_NB__00072"]);
                break;
            default:
                break;
        }
        // Texts are applied before base.OpenPreProcess runs.
        _textInfoListDisp.Set();
        
        base.OpenPreProcess();
    }

    public override System.Collections.IEnumerator OpenPostProcess()
    {
        yield return base.OpenPostProcess();
    }

    public TYPE_BUTTON GetTypeButton()
    {
        return _typeButton;
    }

    public void OnClickStore()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_SELECT);

        // The choice is recorded before Close starts, so it is already set when the close
        // coroutine runs.
        _typeButton = TYPE_BUTTON.STORE;
        StartCoroutine(Close());
    }

    public void OnClickCancel()
    {
        USnd.AudioManager.Play(Ws.SoundManager.SE_CANCEL);

        _typeButton = TYPE_BUTTON.CANCEL;
        StartCoroutine(Close());
    }

    /// <summary>
    /// The back key acts exactly like the cancel button, including the cancel sound.
    /// </summary>
    protected override void OnBackKey()
    {
        OnClickCancel();
    }
}
