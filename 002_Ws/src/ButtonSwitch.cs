/*
 * Pairs two objects, one shown in the ON state and one in the OFF state. Awake applies each side's
 * click setting, hooks both Buttons' onClick, picks the initial state from isInitDisp (ON wins
 * when both are set), shows it and marks setup as done. A click flips the state when that side's
 * isChangeAuto is set, then reports this switch's index to the callback registered by
 * ButtonToggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSwitch : MonoBehaviour
{
    public enum STATE
    {
        NONE,
        ON,
        OFF,
    };

    [Serializable]
    public class Data
    {
        public GameObject obj;
        /// <summary>
        /// Applied in Awake through ButtonAction.SetEnableRepeat, which sets the Button's
        /// interactable.
        /// </summary>
        public bool isClickEnable = true;
        public bool isInitDisp = true;
        /// <summary>
        /// When true, clicking this side flips the switch to the other state.
        /// </summary>
        public bool isChangeAuto = true;
    }

    public Data dataOn = new Data();
    public Data dataOff = new Data();

    /// <summary>
    /// Starts as NONE. If neither side has isInitDisp, ChangeState(NONE) matches no case and both
    /// objects keep their current active state.
    /// </summary>
    private STATE _state;

    private bool _isSetUp;
    private Action<int> _callbackButtonToggle;
    private int _indexButtonToggle;

    void Awake()
    {
        if ( dataOn.obj != null && dataOn.obj.GetComponent<ButtonAction>() )
        {
            dataOn.obj.GetComponent<ButtonAction>().SetEnableRepeat( dataOn.isClickEnable );
        }
        if ( dataOff.obj != null && dataOff.obj.GetComponent<ButtonAction>() )
        {
            dataOff.obj.GetComponent<ButtonAction>().SetEnableRepeat( dataOff.isClickEnable );
        }

        if ( dataOn.obj != null && dataOn.obj.GetComponent<Button>() )
        {
            dataOn.obj.GetComponent<Button>().onClick.AddListener(
                () => {
                    OnClickButtonOn();
                }
             );
        }
        if ( dataOff.obj != null && dataOff.obj.GetComponent<Button>() )
        {
            dataOff.obj.GetComponent<Button>().onClick.AddListener(
                () => {
                    OnClickButtonOff();
                }
             );
        }

        if ( dataOn.isInitDisp )
        {
            _state = STATE.ON;
        }
        else if ( dataOff.isInitDisp )
        {
            _state = STATE.OFF;
        }

        ChangeState( _state );

        _isSetUp = true;
    }

    private void OnClickButtonOn()
    {
        if ( dataOn.isChangeAuto )
        {
            ChangeState( STATE.OFF );
        }

        if ( _callbackButtonToggle != null )
        {
            _callbackButtonToggle( _indexButtonToggle );
        }
    }

    private void OnClickButtonOff()
    {
        if ( dataOff.isChangeAuto )
        {
            ChangeState( STATE.ON );
        }

        if ( _callbackButtonToggle != null )
        {
            _callbackButtonToggle( _indexButtonToggle );
        }
    }

    /// <summary>
    /// Only ON and OFF change visibility; any other value is simply stored.
    /// </summary>
    public void ChangeState( STATE state )
    {
        switch ( state )
        {
            case STATE.ON:
                if ( dataOn != null )
                {
                    dataOn.obj.SetActive( true );
                }
                if ( dataOff != null )
                {
                    dataOff.obj.SetActive( false );
                }
                break;
            case STATE.OFF:
                if ( dataOn != null )
                {
                    dataOn.obj.SetActive( false );
                }
                if ( dataOff != null )
                {
                    dataOff.obj.SetActive( true );
                }
                break;
        }

        _state = state;
    }

    public STATE GetState()
    {
        return _state;
    }

    public bool IsSetUp()
    {
        return _isSetUp;
    }

    /// <summary>
    /// Auto-flipping is turned off so the group alone decides, through ChangeState, which switches
    /// are ON after a click.
    /// </summary>
    public void SetUpButtonToggle( int index, Action<int> callbackButtonToggle )
    {
        _indexButtonToggle = index;
        _callbackButtonToggle = callbackButtonToggle;

        dataOn.isChangeAuto = false;
        dataOff.isChangeAuto = false;
    }
}
