// Stand-in for the native iOS identifier-for-vendor plug-in (IdfvPlugin): the game does not run on
// iOS here, so there is no IDFV and the answer is empty, as on other platforms.
public class IdfvPlugin
{
	private static IdfvPlugin s_instance;

	public static IdfvPlugin Instance
	{
		get { return s_instance ?? (s_instance = new IdfvPlugin()); }
	}

	public string GetIdfv()
	{
		return string.Empty;
	}
}
