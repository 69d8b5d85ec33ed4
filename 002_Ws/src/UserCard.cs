/// <summary>
/// ユーザーのカード.
/// </summary>
public static class UserCard
{
	/// <summary>
	/// カードを持たない(指定しない)時のユーザーカード ID.
	/// </summary>
	public const ulong NullId = 0;
}
