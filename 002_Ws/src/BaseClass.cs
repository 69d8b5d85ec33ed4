using System;

/// <summary>
/// 破棄処理を持つクラスの基底.
/// </summary>
public abstract class BaseClass : IDisposable
{
	public virtual void Dispose()
	{
	}
}
