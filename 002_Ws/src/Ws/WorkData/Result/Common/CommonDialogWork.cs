/*
 * Reads a dialog's content from its node: Index as an unsigned value and Title, Message and
 * BtnLabel as strings. Each is fetched by key on every access, with nothing cached.
 */
using System;
using System.Collections.Generic;

/*
 *  RESULTのダイアログ共通用のレスポンスデータ.
 */
namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class CommonDialogWork : WorkNode
	{
		// コンストラクタ.
		public CommonDialogWork ()
		{
		}

		// rootDicを指定したConstructor.
		public CommonDialogWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public CommonDialogWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>ダイアログのデザインインデックス.</summary>
		public uint Index {
			// Index is returned as a raw number, and mapping it to a dialog design is not done
			// here.
			get {
				return GetUint ("Index");
			}
		}

		/// <summary>ダイアログのタイトル.</summary>
		public string Title {
			get {
				return GetStr ("Title");
			}
		}

		/// <summary>ダイアログのメッセージ.</summary>
		public string Message {
			get {
				return GetStr ("Message");
			}
		}

		/// <summary>ボタンのラベル名.</summary>
		public string BtnLabel {
			get {
				return GetStr ("BtnLabel");
			}
		}

	}
}
