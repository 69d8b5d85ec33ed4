using System;
using System.Linq;
using Xunit;

namespace Tests.Jobs
{
    // Job 33: a delivered local push, and the store-review prompt. Home asks ReviewManager for it once the player has seen the first explanation (here
    // set by recovering deleted data) and the review count has grown (gacha results add new top-rarity cards; the gacha
    // menu's draw buttons are prefab content, so the developer screen Vellarex's review page adds to the count).
    public class PushReviewTests : PlayerRun
    {
        // job 33: at 2 the home shows the review dialog (over the day's news page, closed first, which blocks its buttons);
        // its review button opens the store page of the server's URLs, and the prompt does not come back
        [Fact]
        public void HomeShowsTheReviewPromptOnceTheCountIsReached()
        {
            Play( NewAccountThroughTutorial );
            Play( ToHome.Concat( DataDeletedAndRecovered ).ToArray() );
            Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", "1" );
            try
            {
                Play( "run 400", "select SceneSelecter/dropdown Vellarex", "call SceneSelecterController.OnSceneSelect 0", "run 60",
                    "call VellarexSelectButtonListBaseObj.OnClickButtonReview", "run 10", "call VellarexReviewBaseObj.OnClickAddCnt",
                    "call VellarexReviewBaseObj.OnClickAddCnt", "run 1" );
            }
            finally
            {
                Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", null );
            }

            var lines = PlayLines( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 500", "call WebViewManager.CloseDialog", "run 10",
                "call SRDialogAndroid.OnClickWriteReview", "run 10", "call SRDialogAndroid.OnClickClose", "run 30" );
            // the local push set at the start (due in 5 s) is delivered while the app runs: its banner scrolls the message, then closes
            Assert.Contains( lines, l => l.Contains( "CvOverlap/CommonPush(Clone)/ImageBg/Marquee/Text: [DEBUG] Welcome" ) );
            Assert.DoesNotContain( lines.SkipWhile( l => !l.EndsWith( "WebViewManager.CloseDialog" ) ), l => l.Contains( "CommonPush" ) );
            Assert.Contains( "Review info:01/01/0001 00:00:00,0,2", lines );
            Assert.Contains( lines, l => l.StartsWith( "OpenURL: http://127.0.0.1:" ) && l.EndsWith( "/store/google" ) );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) );

            // once reviewed, the next start does not ask again
            lines = PlayLines( "run 450", "call TitleBaseObj.OnStartButtonClicked", "run 500", "call SRDialogAndroid.OnClickClose" );
            Assert.Contains( lines, l => l.StartsWith( "Review info:" ) && l.EndsWith( ",2,2" ) );
            Assert.Contains( "error: no active SRDialogAndroid", lines );

            // Vellarex's review page, its dialog open, then a scene request: the request drops the dialog that the prompt's wait
            // reads, whose failure is logged (standard error) and ends that wait only, not the frame loop; the scene changes
            Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", "1" );
            try
            {
                lines = PlayLines( "run 400", "select SceneSelecter/dropdown Vellarex", "call SceneSelecterController.OnSceneSelect 0", "run 60",
                    "call VellarexSelectButtonListBaseObj.OnClickButtonReview", "run 10", "call VellarexReviewBaseObj.OnClickResetALL",
                    "call VellarexReviewBaseObj.OnClickAddCnt", "call VellarexReviewBaseObj.OnClickAddCnt", "call VellarexReviewBaseObj.OnClickShow",
                    "run 30", "click SRDialogAndroidObj(Clone)", "call VellarexSelectBaseObj.ChangeMode TUTORIAL_MATCH", "run 60" );
            }
            finally
            {
                Environment.SetEnvironmentVariable( "WS_SCENE_SELECTER", null );
            }
            Assert.Contains( "nothing took the click on SRDialogAndroidObj(Clone)", lines );
            Assert.DoesNotContain( lines, l => l.StartsWith( "error:" ) );
            Assert.Equal( "scene: MatchScene", lines.Last( l => l.StartsWith( "scene: " ) ) );
        }
    }
}
