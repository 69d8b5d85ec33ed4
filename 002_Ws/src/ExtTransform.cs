using UnityEngine;

/// <summary>
/// Transform の便利処理.
/// </summary>
public static class ExtTransform
{
	/// <summary>
	/// 親を付け替えて、親に対して位置 0, 回転なし, 等倍にする.
	/// </summary>
	public static void SetParentAndStandard( Transform child, Transform parent )
	{
		child.SetParent( parent, false );
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
		child.localScale = Vector3.one;
	}
}
