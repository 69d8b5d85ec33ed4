using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ws
{
	/// <summary>
	/// 画面の文言の差し替え.
	/// テキスト ID の文言(TextResources)を、その ID に結び付けた Text へまとめて書き込む.
	/// </summary>
	public static class TextInfo
	{
		/// <summary>
		/// 1 つのテキスト ID と書き込み先.
		/// </summary>
		public class Replace
		{
			public string id;
			public GameObject obj;		// Text を持つオブジェクト
			public Text text;
			public Text[] textList;
			public GameObject[] objList;	// Text を持つオブジェクトの一覧
			public object[] args;		// 文言の書式引数(SetArgs)

			/// <summary>
			/// 書式引数を当てはめた文言.
			/// </summary>
			public string str
			{
				get
				{
					string format = TextResources.GetText( id );
					return args != null ? string.Format( format, args ) : format;
				}
			}

			public void Set()
			{
				string value = str;
				if( obj != null )
				{
					obj.GetComponent<Text>().text = value;
				}
				if( text != null )
				{
					text.text = value;
				}
				if( objList != null )
				{
					foreach( GameObject o in objList )
					{
						o.GetComponent<Text>().text = value;
					}
				}
				if( textList != null )
				{
					foreach( Text t in textList )
					{
						t.text = value;
					}
				}
			}
		}

		/// <summary>
		/// テキスト ID ごとの差し替えの一覧.
		/// </summary>
		public class List
		{
			public Dictionary<string, Replace> dic = new Dictionary<string, Replace>();

			/// <summary>
			/// 全ての書き込み先に文言を書き込む.
			/// </summary>
			public void Set()
			{
				foreach( Replace replace in dic.Values )
				{
					replace.Set();
				}
			}

			/// <summary>
			/// 文言の書式引数を設定する(次の Set で反映).
			/// </summary>
			public void SetArgs( string id, params object[] args )
			{
				dic[ id ].args = args;
			}
		}
	}
}
