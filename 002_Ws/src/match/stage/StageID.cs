/*
 * A serializable stage ID that holds the stage name used for stage lookup and creation.
 */
using System;

namespace match.stage
{
	/// <summary>ステージID. ステージ名.</summary>
	[Serializable]
	internal struct StageID
	{
		public string ID;
	}
}
