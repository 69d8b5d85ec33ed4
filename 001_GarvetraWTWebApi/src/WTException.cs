/*
 * Exception that carries a WTResultCodes value alongside the message. WTClient throws it for
 * transport failures, and WTCommand.Execute reads its ResultCode to fill the resultCode of the
 * locally built error result.
 */
using System;

namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// Whiteberry通信で発生する例外.
    /// </summary>
    public class WTException : ApplicationException
    {
        /// <summary>結果コードを取得.</summary>
        public WTResultCodes ResultCode { get; protected set; }

        /// <summary>
        /// 結果コードを指定して、例外を発生させたのインスタンスを初期化.
        /// </summary>
        /// <param name="resultCode">結果コード.</param>
        /// <param name="message">エラーメッセージ.</param>
        /// <param name="innerException">例外.</param>
        public WTException( WTResultCodes resultCode, string message, Exception innerException )
            : base( message, innerException )
        {
            ResultCode = resultCode;
        }

        /// <summary>
        /// 結果コードを指定して、例外を発生させたのインスタンスを初期化.
        /// </summary>
        /// <param name="resultCode">結果コード.</param>
        /// <param name="message">エラーメッセージ.</param>
        public WTException( WTResultCodes resultCode, string message )
            : base( message )
        {
            ResultCode = resultCode;
        }
    }
}
