/// <summary>
///  LWFのコールバックを取得して処理を実行する
/// </summary>
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using LWF;

using Ws;

[RequireComponent(typeof(LWFObject))]
public class LWFEventListner : MonoBehaviour {
    /// <summary>
    /// Set by the first end event and cleared by Setup, so the end callbacks fire once per setup.
    /// </summary>
    public bool IsEnd { get; private set; }

    int      _id   = 0;
    LWFObject _obj = null;

    // コールバックイベント
    [SerializeField]
    private UnityEngine.Events.UnityEvent _onEndProc = new UnityEvent();

    // LWF 再生終了コールバック
    private const string LWF_END_EVENT     = "animeEnd";

    // LWFからのコールバックであることを示す先頭文字列
    private const string LWF_SE_CALL_EVENT = "seCall_";

    public void Setup( int id, LWFObject obj ) {
        _id   = id;
        _obj = obj;
        IsEnd = false;

        // Routes every named event of this LWF instance to onLwfEvent.
        ExtLWFDebug.AppendEventCallback( obj.lwf, onLwfEvent );
    }

    public LWFObject GetLWFObject() { return _obj; }

    private void onLwfEvent(LWF.LWF lwf, string name){
        // Null or empty event names are ignored.
        if ( string.IsNullOrEmpty( name ) )
        {
            return;
        }
        switch (name)
        {
            case LWF_END_EVENT:    // アニメーション終了時
                // Repeated end events after the first are ignored, so the serialized callbacks run
                // once.
                if ( !IsEnd )
                {
                    IsEnd = true;
                    _onEndProc.Invoke();
                }
                break;

            default:
                onLwfSimpleSeCall( name );  // ドット毎の再生フレームで定義した、SEを鳴らす命令
                break;
        }

        
    }
   
    //----------------------
    // 再生中にアニメ側から渡された命令を処理する
    //----------------------
    void onLwfSimpleSeCall( string name  )
    {
        // Only names longer than the prefix play a sound. The rest of the name is the sound name,
        // e.g. "seCall_click" plays "click", while a bare "seCall_" is ignored.
        if ( name.StartsWith( LWF_SE_CALL_EVENT ) && name.Length > LWF_SE_CALL_EVENT.Length )
        {
            string seName = name.Substring( LWF_SE_CALL_EVENT.Length );
            USnd.AudioManager.Play( seName, -1);
        }
    }

    
}
