using System;
using System.Collections.Generic;
using UnityEngine;

namespace Serialize
{
	/// <summary>
	/// Inspector で設定する表. Unity は Dictionary を保存しないので、キーと値の組(TPair)の並びで持つ.
	/// 組の型は閉じた型([Serializable] の派生クラス)にして使う.
	/// </summary>
	[Serializable]
	public class TableBase<TKey, TValue, TPair> where TPair : KeyAndValue<TKey, TValue>
	{
		[SerializeField]
		private List<TPair> list = new List<TPair>();
	}

	/// <summary>
	/// 表の1組
	/// </summary>
	[Serializable]
	public class KeyAndValue<TKey, TValue>
	{
		public TKey Key;
		public TValue Value;
	}
}
