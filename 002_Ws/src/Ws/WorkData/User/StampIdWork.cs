/*
 * Node exposing a single unsigned Id read from its dictionary, the element type of
 * UserWork.StampIds; a missing Id reads as 0.
 */
using System.Collections.Generic;

namespace Ws.WorkData.User
{
    [System.Serializable]
    public sealed class StampIdWork : WorkNode
    {
        public StampIdWork() { }
        public StampIdWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public StampIdWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        public uint Id { get { return GetUint("Id"); } }
    }
}
