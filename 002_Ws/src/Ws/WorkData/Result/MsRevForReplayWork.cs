/*
 * Exposes two uint values, RevForReplayId and Rev, read from keys of the same names with 0U as the
 * fallback argument; StartMatchWork holds these nodes as entries of its MsRevForReplays
 * collection.
 */
using System;
using System.Collections.Generic;

/**
* @file
* @brief 汎用リプレイデータ.
*/
namespace Ws.WorkData.Result
{
    [Serializable]
    public sealed class MsRevForReplayWork : WorkNode
    {
        public MsRevForReplayWork()
        {
        }

        public MsRevForReplayWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public MsRevForReplayWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public uint RevForReplayId { get { return GetUint("RevForReplayId", 0U); } }

        public uint Rev { get { return GetUint("Rev", 0U); } }
    }
} 
