using System;
using System.Collections.Generic;
using System.Linq;
using Ws.WorkData;
using Xunit;

namespace Tests.Jobs
{
    // Job 21: a scratch card, given by a mission's reward, waits in the mailbox; opening its mail scratches it
    // (user.OpenMail's ScratchCardResults, drawn from the card's MasterRewardProb group) and goes to "Scratch".
    public class ScratchTests : PlayerRun
    {
        // job 21: the mailbox's login bonus mail clears mission 2, whose reward is a scratch card; at the next start the
        // mailbox lists it and opening it (OK) goes to "Scratch": a panel per reward, "open all" uncovers them, a tap shows
        // the rewards won (OK) and home shows the money won
        [Fact]
        public void ScratchCardFromAMissionOpensTheScratchScreen()
        {
            Play( NewAccountThroughTutorial );
            var mission = PlayLines( ToHome.Concat( new[] { "call WebViewManager.CloseDialog", "call MainHomeBaseObj.OnClickPresent", "run 60",
                "call MailBoxMainBaseObj.OnClickGet 1", "run 60", "call MailBoxMainBaseObj.OnClickCloseMessage", "call MailBoxMainBaseObj.OnClickClose", "run 60",
                "call MainHomeBaseObj.OnClickMission", "run 200", "call AcademyRegularBaseObj.getRewardProc 2", "run 100" } ).ToArray() );
            Assert.Contains( mission, l => l.EndsWith( "ItemGetDialog(Clone)/_msgText: スクラッチカード x1" ) );
            var lines = PlayLines( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 400", "call WebViewManager.CloseDialog",
                "call MainHomeBaseObj.OnClickPresent", "run 60", "call MailBoxMainBaseObj.OnClickGet 2", "run 30", "call BasicMessageDialog.onButtonClicked 1", "run 100",
                "call ScratchBaseObj.OnClickOpenAll", "run 200", "click _TweenTapScreen", "run 30", "call BasicMessageDialog.onButtonClicked 1", "run 60" );
            Assert.Contains( lines, l => l.EndsWith( "_objLoopItem(Clone)/_txtItemName: スクラッチカード" ) );
            // the mail's reward row (MasterReward 15, its mail text) is found
            Assert.DoesNotContain( lines, l => l.Contains( "failed (name:MasterReward" ) );
            Assert.Contains( lines, l => l.Contains( "ScratchBaseObj(Clone)/_PanelItems0/_TextNum: " ) );
            var scratched = lines.SkipWhile( l => !l.EndsWith( "OnClickOpenAll" ) ).ToList();
            Assert.Contains( scratched, l => l.Contains( "BasicMessageDialog(Clone)/_message: " ) );
            Func<IEnumerable<string>, long> money = ls => long.Parse( ls.Last( l => l.Contains( "MainHomeBaseObj(Clone)/_txtMoney: " ) ).Split( ' ' ).Last() );
            Assert.True( money( scratched ) > money( lines.TakeWhile( l => !l.StartsWith( "scene: Scratch" ) ) ) );
            Assert.Equal( "scene: MainHome", lines.Last( l => l.StartsWith( "scene: " ) ) );
        }
    }
}
