// Stand-in for the native clipboard plug-in (ClipboardObject): the text set is kept as the
// device clipboard of the running program.
public class ClipboardObject
{
	private static string s_clipboard = string.Empty;
	private bool m_open;

	public void init()
	{
		m_open = true;
	}

	public void setClipboard(string text)
	{
		if (m_open)
		{
			s_clipboard = text;
		}
	}

	public void destroy()
	{
		m_open = false;
	}
}
