// Stand-in for the native intent plug-in (IntentPlugin): the URL the app was launched with and the
// friend-room code it carried. The game here is never launched by a link, so neither is pending.
public class IntentPlugin
{
	private static IntentPlugin s_instance;

	private string m_initializeUrl = string.Empty;
	private string m_roomFriend = string.Empty;

	public static IntentPlugin Instance
	{
		get { return s_instance ?? (s_instance = new IntentPlugin()); }
	}

	public string GetInitializeUrl()
	{
		return m_initializeUrl;
	}

	public void ClearInitializeUrl()
	{
		m_initializeUrl = string.Empty;
	}

	public string GetRoomFriend()
	{
		return m_roomFriend;
	}

	public void ClearRoomFriend()
	{
		m_roomFriend = string.Empty;
	}
}
