// Stand-in for the native intent plug-in (IntentPlugin): the URL the app was launched or opened again with (the host
// hands it over with OpenedBy, as the device's intent) until the game clears it, and the friend-room code a link carried
// (no link form of the room is known here, so none is pending).
public class IntentPlugin
{
	private static IntentPlugin s_instance;

	private string m_initializeUrl = string.Empty;
	private string m_roomFriend = string.Empty;

	public static IntentPlugin Instance
	{
		get { return s_instance ?? (s_instance = new IntentPlugin()); }
	}

	/// <summary>The app is opened by a link: the link is the launch URL (called by the host)</summary>
	public void OpenedBy(string url)
	{
		m_initializeUrl = url ?? string.Empty;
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
