/*
 * Declares a lookup that returns an integer parameter for a given number.
 */
namespace match.playback.behavior
{
	internal interface ISelectorParameter
	{
		int GetParameter(int no);
	}
}
