/*
 * Turns one ErrorDialog master row into the title, message and per-button arrays that the request
 * code shows when a request fails. Find prefers the full master and falls back to the pre-loaded
 * error table. It returns null when neither table is loaded or no row matches.
 */
using System.Linq;

namespace Ws.Framework
{
    /// <summary>
    /// 通信エラーダイアログの設定 (ErrorDialog マスターの 1 行)
    /// </summary>
    [System.Serializable]
    public class WebApiErrorDialogSetting
    {
        public string Title;
        public string Message;
        public CSDEF.ERRORS.ERROR_DIALOG_BTN_MODE[] BtnModes;
        public string[] BtnScenes;
        public string[] BtnLabels;

        /// <summary>
        /// 結果コードとエラーコードに合う行を探す。マスター本体の読込前は PreMasterErrorDialog から。
        /// エラーコードが一致する行、無ければエラーコード空の行、無ければ結果コード 0 の行。
        /// </summary>
        public static WebApiErrorDialogSetting Find(int resultCode, string errorCode)
        {
            var rows = MasterData.ErrorDialog.IsLoaded()
                ? MasterData.ErrorDialog.ToList()
                : (MasterData.PreErrorDialog.IsLoaded() ? MasterData.PreErrorDialog.Cast<MasterErrorDialog>().ToList() : null);
            if (rows == null)
            {
                return null;
            }
            // Example with result 500 and error "E1": a row (500, "E1") wins, then a row (500,
            // ""), then the first row with result 0 whatever its error code.
            var row = rows.FirstOrDefault(r => r.ResultCode == resultCode && r.ErrorCode == errorCode)
                ?? rows.FirstOrDefault(r => r.ResultCode == resultCode && r.ErrorCode == string.Empty)
                ?? rows.FirstOrDefault(r => r.ResultCode == 0);
            if (row == null)
            {
                return null;
            }
            // ラベルの無いボタン2は出さない
            bool twoButtons = row.Btn2Label != string.Empty;
            // The three arrays always have the same length, one or two, so the index of the chosen
            // button reads a mode, a scene and a label at the same position.
            return new WebApiErrorDialogSetting
            {
                Title = row.Title,
                Message = row.Message,
                BtnModes = twoButtons ? new[] { row.Btn1Mode, row.Btn2Mode } : new[] { row.Btn1Mode },
                BtnScenes = twoButtons ? new[] { row.Btn1Scene, row.Btn2Scene } : new[] { row.Btn1Scene },
                BtnLabels = twoButtons ? new[] { row.Btn1Label, row.Btn2Label } : new[] { row.Btn1Label },
            };
        }
    }
}
