/*
 * Shows a countdown to a stored end time on a UI Text by running WSCCommon's showLimitTime
 * coroutine. ChangeDateEnd stops any running countdown before it replaces the date.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RestTime : MonoBehaviour {

    public GameObject text;
    private System.DateTime _dateEnd = new System.DateTime();
    private Coroutine _coroutine;

    public void SetDateEnd(System.DateTime dateEnd)
    {
        _dateEnd = dateEnd;
    }

    public System.DateTime GetDateEnd()
    {
        return _dateEnd;
    }

    public void StartTimer()
    {
        WSCCommon wsc = new WSCCommon();
        // The coroutine is kept so that ChangeDateEnd can stop it.
        _coroutine = StartCoroutine(wsc.showLimitTime(text.GetComponent<Text>(), _dateEnd, Ws.TextResources.GetText( "TXT_MT__00010", false ) ));
    }

    public void ChangeDateEnd( System.DateTime dateEnd, bool isRestart = true )
    {
        if( _coroutine != null )
        {
            StopCoroutine( _coroutine );
        }

        _dateEnd = dateEnd;

        // When isRestart is false, the countdown stays stopped until StartTimer is called.
        if( isRestart )
        {
            StartTimer();
        }
    }
}
