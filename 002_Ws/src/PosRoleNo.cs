/*
 * Names a Tuple's Item1 Role and Item2 No; equality and hashing come from Tuple.
 */
using System;

/// <summary>
/// ポジションの役割と番号の組
/// </summary>
public class PosRoleNo<T1, T2> : Tuple<T1, T2>
{
    public PosRoleNo(T1 role, T2 no) : base(role, no)
    {
    }

    public T1 Role { get { return Item1; } }

    public T2 No { get { return Item2; } }
}
