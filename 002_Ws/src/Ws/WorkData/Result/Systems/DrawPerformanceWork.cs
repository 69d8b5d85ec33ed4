/*
 * Holds a single flag, IsHighQuality, read from the key of that name with false as the fallback
 * argument; like the other nodes, it can be built from a root dictionary or from a parent node and
 * key.
 */
using System;
using System.Collections.Generic;

/**
* @file
* @brief "systems"キー
*/
namespace Ws.WorkData.Result.Systems
{
    [Serializable]
    public sealed class DrawPerformanceWork : WorkNode
    {
        public DrawPerformanceWork()
        {
        }

        public DrawPerformanceWork(Dictionary<string, object> rootDic, string dicKey = null)
            : base(rootDic, dicKey)
        {
        }

        public DrawPerformanceWork(WorkNode parent, string dicKey)
            : base(parent, dicKey)
        {
        }

        public bool IsHighQuality { get { return GetBool("IsHighQuality", false); } }
    }
} //Systems
