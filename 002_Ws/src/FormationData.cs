using System.Collections.Generic;

/// <summary>
/// 編成画面のデータ.
/// </summary>
public static class FormationData
{
	/// <summary>
	/// 編成中のデッキ: フォーメーションと, 位置順(スタメン 11, サブ)のユーザーカード ID.
	/// </summary>
	public class DeckData
	{
		public uint FormationId;
		public List<ulong> DeckUserCardIds;
	}

	/// <summary>
	/// 予備のカードの並べ替えの条件.
	/// </summary>
	public class SortData
	{
		public Constants.Card.SORT SortKbn;
	}

	/// <summary>
	/// 端末に保存する編成画面の並べ替え・絞り込み(保存の入れ物).
	/// </summary>
	[System.Serializable]
	public class LocalSortFilterData
	{
	}
}
