using Ws.WorkData;

/// <summary>
/// DeepCopy with the type taken from the node it is called on (work.DeepCopy()).
/// </summary>
internal static class ExWorkNode
{
	public static T DeepCopy<T>(this T node) where T : WorkNode, new()
	{
		return node.DeepCopy<T>();
	}
}
