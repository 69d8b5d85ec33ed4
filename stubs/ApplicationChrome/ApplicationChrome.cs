// Stand-in for ApplicationChrome, the Android status- and navigation-bar helper: it keeps the state
// asked for; there are no system bars to show or hide here.
public static class ApplicationChrome
{
	public enum States
	{
		Visible,
		Hidden,
	}

	public static States navigationBarState { get; set; }
}
