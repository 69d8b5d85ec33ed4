/*
 * Fixed ten-slot view whose slots are the keys StampId1 to StampId10, each read as an unsigned
 * integer, with 0 for a missing key.
 */
using System.Collections.Generic;

namespace Ws.WorkData.User
{
    [System.Serializable]
    public sealed class StampDeckWork : WorkNode
    {
        public StampDeckWork() { }
        public StampDeckWork(Dictionary<string, object> rootDic, string dicKey = null) : base(rootDic, dicKey) { }
        public StampDeckWork(WorkNode parent, string dicKey) : base(parent, dicKey) { }

        public uint StampId1 { get { return GetUint("StampId1"); } }
        public uint StampId2 { get { return GetUint("StampId2"); } }
        public uint StampId3 { get { return GetUint("StampId3"); } }
        public uint StampId4 { get { return GetUint("StampId4"); } }
        public uint StampId5 { get { return GetUint("StampId5"); } }
        public uint StampId6 { get { return GetUint("StampId6"); } }
        public uint StampId7 { get { return GetUint("StampId7"); } }
        public uint StampId8 { get { return GetUint("StampId8"); } }
        public uint StampId9 { get { return GetUint("StampId9"); } }
        public uint StampId10 { get { return GetUint("StampId10"); } }

        /// <summary>
        /// Builds a new list on each call in slot order 1 to 10, always with ten entries, so an
        /// empty slot shows as 0 at its index; for example, with only StampId2 set to 7 the result
        /// is 0, 7, 0, 0, 0, 0, 0, 0, 0, 0.
        /// </summary>
        public ExtReadOnlyCollection<uint> GetStampIds()
        {
            List<uint> list = new List<uint>{ StampId1, StampId2, StampId3, StampId4, StampId5, StampId6, StampId7, StampId8, StampId9, StampId10 };
            return new ExtReadOnlyCollection<uint>(list);
        }
    }
}
