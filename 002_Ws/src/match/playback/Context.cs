namespace match.playback
{
	/// <summary>再生の状況 (再生管理が持つ). 持つものはまだ無い</summary>
	internal class Context
	{
	}
}
