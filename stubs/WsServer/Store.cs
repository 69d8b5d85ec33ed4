// Stand-in for the game server: GP and BP bought back with stones (mode.store.RecoverGp / RecoverBp),
// at the prices of CSDEF.STORE (GP_RECOVERY_CONSUME_PB for a full GP, BP_RECOVERY_CONSUME_PB a BP).
using System;

namespace WsServer
{
	public sealed partial class Server
	{
		private const uint GpRecoveryConsumePb = 5;
		private const uint BpRecoveryConsumePb = 1;

		private static void TakePb(Player p, uint num)
		{
			if (p.Pb < num)
			{
				throw new CommandError(400, "NOT_ENOUGH_PB");
			}
			p.Pb -= num;
		}

		/// <summary>adds a full GP (the max) for stones, over the max if GP is left</summary>
		[Command("mode.store.RecoverGp")]
		private void RecoverGp(Request req, Answer ans)
		{
			Player p = req.Player;
			uint max = GpMax(p);
			uint now = Player.NowPoint(p.Gp, p.GpAt, max, GpIntervalSec);
			TakePb(p, GpRecoveryConsumePb);
			p.Gp = now + max;
			p.GpAt = NowJst();
			ans.State("User")["Pb"] = p.Pb;
			p.AddPointState(ans.State("User"));
		}

		/// <summary>adds RecoverNum BP (or up to the max when IsFull) for a stone each; nothing when BP is full</summary>
		[Command("mode.store.RecoverBp")]
		private void RecoverBp(Request req, Answer ans)
		{
			Player p = req.Player;
			uint now = Player.NowPoint(p.Bp, p.BpAt, p.BpMax, BpIntervalSec);
			var result = ans.State("Result", "Mode", "Store", "RecoverBp");
			uint num = req.Bool("IsFull") ? p.BpMax - Math.Min(now, p.BpMax) : Math.Min((uint)req.Long("RecoverNum"), p.BpMax - Math.Min(now, p.BpMax));
			if (num == 0)
			{
				result["IsRecoverBp"] = false;
				result["RecoveryStatus"] = 2;
				return;
			}
			TakePb(p, num * BpRecoveryConsumePb);
			p.Bp = now + num;
			p.BpAt = NowJst();
			result["IsRecoverBp"] = true;
			result["RecoveryStatus"] = 0;
			ans.State("User")["Pb"] = p.Pb;
			p.AddPointState(ans.State("User"));
		}
	}
}
