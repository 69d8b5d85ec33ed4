using UnityEngine;

//
// アニメーションの種類などを定義
// 「汎用リザルト」のIResultElementではスクリプトメインでアニメーションを行うので
// ほかのオブジェクトからはこの種類を参照するぐらいにしかつかわない
//
public sealed class Transition
{
	// 演出(トランジション)の種類
	public enum Action : int
	{
		/// <summary>
		/// None is zero, so a default Action means no animation plays.
		/// </summary>
		None      = 0,
		Appear,     // 出現系演出
		Disappear,  // 消滅系演出
	}

	// 再生タイミング
	public enum Timing : int
	{
		Start,     // 開始時
		Complete,  // 完了時
	}
}
