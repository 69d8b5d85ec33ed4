using System.Linq;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Issue 15 (job 21): a scratch card, given by a mission's reward, waits in the mailbox; opening its mail scratches it
    // (user.OpenMail's ScratchCardResults, drawn from the card's MasterRewardProb group) and goes to "Scratch".
    public class ScratchTests : PlayerRun
    {
        // job 21: the mailbox's login bonus mail clears mission 2, whose reward is a scratch card; at the next start the
        // mailbox lists it and opening it (OK) goes to "Scratch" (where the prefab's panels and settings are missing)
        [Fact]
        public void ScratchCardFromAMissionOpensTheScratchScreen()
        {
            Play( NewAccountThroughTutorial );
            var mission = PlayLines( ToHome.Concat( new[] { "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickPresent", "run 60",
                "call MailBoxMainBaseObj.OnClickGet 1", "run 60", "call MailBoxMainBaseObj.OnClickCloseMessage", "call MailBoxMainBaseObj.OnClickClose", "run 60",
                "call MainHomeBaseObj.OnClickMission", "run 200", "call AcademyRegularBaseObj.getRewardProc 2", "run 100" } ).ToArray() );
            Assert.Contains( mission, l => l.EndsWith( "ItemGetDialog(Clone)/_msgText: スクラッチカード x1" ) );
            var lines = PlayLines( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400", "call WebViewManager.CloseDialog",
                "call MainHomeBaseObj.OnClickPresent", "run 60", "call MailBoxMainBaseObj.OnClickGet 2", "run 30", "call BasicMessageDialog.onButtonClicked 1", "run 100" );
            Assert.Contains( lines, l => l.EndsWith( "_objLoopItem(Clone)/_txtItemName: スクラッチカード" ) );
            Assert.Equal( "scene: Scratch", lines.Last( l => l.StartsWith( "scene: " ) ) );
        }
    }
}
