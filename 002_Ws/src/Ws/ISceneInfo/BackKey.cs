/*
 * Declares a single query that reports whether back-key handling is enabled.
 */
namespace Ws.ISceneInfo
{
	public interface BackKey
	{
		bool Enable();
	}
}
