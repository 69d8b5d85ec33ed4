/*
 * Helpers for the work data: a time-based regeneration formula, small extension methods over work
 * nodes, and private helpers that build nodes from JSON text.
 */
using Ws.WorkData.Common;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

namespace Ws.WorkData
{
    public static class WorkUtil
    {
        /// <summary>
        /// 経過時間を計算して値を計算する
        /// </summary>
        /// <returns></returns>
        public static int GetNowValue(int value, System.DateTime lastUpdated, int TimeSecInterval, int increaseAmount, int max, int min)
        {

            // Adds increaseAmount for every whole TimeSecInterval elapsed since lastUpdated, then
            // clamps the result. For example, value 3 with 650 seconds elapsed, interval 300,
            // amount 1, max 10 and min 0: 650/300 truncates to 2, giving 5. lastUpdated must be on
            // the same clock as WTTime.GetNowJST; a later lastUpdated gives a negative count.
            var now = WTTime.GetNowJST();
            var timeDif = now - lastUpdated;

            // 経過した間隔の数
            int value_New = (int)(timeDif.TotalSeconds / TimeSecInterval);

            // 何倍の割合か + もとの値
            value += increaseAmount * value_New;

            // Min is applied before Max, so if min exceeds max the result is min.
            value = System.Math.Max(System.Math.Min(value, max), min);

            return value;
        }


        public static int GetNowValue(int value, System.DateTime lastUpdated, int TimeSecInterval, int max)
        {
            // The starting value doubles as the lower bound, so the result never falls below it;
            // for example 8 with max 10 after three intervals gives 10.
            return GetNowValue(value, lastUpdated, TimeSecInterval, 1, max, value);
        }

        #region WorkData拡張

        /// <summary>
        /// Returns the override text Str when it is non-empty, otherwise the text looked up by
        /// StrKey.
        /// </summary>
        public static string GetDispStr(this DispStringWork dispStringWork)
        {
            // 強制書き換え文言があればそれを返す。
            return string.IsNullOrEmpty(dispStringWork.Str) ? TextResources.GetText(dispStringWork.StrKey) : dispStringWork.Str;
        }

        public static bool IsEmptyDeck(this DeckWork deckWork)
        {
            // A deck counts as empty when its first position holds card id 0, whatever the other
            // positions hold.
            return deckWork.Pos1UserCardId == 0;
        }

        public static List<uint> GetUintValues(this WorkNodeDic<UintValueWork> uintValues)
        {
            // Values come out in the order in which the underlying id dictionary enumerates.
            return uintValues.Select(v => v.Value).ToList();
        }

        public static List<ulong> GetUlongValues(this WorkNodeDic<UlongValueWork> ulongValues)
        {
            return ulongValues.Select(v => v.Value).ToList();
        }

        #endregion WorkData拡張

        #region デバッグ用

        public static WorkNodeDic<T> LoadDicFromJsonFileDebug<T>(string filePath) where T : WorkNode, new()
        {
            return null;
        }

        public static T LoadFromJsonFileDebug<T>(string filePath) where T : WorkNode, new()
        {
            return null;
        }

        private static WorkNodeDic<T> LoadDicDebug<T>(string json) where T : WorkNode, new()
        {
            var dic = new WorkNodeDic<T>();
            dic.Init(MiniJSON.Json.Deserialize(json) as Dictionary<string, object>, null);
            return dic;
        }

        private static T LoadDebug<T>(string json) where T : WorkNode, new()
        {
            var t = new T();
            t.Init(MiniJSON.Json.Deserialize(json) as Dictionary<string, object>, null);
            return t;
        }

        #endregion デバッグ用
    }
}
