/*
 * Lets the player type a six-digit room code on a keypad and join the room it names. Each slot
 * holds a Text and a value, and one counter, starting at 1, points to the next empty slot; 7 means
 * the code is full. Digit buttons fill the slot the counter points to and advance it, delete steps
 * it back, and Update turns the entry button on or off when the counter crosses 6. Entry sends the
 * code as "123-456" with the default deck and away uniform side. It then either changes scene or
 * shows an error dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AssetBundles;
using System.Diagnostics.CodeAnalysis;
using Ws;
using UnityEngine.Events;

public class FBInputCodeBaseObj : MonoBehaviour {

    /// <summary>
    /// One slot of the code: its position 1 to 6, the label that shows it, and the digit or "_"
    /// when empty.
    /// </summary>
    private class CodeInfo
    {
        public uint order;
        public Text text;
        public string value = string.Empty;
    }

    public GameObject buttonEntry;

    bool _stateButtonEntry = false;

    //MCVで言うところのView的な性質
    public Text Code1;
    public Text Code2;
    public Text Code3;
    public Text Code4;
    public Text Code5;
    public Text Code6;


    //Modelのデータ的な性質
    Dictionary<uint, CodeInfo> _codeInfoList = new Dictionary<uint, CodeInfo>();

    Ws.TextInfo.List _textInfoList;
    /// <summary>
    /// Built on first read with the three text ids used by this screen; assignments are ignored.
    /// </summary>
    private Ws.TextInfo.List _TextInfoList
    {
        get
        {
            if (_textInfoList == null)
            {
                _textInfoList = new Ws.TextInfo.List()
                {
                    dic = new Dictionary<string, Ws.TextInfo.Replace>()
                {
                {"TXT_FB__00018", new Ws.TextInfo.Replace{
                    id = "TXT_FB__00018",
                    text = null,
                }},

                {"TXT_FB__00030", new Ws.TextInfo.Replace{
                    id = "TXT_FB__00030",
                    text = null,
                }},
                {"TXT_FB__00031", new Ws.TextInfo.Replace{
                    id = "TXT_FB__00031",
                    text = null,
                }}
                }
                };

            }
            return _textInfoList;
        }

        set
        {
        }
    }


    /// <summary>
    /// Stops a second join request while one is running; cleared when EntryRoom ends.
    /// </summary>
    bool _isClickButtonEntry = false;

    /// <summary>
    /// Next slot to fill, 1 to 6; 7 means all six digits are set. Its range gates SetCode,
    /// DeleteCode, Update and entry.
    /// </summary>
    uint _inputCodeOrder = 1;//1-6

    /// <summary>
    /// Only calls SetEnableRepeat when the enabled state must change: on when the counter passes 6,
    /// off when it falls back to 6 or below.
    /// </summary>
    private void Update()
    {
        if (buttonEntry != null)
        {
            if (!_stateButtonEntry && _inputCodeOrder > 6)//有効にする
            {
                _stateButtonEntry = true;
                this.buttonEntry.GetComponent<ButtonAction>().SetEnableRepeat(_stateButtonEntry);
            }
            if (_stateButtonEntry && _inputCodeOrder <= 6)//無効にする
            {
                _stateButtonEntry = false;
                this.buttonEntry.GetComponent<ButtonAction>().SetEnableRepeat(_stateButtonEntry);
            }
        }
    }



    public IEnumerator Init()
    {
        //オブジェクト初期化
        yield return StartCoroutine(LoadObj());

        //データ初期化
        _codeInfoList = new Dictionary<uint, CodeInfo>()
        {
            {1, new CodeInfo{order = 1, text = this.Code1, value = "_"}},
            {2, new CodeInfo{order = 2, text = this.Code2, value = "_"}},
            {3, new CodeInfo{order = 3, text = this.Code3, value = "_"}},
            {4, new CodeInfo{order = 4, text = this.Code4, value = "_"}},
            {5, new CodeInfo{order = 5, text = this.Code5, value = "_"}},
            {6, new CodeInfo{order = 6, text = this.Code6, value = "_"}}
        };

        foreach (KeyValuePair<uint, CodeInfo> c in _codeInfoList)
        {
            // Each label is reset to "_" to match the stored value.
            c.Value.text.text = "_";
        }

        _inputCodeOrder = 1;


        //テキストインフォ
        _TextInfoList.Set();

        //ボタン有効無効
        _stateButtonEntry = false;
        // The entry button starts off, matching the empty code.
        this.buttonEntry.GetComponent<ButtonAction>().SetEnableRepeat(_stateButtonEntry);



    }

    IEnumerator LoadObj()
    {
        //UI,ダイアログ
        yield return 0;
    }

    public void OnClickButtonBack()
    {
        // Returns to the scene stored in FBDataManager as the callback scene.
        SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Follow, FBDataManager.GetCallbackScene());
    }

    /// <summary>
    /// Joins the slot values and adds a hyphen after slot 3, so digits 1 to 6 entered in order give
    /// "123-456"; empty slots add "_".
    /// </summary>
    public string GetCode()
    {
        string str = string.Empty;
        foreach(KeyValuePair<uint, CodeInfo> c in _codeInfoList)
        {
            str += c.Value.value;
            if(c.Value.order == 3)
            {
                str += "-";
            }
        }
        return str;
    }

    void SetCode(string value)
    {
        // Input past the sixth digit is ignored, with no sound.
        if (1 <= _inputCodeOrder && _inputCodeOrder <= 6)
        {
            USnd.AudioManager.Play(SoundManager.SE_OK);
            _codeInfoList[_inputCodeOrder].value = value;
            _codeInfoList[_inputCodeOrder].text.text = value;
            _inputCodeOrder++;
        }
    }

    void DeleteCode()
    {
        // The counter is stepped back first, so it points to the last filled slot; with 3 digits
        // entered it goes from 4 to 3 and slot 3 is cleared. At 1, with nothing entered, the call
        // does nothing.
        if (2 <= _inputCodeOrder && _inputCodeOrder <= 7)
        {
            USnd.AudioManager.Play(SoundManager.SE_CANCEL);
            _inputCodeOrder--;
            _codeInfoList[_inputCodeOrder].value = "_";
            _codeInfoList[_inputCodeOrder].text.text = "_";
        }
    }

    public void OnClickButtonEntry()
    {
        // Only a full code is sent, and only once at a time.
        if (_inputCodeOrder > 6  && !_isClickButtonEntry)
        {
            Debug.Log(GetCode());
            _isClickButtonEntry = true;
            USnd.AudioManager.Play(SoundManager.SE_SELECT);
            StartCoroutine(EntryRoom());
            
        }
    }

    public IEnumerator EntryRoom()
    {
        

        // Sends the code, the default deck id and the default uniform for the away side, then
        // waits for the request to finish.
        yield return StartCoroutine(Ws.Net.WebApiManager.Request<Ws.Net.Mode.Fm.EntryRoom>(

            new Ws.Net.Mode.Fm.EntryRoom()
            { // request
                InviteCode = GetCode(),
                DeckId = MatchDataManager.startInfo.GetDefaultDeckId(),
                UniformSide = MatchDataManager.startInfo.GetDefaultUniformSide(CSDEF.TEAM.SIDE.AWAY)
            },

            true, true
        ));
        
        //成功
        if (WorkData.Work.Mode.Fm.Room.Exists() && WorkData.Work.Mode.Fm.Room.MatchState != 0 && WorkData.Work.Result.Mode.Fm.EntryRoom.IsFound)
        {
            // Success needs three things: the room exists, its match state is not 0, and the entry
            // result marks the room as found.
            SingletonMonoBehaviour<SceneManager>.Instance.RequestScene(SceneManager.Action.Ahead, "FBMatchBefore");
        }
        else
        {
            // Any failed check shows the same error text, with the text for id 00018 as the
            // dialog's other string.
            string errorMassage = _TextInfoList.dic["TXT_FB__00030"].str;
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(errorMassage, DialogManager.TemplateType.OkOnly, _TextInfoList.dic["TXT_FB__00018"].str);
            yield return new WaitWhile(() => { return SingletonMonoBehaviour<DialogManager>.Instance.IsActive(); });
        }
        // Cleared on both paths, so after an error the player can try again.
        _isClickButtonEntry = false;
    }

    public void OnClickButton1()
    {
        SetCode("1");
    }
    public void OnClickButton2()
    {
        SetCode("2");
    }
    public void OnClickButton3()
    {
        SetCode("3");
    }
    public void OnClickButton4()
    {
        SetCode("4");
    }
    public void OnClickButton5()
    {
        SetCode("5");
    }
    public void OnClickButton6()
    {
        SetCode("6");
    }
    public void OnClickButton7()
    {
        SetCode("7");
    }
    public void OnClickButton8()
    {
        SetCode("8");
    }
    public void OnClickButton9()
    {
        SetCode("9");
    }
    public void OnClickButton0()
    {
        SetCode("0");
    }

    /// <summary>
    /// Six deletes always empty the code, because each extra call does nothing once the counter is
    /// back at 1.
    /// </summary>
    public void OnClickButtonClear()
    {
        DeleteCode();
        DeleteCode();
        DeleteCode();
        DeleteCode();
        DeleteCode();
        DeleteCode();
    }

    public void OnClickButtonDelete()
    {
        DeleteCode();
    }
}
