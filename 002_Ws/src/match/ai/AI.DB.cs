/*
 * AIMatchInfo is the per-frame snapshot the AI loop hands to its parser; the parser throws
 * NeedRestartAI or NeedPauseAI to make the loop reinitialise the native AI or wait for Resume.
 */
using System;
using UnityEngine;
using match.defines;

namespace match.ai
{
	internal class AIMatchInfo
	{
		public S2MatchInterface.s2mMatchInfo MatchInfo;
		public uint MessageQueueSize;
		public int FrameCount { get; set; }
		public float AITime { get; set; }
		public S2MatchAIQueue.s2mAIQueueArray MessageQueue;
		public AIMatchInfo()
		{
			MatchInfo = new S2MatchInterface.s2mMatchInfo();
			MessageQueue = new S2MatchAIQueue.s2mAIQueueArray();
		}
	}

	internal class AIMatchResult
	{
		public S2MatchInterface.s2mResultData ResultData;
	}

	internal class NeedRestartAI : Exception { }
	internal class NeedPauseAI : Exception { }
}
