// Stand-in for the game server: user.SetOption, keeping the player's settings (push, sound, language, graphics, card lock).
namespace WsServer
{
	public sealed partial class Server
	{
		[Command("user.SetOption")]
		private void SetOption(Request req, Answer ans)
		{
			Player p = req.Player;
			foreach (var kv in req.Params)
			{
				if (kv.Key != "bundle_build_no" && kv.Key != "version")
				{
					p.Option[kv.Key] = kv.Value;
				}
			}
			p.Language = req.Long("LanguageText");
			ans.State("User")["Option"] = p.OptionState();
		}
	}
}
