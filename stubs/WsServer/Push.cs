// Stand-in for the game server: mode.tm.SetPushNotificationSetting, whether the player takes the tournament's
// notifications; kept with the player's settings (account.RegistDeviceToken keeps the device's token, Account.cs).
namespace WsServer
{
	public sealed partial class Server
	{
		[Command("mode.tm.SetPushNotificationSetting")]
		private void SetPushNotificationSetting(Request req, Answer ans)
		{
			req.Player.Option["TmPushNotificationEnabled"] = req.Bool("Enabled");
			ans.State("User")["Option"] = req.Player.OptionState();
		}
	}
}
