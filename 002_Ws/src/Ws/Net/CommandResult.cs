using System.Collections.Generic;
using Garvetra.WT.WebApi;

namespace Ws.Net
{
    /// <summary>
    /// コマンド結果
    /// The library's result with the game's reading of the envelope: the result code as the
    /// number the server sent (the library folds unknown codes into OTHER), and the result block.
    /// </summary>
    public class CommandResult : WTCommandResult
    {
        public const int OK = (int)WTResultCodes.OK;

        public CommandResult()
        {
        }

        public CommandResult(IDictionary<string, object> responseData)
            : base(responseData)
        {
        }

        /// <summary>結果コード (200 で成功)</summary>
        public new int ResultCode
        {
            get
            {
                object code = GetData<object>("resultCode", null);
                return code != null ? System.Convert.ToInt32(code) : (int)WTResultCodes.OTHER;
            }
        }

        public bool HasError
        {
            get { return ResultCode != OK; }
        }

        /// <summary>
        /// 通信エラー（タイムアウト、応答なし、サーバー一時停止）なら再送してよい
        /// </summary>
        public bool Retryable
        {
            get
            {
                switch ((WTResultCodes)ResultCode)
                {
                    case WTResultCodes.REQUEST_TIMEOUT:
                    case WTResultCodes.BAD_GATEWAY:
                    case WTResultCodes.SERVICE_UNAVAILABLE:
                    case WTResultCodes.GATEWAY_TIMEOUT:
                    case WTResultCodes.REQUEST_ERROR:
                    case WTResultCodes.OTHER:
                        return true;
                }
                return false;
            }
        }

        /// <summary>処理結果ブロック (無ければ空)</summary>
        public Dictionary<string, object> Result
        {
            get { return GetResult() as Dictionary<string, object> ?? new Dictionary<string, object>(); }
        }

        /// <summary>ゲームステート (Work へ取り込む差分)</summary>
        public Dictionary<string, object> GameState
        {
            get { return GetGameState() as Dictionary<string, object>; }
        }

        /// <summary>account.Regist で発行される認証トークン</summary>
        public string Token
        {
            get { return GetResultData<string>("token", string.Empty); }
        }

        /// <summary>account.Regist で発行されるプレイヤーID</summary>
        public string PlayerId
        {
            get { return GetResultData<string>("player_id", string.Empty); }
        }
    }
}
