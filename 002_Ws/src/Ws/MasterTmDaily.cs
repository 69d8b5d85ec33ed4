/*
 * Handle onto one MasterTmDaily row for a single day of a tournament: ids, day number, qualifier
 * border rank, and eight period start hours stored as separate int columns. GetPeriodStartHours
 * gathers those eight columns into one read-only list and caches it on the handle. Because
 * MasterDataAccessor keeps one handle per id, that cache lives as long as the accessor does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// tm_id(uint)	トーナメントID
    /// tm_no(uint)	トーナメント番号
    /// day(uint)	トーナメント開催日
    /// qualifiers_border_rank(uint)	本戦出場ボーダーのランク
    /// period_no_1_start_hour(int)	マッチ時間帯No.1の開始時刻
    /// period_no_2_start_hour(int)	マッチ時間帯No.2の開始時刻
    /// period_no_3_start_hour(int)	マッチ時間帯No.3の開始時刻
    /// period_no_4_start_hour(int)	マッチ時間帯No.4の開始時刻
    /// period_no_5_start_hour(int)	マッチ時間帯No.5の開始時刻
    /// period_no_6_start_hour(int)	マッチ時間帯No.6の開始時刻
    /// period_no_7_start_hour(int)	マッチ時間帯No.7の開始時刻
    ///period_no_8_start_hour(int)	マッチ時間帯No.8の開始時刻
    ///</summary>
    [Serializable]
    public class MasterTmDaily : MasterBase
    {
        /// <summary>
        /// Required for creation through MasterDataAccessor's new() constraint.
        /// </summary>
        public MasterTmDaily()
        {
            // This matches the class name that the accessor enumerates by.
            MsName = "MasterTmDaily";
        }

        ///<summary>トーナメントID</summary>
        public uint TmId => MasterData.Manager.Data.GetUint(MsName, idKey, "tm_id");

        ///<summary>トーナメント番号</summary>
        public uint TmNo => MasterData.Manager.Data.GetUint(MsName, idKey, "tm_no");

        ///<summary>トーナメント開催日</summary>
        public uint Day => MasterData.Manager.Data.GetUint(MsName, idKey, "day");

        ///<summary>本戦出場ボーダーのランク</summary>
        public uint QualifiersBorderRank => MasterData.Manager.Data.GetUint(MsName, idKey, "qualifiers_border_rank");

        ///<summary>マッチ時間帯No.1の開始時刻</summary>
        public int PeriodNo1StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_1_start_hour");

        ///<summary>マッチ時間帯No.2の開始時刻</summary>
        public int PeriodNo2StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_2_start_hour");

        ///<summary>マッチ時間帯No.3の開始時刻</summary>
        public int PeriodNo3StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_3_start_hour");

        ///<summary>マッチ時間帯No.4の開始時刻</summary>
        public int PeriodNo4StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_4_start_hour");

        ///<summary>マッチ時間帯No.5の開始時刻</summary>
        public int PeriodNo5StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_5_start_hour");

        ///<summary>マッチ時間帯No.6の開始時刻</summary>
        public int PeriodNo6StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_6_start_hour");

        ///<summary>マッチ時間帯No.7の開始時刻</summary>
        public int PeriodNo7StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_7_start_hour");

        ///<summary>マッチ時間帯No.8の開始時刻</summary>
        public int PeriodNo8StartHour => MasterData.Manager.Data.GetInt(MsName, idKey, "period_no_8_start_hour");

        /// <summary>
        /// This stays null until the first GetPeriodStartHours call and then holds that call's
        /// result for the handle's lifetime.
        /// </summary>
        private ReadOnlyCollection<int> _GetPeriodStartHours;

        ///<summary>マッチ時間帯＋開始時刻の配列を返す</summary>
        public ReadOnlyCollection<int> GetPeriodStartHours()
        {
            // Later calls return the first snapshot and do not read the columns again, so changes
            // made to Data after the first call are not seen here.
            if (_GetPeriodStartHours != null)
            {
                return _GetPeriodStartHours;
            }

            // Index 0 holds period 1 and index 7 holds period 8; for example, columns
            // 9,12,15,18,20,21,22,23 give [9,12,15,18,20,21,22,23]. The count is always eight.
            List<int> periodStartHours = new List<int>
            {
                PeriodNo1StartHour,
                PeriodNo2StartHour,
                PeriodNo3StartHour,
                PeriodNo4StartHour,
                PeriodNo5StartHour,
                PeriodNo6StartHour,
                PeriodNo7StartHour,
                PeriodNo8StartHour,
            };

            // The wrapped list is held only here, so callers cannot modify the cached hours.
            _GetPeriodStartHours = new ReadOnlyCollection<int>(periodStartHours);
            return _GetPeriodStartHours;
        }

    }
}
