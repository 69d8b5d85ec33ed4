using System.Linq;
using Xunit;

namespace Tests.Jobs
{
    // Job 19: nothing in the game opens the league screens but themselves, so they are reached as its testers reach them: the
    // debug overlay turns the SceneSelecter start on before "Initial" picks the next scene, and SceneSelecter (signed in by its
    // GetMyInfo button) opens them by name.
    public class LeagueTests : PlayerRun
    {
        // job 19: special entry -> "LeagueMain": the standings the server gives (the player's team among eight, entered at the
        // unlock level CSDEF.LEAGUE.UNLOCK_USER_LV reached with the debug EXP) and the rewards of the league's group in its popup
        // (closed again) -> the scorer ranking -> back to the league (the popup's rows hidden)
        [Fact]
        public void LeagueScreensShowTheServersStandings()
        {
            Play( NewAccountThroughTutorial );
            Ws.WorkData.Work.Init();
            AsPlayer( new Ws.Net.DebugWscs2.User.AddExp { AddValue = 100000 } );
            var lines = PlayLines( "frames 1", "call CommonController.OnLongTouched", "frames 1", "gui シーンセレクタを起動する", "frames 1",
                "gui 画面を閉じる", "frames 400", "call SceneSelecterController.OnGetMyInfoClicked", "frames 60",
                "select SceneSelecter/dropdown LeagueSpecialEntry", "call SceneSelecterController.OnSceneSelect 0", "frames 200", "screen",
                "call LeagueSpecialEntryBaseObj.OnClickEntry", "frames 200", "call LeagueMainBaseObj.OnClickReward", "frames 10", "screen",
                "call LeagueMainPopupObj.OnClickRewardOk", "frames 10", "call LeagueMainBaseObj.OnClickScorerRanking", "frames 200", "screen",
                "call LeaguePlayerRankingBaseObj.OnClickBack", "frames 200", "screen" );
            var scenes = lines.Where( l => l.StartsWith( "scene: " ) ).Select( l => l.Substring( 7 ) ).ToList();
            Assert.Equal( new[] { "LeagueSpecialEntry", "LeagueMain", "LeaguePlayerRanking", "LeagueMain" }, scenes );
            var main = lines.Skip( lines.IndexOf( "scene: LeagueMain" ) ).TakeWhile( l => l != "scene: LeaguePlayerRanking" ).ToList();
            Assert.Equal( 8, main.Count( l => l.Contains( "_objLoopItemRanking(Clone)/_txtTeamName: " ) ) );
            Assert.Contains( "  LeagueMain/_root/LeagueMainBaseObj(Clone)/_objLoopTopRanking/_objLoopItemRanking(Clone)/_txtTeamName: Kawasaki", main );
            Assert.Contains( main, l => l.EndsWith( "_objPopupReward/_objLoopTop/_objLoopItem(Clone)/_txtRank: 2位-4位" ) );
            Assert.DoesNotContain( lines.Skip( lines.LastIndexOf( "scene: LeagueMain" ) ), l => l.Contains( "_objLoopItem(Clone)/_txtRank: " ) );
            Assert.Contains( main, l => l.EndsWith( "CvMenu/HeaderRoot(Clone)/_txtNowLv: " + CSDEF.LEAGUE.UNLOCK_USER_LV ) );
            Assert.Contains( main, l => l.Contains( "LeagueMainBaseObj(Clone)/_txtRank: " ) && !l.EndsWith( ": 0位" ) );
            Assert.Contains( "  LeaguePlayerRanking/_root/LeaguePlayerRankingBaseObj(Clone)/_txtTitle: 得点ランキング", lines );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) );

            // the next start opens "LeagueMain" before signing in: its loading request is refused as a device's whose session a
            // sign-in on another device replaced (INVALID_SESSION); the dialog's Reset ends the loading wait: back to "Title"
            var refused = PlayLines( "frames 400", "select SceneSelecter/dropdown LeagueMain", "call SceneSelecterController.OnSceneSelect 0",
                "frames 200", "screen", "call BasicMessageDialog.onButtonClicked 0", "frames 300", "screen" );
            Assert.Contains( "  CvOverlap/BasicMessageDialog(Clone)/_message: 接続が切れました。\\nタイトルに戻ります。", refused );
            Assert.Equal( "scene: Title", refused.Last( l => l.StartsWith( "scene: " ) ) );
        }
    }
}
