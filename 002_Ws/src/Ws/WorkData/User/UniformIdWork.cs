/*
 * Node exposing a single unsigned Id read from its dictionary, the element type of
 * UserWork.UniformIds; a missing Id reads as 0.
 */
using System.Collections.Generic;

namespace Ws.WorkData.User
{
    [System.Serializable]
    public sealed class UniformIdWork : WorkNode
    {
        public UniformIdWork() { }
        public UniformIdWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public UniformIdWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        public uint Id { get { return GetUint("Id"); } }
    }
}
