/*
 * Result codes for web calls. HTTP statuses keep their own numbers, so a status can be cast
 * straight to this enum. 900 and 999 cover failures that have no HTTP status.
 */
namespace Garvetra.WT.WebApi
{
    /// <summary>
    /// Whiteberry通信の結果コード.
    /// HTTPステータスの値をそのまま使い、それ以外の失敗は REQUEST_ERROR / OTHER とする.
    /// </summary>
    public enum WTResultCodes : int
    {
        OK                    = 200,
        BAD_REQUEST           = 400,
        UNAUTHORIZED          = 401,
        FORBIDDEN             = 403,
        NOT_FOUND             = 404,
        REQUEST_TIMEOUT       = 408,
        INTERNAL_SERVER_ERROR = 500,
        BAD_GATEWAY           = 502,
        SERVICE_UNAVAILABLE   = 503,
        GATEWAY_TIMEOUT       = 504,

        /// <summary>リクエスト処理中の例外.</summary>
        REQUEST_ERROR         = 900,
        /// <summary>その他のエラー.</summary>
        OTHER                 = 999,
    }
}
