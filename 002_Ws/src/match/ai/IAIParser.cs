
/*
 * Declares a disposable AI parser that parses match info, can be aborted at a given AI time, and
 * pulls the match result through an event.
 */
namespace match.ai
{

   internal delegate AIMatchResult GetAIMatchResultHandler();

    internal interface IAIParser : System.IDisposable
    {
        /// <summary>試合に使うAIのデータを解析.</summary>
        /// <param name="info">試合情報.</param>
        void Parse(AIMatchInfo info);

        /// <summary>中断処理.</summary>
        /// <param name="aiTime">中断した時間.</param>
        void Abort(float aiTime);
        event GetAIMatchResultHandler GetAIMatchResult;
    }
}
