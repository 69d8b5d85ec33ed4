/*
 * Models a message dialog with an index and five display-string parts: a title, a message and
 * three button labels. Each part is a DispStringWork child that is created on first access under
 * its own key and then cached. Index is read from the node on each access.
 */
using System;
using System.Collections.Generic;

namespace Ws.WorkData.Result.Common
{
	[Serializable]
	public sealed class MessageDialogWork : WorkNode
	{
		public MessageDialogWork () : base ()
		{
		}
		
		public MessageDialogWork (Dictionary<string, object> rootDic, string dicKey = null) : base (rootDic, dicKey)
		{
		}

		public MessageDialogWork (WorkNode parent, string dicKey) : base (parent, dicKey)
		{
		}

//--- プロパティ ---//
		public uint Index {
			get {
				return GetUint("Index", 0);
			}
		}

		global::Ws.WorkData.Common.DispStringWork _title;
		public global::Ws.WorkData.Common.DispStringWork Title {
			get {
				if (_title != null) {
					return _title;
				}
				else {
					return _title = new global::Ws.WorkData.Common.DispStringWork(this, "Title");
				}
			}
		}

		global::Ws.WorkData.Common.DispStringWork _message;
		public global::Ws.WorkData.Common.DispStringWork Message {
			get {
				if (_message != null) {
					return _message;
				}
				else {
					return _message = new global::Ws.WorkData.Common.DispStringWork(this, "Message");
				}
			}
		}

		global::Ws.WorkData.Common.DispStringWork _btn1label;
		/// <summary>
		/// The three button labels follow the same lazy pattern with the keys "Btn1Label" to
		/// "Btn3Label". Each has its own cache field, so reading one label never creates the
		/// others.
		/// </summary>
		public global::Ws.WorkData.Common.DispStringWork Btn1Label {
			get {
				if (_btn1label != null) {
					return _btn1label;
				}
				else {
					return _btn1label = new global::Ws.WorkData.Common.DispStringWork(this, "Btn1Label");
				}
			}
		}

		global::Ws.WorkData.Common.DispStringWork _btn2label;
		public global::Ws.WorkData.Common.DispStringWork Btn2Label {
			get {
				if (_btn2label != null) {
					return _btn2label;
				}
				else {
					return _btn2label = new global::Ws.WorkData.Common.DispStringWork(this, "Btn2Label");
				}
			}
		}
		
		/// <summary>
		/// Adding another button means adding a new field, property and key that follow this same
		/// pattern.
		/// </summary>
		global::Ws.WorkData.Common.DispStringWork _btn3label;
		public global::Ws.WorkData.Common.DispStringWork Btn3Label {
			get {
				if (_btn3label != null) {
					return _btn3label;
				}
				else {
					return _btn3label = new global::Ws.WorkData.Common.DispStringWork(this, "Btn3Label");
				}
			}
		}
	}
}
