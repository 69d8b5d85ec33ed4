using System.Linq;
using Xunit;

namespace Tests.Start
{
    // Jobs 1, 2: the program's start (stubs/UnityPlayer, run as the start script runs it) against the server
    // stand-in (stubs/WsServer): a new player goes boot -> "Initial" -> "Title" -> new account -> "TutorialMain" (a returning
    // player's start: HomeJobsTests.LoginBonusOfTheDayThenHome).
    public class StartTests : Tests.Jobs.PlayerRun
    {
        private static readonly string[] NewAccount =
        {
            "run 450",
            "call TitleBaseObj.OnStartButtonClicked", "run 30",
            "call TitleGameStartPopup.OnClickBtnNewData", "run 30",
            "call TitleTermsOfUsePopup.OnClickBtnNext", "run 150",
            "call TitleBulkDownloadPopup.OnClickBtnNoLoad", "run 300",
        };

        [Fact]
        public void NewPlayerGoesFromBootToTutorial()
        {
            AssertInOrder( Play( NewAccount ), "Initial", "Title", "TutorialMain" );
        }
    }
}
