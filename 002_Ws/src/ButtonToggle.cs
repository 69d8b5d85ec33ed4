/*
 * Groups ButtonSwitch entries so that exactly one is ON, like radio buttons. Init sets each switch
 * from isInitActive and registers ChangeButton, bound to that entry's index, as the switch's click
 * callback. A click then turns the clicked entry ON, turns every other entry OFF, and raises
 * onToggleChanged.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonToggle : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public ButtonSwitch buttonSwitch;
        public bool isInitActive = true;
    }

    public Data[] datas = new Data[]{};

    public UnityEvent onToggleChanged;

    private int _indexActive;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        // Resets to 0 whatever isInitActive says; only ChangeButton updates it later.
        _indexActive = 0;

        if( datas.Length > 0 )
        {
            for ( int i = 0; i < datas.Length; i++ )
            {
                if ( datas[i].isInitActive )
                {
                    datas[i].buttonSwitch.ChangeState( ButtonSwitch.STATE.ON );
                }
                else 
                {
                    datas[i].buttonSwitch.ChangeState( ButtonSwitch.STATE.OFF );
                }

                datas[i].buttonSwitch.SetUpButtonToggle( i, ( int index ) => {
                    ChangeButton( index );
                }
                );
            }
        }
    }

    /// <summary>
    /// Example with three entries and index 1: entries 0 and 2 turn OFF and entry 1 ON. Clicking
    /// the entry that is already ON raises onToggleChanged again. An index outside the array turns
    /// every entry OFF but is still stored.
    /// </summary>
    public void ChangeButton( int index )
    {
        _indexActive = index;

        if ( datas.Length > 0 )
        {
            for ( int i = 0; i < datas.Length; i++ )
            {
                if ( i == index )
                {
                    datas[i].buttonSwitch.ChangeState( ButtonSwitch.STATE.ON );
                }
                else
                {
                    datas[i].buttonSwitch.ChangeState( ButtonSwitch.STATE.OFF );
                }
            }
        }
        if( onToggleChanged != null)
        {
            onToggleChanged.Invoke();
        }
    }

    public int GetIndexActive()
    {
        return _indexActive;
    }
}
