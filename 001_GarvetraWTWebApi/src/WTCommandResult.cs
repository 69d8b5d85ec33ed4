/*
 * Read-only view over one reply dictionary, whether parsed from the server or built locally after
 * a failure. Top-level keys hold status fields such as resultCode and errorMessage, while result
 * and gameState hold nested dictionaries. Typed getters return a value only when its stored type
 * matches exactly and otherwise return the caller's default. Subclasses reach the raw data through
 * GetData, TryGetData and SetResponseData.
 */
using System;
using System.Collections.Generic;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// Whiteberry共通のコマンド結果クラス.
    /// </summary>
	public class WTCommandResult
	{
		/// <summary>
		/// Top-level reply keys; WTCommand builds its error dictionaries with the same names.
		/// </summary>
		private const string RKEY_RESULT_CODE   	= "resultCode";
		private const string RKEY_ERROR_CODE    	= "errorCode";
		private const string RKEY_ERROR_MESSAGE 	= "errorMessage";
		private const string RKEY_DEBUG_MESSAGE 	= "debugMessage";
		private const string RKEY_PROCESS_TIME  	= "processTime";

        /// <summary>
        /// 結果を格納するデータ構造を扱う.
        /// </summary>
		private IDictionary<string, object> _resultData;

        /// <summary>
        /// 初期化。
        /// </summary>
        public WTCommandResult()
        {}

        /// <summary>
        /// 初期化。
        /// </summary>
        public WTCommandResult( IDictionary<string, object> resultData )
        {
            SetResponseData( resultData );
        }

        /// <summary>
        /// 結果解析で扱っているデータ.
        /// </summary>
        public IDictionary<string, object> Raw { get { return _resultData; } }

        /// <summary>
        /// 結果コード.
        /// </summary>
        public WTResultCodes ResultCode
        {
            get
            {
                // Read as object and converted, so an integer stored as long by the JSON parser or
                // as int by WTCommand both work. A missing or null value falls back to OTHER, and
                // a non-numeric value makes Convert.ToInt32 throw.
                int resultCode = Convert.ToInt32( GetData<object>( RKEY_RESULT_CODE, WTResultCodes.OTHER ) );
                // 範囲外の値を受け取った場合は、その他エラーとして値を返す
                return (WTResultCodes)( EnumEx.IsDefined<WTResultCodes>( resultCode ) ? resultCode : (int)WTResultCodes.OTHER );
            }
        }

        /// <summary>
        /// エラーコード.
        /// </summary>
        public string ErrorCode
        {
            get
            {
                string errorCode = GetData<string>( RKEY_ERROR_CODE, string.Empty );
                // An empty or missing errorCode falls back to Code: followed by the numeric
                // ResultCode, so this never returns an empty string.
                return string.IsNullOrEmpty( errorCode ) ?  string.Format( "Code:{0}", (int)this.ResultCode ):errorCode;
            }
        }

        /// <summary>
        /// エラー メッセージ.
        /// </summary>
        public string ErrorMessage
        {
            get { return GetData<string>( RKEY_ERROR_MESSAGE, string.Empty ); }
        }

        /// <summary>
        /// デバッグ メッセージ.
        /// </summary>
        public string DebugMessage   // デバッグ用メッセージ
        {
            get{ return GetData<string>( RKEY_DEBUG_MESSAGE, string.Empty ); }
        }

        /// <summary>
        /// サーバー側での処理時間.
        /// </summary>
        public double   ProcessTime	// サーバー側での処理時間
        {
            // Only a value stored as double is returned; a whole number stored as another numeric
            // type gives 0.0.
            get { return GetData<double>( RKEY_PROCESS_TIME, 0.0 ); }
        }

        internal object this[ string key ]
        {
            // Returns null both for a missing key and for a stored null.
            get{ return GetData<object>( key, null ); }
        }

        /// <summary>
        /// サーバーから取得した情報を設定する.
        /// </summary>
        protected void SetResponseData( IDictionary<string, object> responseData )
        {
            // The dictionary is kept by reference, so later changes to it show through every
            // getter.
            _resultData = responseData;
        }

        /// <summary>
        /// 値取得.
        /// </summary>
        protected T GetData<T>( string name, T defaultValue )
        {
            if ( _resultData != null && _resultData.ContainsKey( name ) )
            {
                var data = _resultData[ name ];
                // The is test requires the exact type: a stored long read as int, or an int read
                // as long, returns the default instead.
                if ( data is T )
                { return (T)data; }
            }
            return defaultValue;
        }

        /// <summary>
        /// 値取得.
        /// </summary>
        protected bool TryGetData<T>( string name, ref T value )
        {
            if ( _resultData != null && _resultData.ContainsKey( name ) )
            {
                var data = _resultData[ name ];
                if ( data is T )
                {
                    value = (T)data;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// レスポンスデータ内にある処理結果ブロックを取得する.
        /// </summary>
        public IDictionary<string, object> GetResult()
        {
            // Returns null when the block is missing or is not a dictionary, so the result-block
            // getters below fall back to their defaults.
            return ( _resultData != null && _resultData.ContainsKey( "result" ) ) ? _resultData[ "result" ] as IDictionary<string, object> : null;
        }

        /// <summary>
        /// レスポンスデータ内にある処理結果ブロックから値を取得する.
        /// </summary>
        public T GetResultData<T>( string name, T defaultValue )
        {
            var result = GetResult();
            if ( result != null && result.ContainsKey( name ) )
            {
                var data = result[ name ];
                if ( data is T )
                { return (T)data; }
            }
            return defaultValue;
        }

        /// <summary>
        /// レスポンスデータ内にある処理結果ブロックから値を取得する.
        /// </summary>
        public bool TryGetResultData<T>( string name, ref T value )
        {
            var result = GetResult();
            if ( result != null && result.ContainsKey( name ) )
            {
                var data = result[ name ];
                if ( data is T )
                {
                    value = (T)data;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// レスポンスデータ内にあるゲームステートブロックを取得する.
        /// </summary>
        public IDictionary<string, object> GetGameState()
        {
            return ( _resultData != null && _resultData.ContainsKey( "gameState" ) ) ? _resultData[ "gameState" ] as IDictionary<string, object> : null;
        }
	}
}
