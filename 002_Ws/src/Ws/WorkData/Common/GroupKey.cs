using System;

namespace Ws.WorkData.Common
{
    /// <summary>
    /// 3 つの値をまとめたキー (GroupBy 用: 値が全部等しければ同じキー)
    /// </summary>
    public class GroupKey<T1, T2, T3> : Tuple<T1, T2, T3>
    {
        public GroupKey(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3)
        {
        }
    }
}
