/*
 * TmWork sits above a keyed collection of TaikaiWork nodes. Each TaikaiWork reads its own ids, day
 * counters, dates and state, and hands out child nodes for schedules, results, user data, the
 * finalist border and the gacha list. Scalar values are read by key on every access. Every child
 * node or collection is created the first time its property is read and kept in a private field,
 * and it is tied to this node through the parent and key passed to its constructor.
 */
using System;
using System.Collections.Generic;

/*
 * 大会データのレスポンスデータ.
 */
namespace Ws.WorkData.Mode.Tm
{
	/// <summary>
	/// One tournament entry, reached through TmWork.Taikais or built directly from a dictionary or
	/// a parent node.
	/// </summary>
	[Serializable]
	public sealed class TaikaiWork : WorkNode
	{
		// コンストラクタ.
		public TaikaiWork ()
		{
		}

		// rootDicを指定したConstructor.
		public TaikaiWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public TaikaiWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>大会ID.</summary>
		public uint TmId {
			get {
				return GetUint ("TmId");
			}
		}

		/// <summary>
		/// Read from this entry's node under PollingIntervalSec; TmWork reads a key of the same
		/// name from its own node, and nothing here chooses between the two.
		/// </summary>
		public uint PollingIntervalSec {
			get {
				return GetUint ("PollingIntervalSec");
			}
		}

		/// <summary>
		/// Companion value under PollingIntervalSecForNewInfo, with the same per-node split as
		/// PollingIntervalSec.
		/// </summary>
		public uint PollingIntervalSecForNewInfo {
			get {
				return GetUint ("PollingIntervalSecForNewInfo");
			}
		}

		/// <summary>大会回番号.</summary>
		public uint TmNo {
			get {
				return GetUint ("TmNo");
			}
		}

		/// <summary>大会回日数.</summary>
		public uint Day {
			get {
				return GetUint ("Day");
			}
		}

		/// <summary>大会開催期間.</summary>
		public uint Period {
			// Period, PeriodMinutes and the two date values are each read separately, and none is
			// computed from the others, so they can disagree if the data does.
			get {
				return GetUint ("Period");
			}
		}

		/// <summary>大会開始日時.</summary>
		public DateTime PeriodStartDt {
			get {
				return GetDateTime ("PeriodStartDt");
			}
		}

		/// <summary>大会終了日時.</summary>
		public DateTime PeriodEndDt {
			get {
				return GetDateTime ("PeriodEndDt");
			}
		}

		/// <summary>大会開催期間（分単位）.</summary>
		public uint PeriodMinutes {
			get {
				return GetUint ("PeriodMinutes");
			}
		}

		/// <summary>大会ステート.</summary>
		public CSDEF.TM.TM_STATE TmState {
			get {
				return GetEnum< CSDEF.TM.TM_STATE > ("TmState");
			}
		}

		/// <summary>予選日程.</summary>
		private Ws.WorkData.Common.DatetimeRangeValueWork _qualifiersschedule = null;
		/// <summary>
		/// QualifiersSchedule, FinalsSchedule and AllSchedule share one pattern: a
		/// DatetimeRangeValueWork created on first read with this node and its own key, then
		/// returned from the field.
		/// </summary>
		public Ws.WorkData.Common.DatetimeRangeValueWork QualifiersSchedule {
			get {
				return (_qualifiersschedule != null) ? _qualifiersschedule
											 : _qualifiersschedule = new Ws.WorkData.Common.DatetimeRangeValueWork(this, "QualifiersSchedule");
			}
		}

		/// <summary>決勝日程.</summary>
		private Ws.WorkData.Common.DatetimeRangeValueWork _finalsschedule = null;
		public Ws.WorkData.Common.DatetimeRangeValueWork FinalsSchedule {
			get {
				return (_finalsschedule != null) ? _finalsschedule
											 : _finalsschedule = new Ws.WorkData.Common.DatetimeRangeValueWork(this, "FinalsSchedule");
			}
		}

		/// <summary>全日程.</summary>
		private Ws.WorkData.Common.DatetimeRangeValueWork _allschedule = null;
		public Ws.WorkData.Common.DatetimeRangeValueWork AllSchedule {
			get {
				return (_allschedule != null) ? _allschedule
											 : _allschedule = new Ws.WorkData.Common.DatetimeRangeValueWork(this, "AllSchedule");
			}
		}

		/// <summary>大会開催期間中に得る最高ハイスコアに対応する報酬のグループID.</summary>
		public uint BestEpHiScoreRewardGroupId {
			get {
				return GetUint ("BestEpHiScoreRewardGroupId");
			}
		}

		/// <summary>最終日結果.</summary>
		private Ws.WorkData.Mode.Tm.LastDailyResult.LastDailyResultWork _lastdailyresult = null;
		/// <summary>
		/// A single child node for the last day, whereas FixedDailyResults below is a keyed
		/// collection of per-day results.
		/// </summary>
		public Ws.WorkData.Mode.Tm.LastDailyResult.LastDailyResultWork LastDailyResult {
			get {
				return (_lastdailyresult != null) ? _lastdailyresult
											 : _lastdailyresult = new Ws.WorkData.Mode.Tm.LastDailyResult.LastDailyResultWork(this, "LastDailyResult");
			}
		}

		/// <summary>当日結果一覧.</summary>
		private WorkNodeDic<Ws.WorkData.Mode.Tm.FixedDailyResult.FixedDailyResultWork> _fixeddailyresults = null;
		public WorkNodeDic<Ws.WorkData.Mode.Tm.FixedDailyResult.FixedDailyResultWork> FixedDailyResults {
			get {
				return (_fixeddailyresults != null) ? _fixeddailyresults
											 : _fixeddailyresults = new WorkNodeDic<Ws.WorkData.Mode.Tm.FixedDailyResult.FixedDailyResultWork>(this, "FixedDailyResults");
			}
		}

		/// <summary>ユーザー情報.</summary>
		private Ws.WorkData.Mode.Tm.User.UserWork _user = null;
		/// <summary>
		/// Refers to the UserWork in Ws.WorkData.Mode.Tm.User, not the one in Ws.WorkData.Mode.Vs;
		/// the first read creates it under key User.
		/// </summary>
		public Ws.WorkData.Mode.Tm.User.UserWork User {
			get {
				return (_user != null) ? _user
											 : _user = new Ws.WorkData.Mode.Tm.User.UserWork(this, "User");
			}
		}

		/// <summary>決勝ボーダー.</summary>
		private Ws.WorkData.Mode.Tm.FinalistBorder.FinalistBorderWork _finalistborder = null;
		public Ws.WorkData.Mode.Tm.FinalistBorder.FinalistBorderWork FinalistBorder {
			get {
				return (_finalistborder != null) ? _finalistborder
											 : _finalistborder = new Ws.WorkData.Mode.Tm.FinalistBorder.FinalistBorderWork(this, "FinalistBorder");
			}
		}

		/// <summary>ガチャ情報リスト.</summary>
		private WorkNodeDic<Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork> _gachainfos = null;
		/// <summary>
		/// Collection of GachaInfoWork entries under key GachaInfos, created on first read and then
		/// reused.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork> GachaInfos {
			get {
				return (_gachainfos != null) ? _gachainfos
											 : _gachainfos = new WorkNodeDic<Ws.WorkData.Mode.Tm.GachaInfo.GachaInfoWork>(this, "GachaInfos");
			}
		}

		/// <summary>プレオープン中かどうか.</summary>
		public bool IsPreOpen {
			get {
				return GetBool ("IsPreOpen");
			}
		}

	}
	/// <summary>
	/// Top node of this mode: two flags, a keyed collection of TaikaiWork entries and several
	/// timing values.
	/// </summary>
	[Serializable]
	public sealed class TmWork : WorkNode
	{
		// コンストラクタ.
		public TmWork ()
		{
		}

		// rootDicを指定したConstructor.
		public TmWork (Dictionary<string, object> rootDic, string dicKey = null)
			: base (rootDic, dicKey)
		{
		}

		// parentとdicKeyを指定したコンストラクタ.
		public TmWork (WorkNode parent, string dicKey)
			: base (parent, dicKey)
		{
		}

		/// <summary>解禁可否.</summary>
		public bool isReleased {
			get {
				return GetBool ("isReleased");
			}
		}

		/// <summary>当日結果ボタン表示有無.</summary>
		public bool isDispFixedRankPageButton {
			get {
				return GetBool ("isDispFixedRankPageButton");
			}
		}

		/// <summary>大会リスト.</summary>
		private WorkNodeDic<Ws.WorkData.Mode.Tm.TaikaiWork> _taikais = null;
		/// <summary>
		/// Each element of this collection is a TaikaiWork; the collection object itself is created
		/// on first read and kept in _taikais.
		/// </summary>
		public WorkNodeDic<Ws.WorkData.Mode.Tm.TaikaiWork> Taikais {
			get {
				return (_taikais != null) ? _taikais
											 : _taikais = new WorkNodeDic<Ws.WorkData.Mode.Tm.TaikaiWork>(this, "Taikais");
			}
		}

		/// <summary>
		/// UpdateBtnReloadSec, RankAndReplayListCacheSec and the two polling values below are plain
		/// unsigned reads by key, with no default or range applied in this class.
		/// </summary>
		public uint UpdateBtnReloadSec {
			get {
				return GetUint ("UpdateBtnReloadSec");
			}
		}

		public uint RankAndReplayListCacheSec {
			get {
				return GetUint ("RankAndReplayListCacheSec");
			}
		}

		/// <summary>
		/// Same key names as on TaikaiWork, but read here from the top node.
		/// </summary>
		public uint PollingIntervalSec {
			get {
				return GetUint ("PollingIntervalSec");
			}
		}

		public uint PollingIntervalSecForNewInfo {
			get {
				return GetUint ("PollingIntervalSecForNewInfo");
			}
		}

	}
}
