/*
 * Collects each simulated match's results and writes them as CSV files in shift_jis. ApplyMatch
 * keeps a running win, draw and loss tally per user ID in mMatchList. ApplyScore adds one score
 * row and ApplyDetail one row per player, both keyed by the current match ID taken from
 * MatchRepeaterParam. SerializeMatch rewrites match.csv whole from the tally, which is never
 * cleared there. SerializeScore and SerializeDetail append their rows under a header written once,
 * then clear their dictionaries, so a match ID can be applied again only after serialization.
 */
using System.Collections.Generic;
using System.Linq;

namespace match_repeater
{
    public class MatchResult
	{
		#region Class
		public class Match
		{
			/// <summary>
			/// Column titles for the first line of match.csv; their order must stay the same as
			/// GetBody's, since the two are written as matching CSV lines.
			/// </summary>
			public static string[] Header = new string[] {
				"ユーザーID",
				"勝ち数",
				"引き分け数",
				"負け数",
			};

			public int mUserId;
			public int mWin;
			public int mDraw;
			public int mLose;

			public Match()
			{

			}

			public string[] GetBody()
			{
				return new string[] {
					mUserId.ToString(),
					mWin.ToString(),
					mDraw.ToString(),
					mLose.ToString(),
				};
			}
		}
		#endregion


		#region Class
		/// <summary>
		/// One row per match: the match ID, both user IDs and each side's goals, in the column
		/// order of Header.
		/// </summary>
		public class Score
		{
			public static string[] Header = new string[] {
				"試合ID",
				"HomeユーザーID",
				"AwayユーザーID",
				"Home側得点",
				"Away側得点",
			};

			public int mMatchID;

			public int mHomeUserId;
			public int mAwayUserId;

			public int mHomeTeamScore;
			public int mAwayTeamScore;

			public Score()
			{

			}

			public string[] GetBody()
			{
				return new string[] {
					mMatchID.ToString(),
					mHomeUserId.ToString(),
					mAwayUserId.ToString(),
					mHomeTeamScore.ToString(),
					mAwayTeamScore.ToString(),
				};
			}
		}
		#endregion


		#region Class
		/// <summary>
		/// Statistics of one match: Header lists the 24 columns of detail.csv, and each Content in
		/// mContents becomes one player row.
		/// </summary>
		public class Detail
		{
			public static string[] Header = new string[] {
				"試合ID",
				"シード値",
				"ユーザーID",
				"フォーメーションID",
				"選手カードID",
				"選手カードLv",
				"総合値",
				"総合値_スキル分反映済み",

				"ゴール",
				"シュート",
				"パス",
				"CK",
				"間接FK",
				"ドリブル回数",
				"ドリブル勝利時",
				"パスカット",
				"タックル",
				"チェイシング",
				"セービング",
				"空中ブロック",
				"Cランクスキル",
				"Bランクスキル",
				"Aランクスキル",

				"総獲得EP",
			};

			public class Content
			{
				public int mMatchID;

				public uint mSeed;

				public int mUserID;

				public uint mFormationID;

				public uint mCardID;
				public uint mCardLv;

				public uint mTotalParamBase;
				public uint mTotalParamBaseAdd;

				public int mGoal;
				public int mShoot;
				public int mPass;
				public int mCK;
				public int mIndirectFK;
				public int mDribble;
				public int mDribbleWin;
				public int mPascCut;
				public int mTackle;
				public int mChasing;
				public int mSaving;
				public int mSkyBlock;
				public int mRankSkillC;
				public int mRankSkillB;
				public int mRankSkillA;
				public uint mTotalEP;

				public Content()
				{
					
				}

				/// <summary>
				/// Emits the 24 values in the same order as Detail.Header; a field added here needs
				/// a matching header entry.
				/// </summary>
				public string[] GetBody()
				{
					return new string[] {
						mMatchID.ToString(),
						mSeed.ToString(),
						mUserID.ToString(),

						mFormationID.ToString(),

						mCardID.ToString(),
						mCardLv.ToString(),

						mTotalParamBase.ToString(),
						mTotalParamBaseAdd.ToString(),

						mGoal.ToString(),
						mShoot.ToString(),
						mPass.ToString(),
						mCK.ToString(),
						mIndirectFK.ToString(),
						mDribble.ToString(),
						mDribbleWin.ToString(),
						mPascCut.ToString(),
						mTackle.ToString(),
						mChasing.ToString(),
						mSaving.ToString(),
						mSkyBlock.ToString(),
						mRankSkillC.ToString(),
						mRankSkillB.ToString(),
						mRankSkillA.ToString(),
						mTotalEP.ToString(),
					};
				}
			}

			public List<Content> mContents = new List<Content>();
		}
		#endregion

		/// <summary>
		/// mMatchList is keyed by user ID, while mScoreList and mDetailList are keyed by match ID.
		/// </summary>
		public Dictionary<int, Match> mMatchList = new Dictionary<int, Match>();
		public Dictionary<int, Score> mScoreList = new Dictionary<int, Score>();
		public Dictionary<int, Detail> mDetailList = new Dictionary<int, Detail>();

		public void Clear()
		{
			mMatchList.Clear();
			mScoreList.Clear();
			mDetailList.Clear();
		}

		/// <summary>
		/// Creates the folder if it is missing, and an empty file only if none exists yet;
		/// non-empty text plus a newline is then written into that new file. An existing file is
		/// left as it is, so a header lands only in a fresh file. The path is plain concatenation,
		/// so folder must end with a separator, e.g. "out/" + "score.csv".
		/// </summary>
		void CreateDirectoyrAndFile(string folder, string fileName, string text = "")
		{
			if (!System.IO.Directory.Exists(folder))
			{
				System.IO.Directory.CreateDirectory(folder);
			}

			string path = folder + fileName;
			if (!System.IO.File.Exists(path))
			{
				using (System.IO.StreamWriter fs = System.IO.File.CreateText(path))
				{
				}

				if (!string.IsNullOrEmpty(text))
				{
					using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
					{
						sw.WriteLine(text);
					}
				}
			}
		}

		/// <summary>
		/// Same steps as the overload above, and after writing non-empty text into a new file it
		/// calls ReSave to rewrite that file in shift_jis.
		/// </summary>
		void CreateDirectoyrAndFile(string folder, string fileName, string text, System.Text.Encoding encoding)
		{
			if (!System.IO.Directory.Exists(folder))
			{
				System.IO.Directory.CreateDirectory(folder);
			}

			string path = folder + fileName;
			if (!System.IO.File.Exists(path))
			{
				using (System.IO.StreamWriter fs = System.IO.File.CreateText(path))
				{
				}

				if (!string.IsNullOrEmpty(text))
				{
					using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
					{
						sw.WriteLine(text);
					}

					ReSave(path);
				}
			}
		}


		#region Match
		/// <summary>
		/// Passing empty text makes the helper create the file only; the StreamWriter below then
		/// overwrites it completely with the header and one row per user.
		/// </summary>
		public void SerializeMatch(string folder, string fileName)
		{
			CreateDirectoyrAndFile(folder, fileName, string.Empty);

			string path = folder + fileName;

			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
			{
				sw.WriteLine(GetCsvLine(Match.Header));

				foreach (Match m in mMatchList.Values)
				{
					sw.WriteLine(GetCsvLine(m.GetBody()));
				}
			}

			// The StreamWriter above wrote in its default encoding, so the finished file is
			// converted to shift_jis here.
			ReSave(path);
		}
		#endregion

		public void SerializeScore(string folder)
		{
			// The format string has no placeholders, so the name comes back unchanged.
			string fileName = string.Format("score.csv");
			System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("shift_jis");
			// The header is written only when score.csv is first created, so rows from later calls
			// pile up under a single header.
			CreateDirectoyrAndFile(folder, fileName, GetCsvLine(Score.Header), encoding);

			string path = folder + fileName;

			foreach (Score s in mScoreList.Values)
			{
				// Each row is appended with "\n" in shift_jis, opening and closing the file once
				// per row.
				System.IO.File.AppendAllText(path, GetCsvLine(s.GetBody()) + "\n", encoding);
			}

			// Clearing keeps the next call from appending these rows again, and it lets ApplyScore
			// add a key for the next match.
			mScoreList.Clear();
		}

		/// <summary>
		/// Same pattern as SerializeScore: a header only on creation, then every Content of every
		/// Detail is appended as one row.
		/// </summary>
		public void SerializeDetail(string folder, string fileName)
		{
			System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("shift_jis");
			CreateDirectoyrAndFile(folder, fileName, GetCsvLine(Detail.Header), encoding);

			string path = folder + fileName;

			foreach (Detail d in mDetailList.Values)
			{
				foreach (Detail.Content c in d.mContents)
				{
					System.IO.File.AppendAllText(path, GetCsvLine(c.GetBody()) + "\n", encoding);
				}
			}

			mDetailList.Clear();
		}

		/// <summary>
		/// Reads the file with File.ReadAllText's default decoding and writes the same text back in
		/// shift_jis. Any exception is caught and ignored, which leaves the file as it was.
		/// </summary>
		void ReSave(string path)    //shift-jisで上書き
		{
			try
			{
				string text = System.IO.File.ReadAllText(path);
				System.IO.File.WriteAllText(path, text, System.Text.Encoding.GetEncoding("shift_jis"));
			}
			catch
			{

			}
		}

		/// <summary>
		/// Joins the values with commas and no quoting, e.g. {"1","2","3"} gives "1,2,3"; an empty
		/// array gives an empty string.
		/// </summary>
		string GetCsvLine(string[] src)
		{
			string ret = string.Empty;

			for (int i = 0; i < src.Length; i++)
			{
				ret += src[i];
				if (i < (src.Length - 1))
				{
					ret += ",";
				}
			}

			return ret;
		}

		/// <summary>
		/// Adds a zeroed entry for any user not yet in the tally, then compares the two scores. For
		/// example, home 2 and away 1 adds a win to home and a loss to away, while 1–1 adds a draw
		/// to both. If both IDs are equal, that one entry takes both increments.
		/// </summary>
		public void ApplyMatch(int homeUserId, int awayUserId, ref S2MatchInterface.s2mResultData result)
		{
			if (!mMatchList.Any(match => (match.Key == homeUserId)))
			{
				mMatchList.Add(homeUserId, new Match() { mUserId = homeUserId });
			}

			if (!mMatchList.Any(match => (match.Key == awayUserId)))
			{
				mMatchList.Add(awayUserId, new Match() { mUserId = awayUserId });
			}

			var home = result.GetTeamStats(CSDEF.TEAM.SIDE.HOME);
			var away = result.GetTeamStats(CSDEF.TEAM.SIDE.AWAY);

			if (home.uScore > away.uScore)
			{
				mMatchList[homeUserId].mWin++;
				mMatchList[awayUserId].mLose++;
			}
			else if(home.uScore == away.uScore)
			{
				mMatchList[homeUserId].mDraw++;
				mMatchList[awayUserId].mDraw++;
			}
			else
			{
				mMatchList[homeUserId].mLose++;
				mMatchList[awayUserId].mWin++;
			}
		}

		public void ApplyScore(ref S2MatchInterface.s2mResultData result)
		{
			// The match and user IDs come from the shared parameter, not from arguments.
			// Dictionary.Add throws if the current match ID is still present, so SerializeScore
			// must have cleared the previous entry.
			MatchRepeaterParam param = MatchRepeaterParam.Instance;

			Score score = new Score();
			score.mMatchID = param.mCurrentMatchId;
			score.mHomeUserId = param.mMatchHomeUserId;
			score.mAwayUserId = param.mMatchAwayUserId;
			score.mHomeTeamScore = result.GetTeamStats(CSDEF.TEAM.SIDE.HOME).uScore;
			score.mAwayTeamScore = result.GetTeamStats(CSDEF.TEAM.SIDE.AWAY).uScore;

			mScoreList.Add(param.mCurrentMatchId, score);
		}

		public void ApplyDetail(ref S2MatchInterface.s2mResultData result)
		{
			MatchRepeaterParam param = MatchRepeaterParam.Instance;

			Detail detail = new Detail();
			// Builds one Content per entry of aPlayerStats and stores them as a single Detail
			// under the current match ID.
			for (int i = 0; i < result.aPlayerStats.Length; ++i)
			{
				// Entries 0–17 belong to home and 18 onward to away; e.g. i = 20 gives side 1
				// (away) and index 2.
				bool isHome = (i < 18);

				int sideIndex = isHome ? 0 : 1;
				int index = (i % 18);

				S2MatchInterface.s2mResultData.PlayerStats pl = result.GetPlayerStats((CSDEF.TEAM.SIDE)sideIndex, index);

				Detail.Content content = new Detail.Content();

				content.mMatchID = param.mCurrentMatchId;
				content.mSeed = param.mEditData.match.uRandSeed;

				content.mUserID = isHome ? param.mMatchHomeUserId : param.mMatchAwayUserId;
				content.mFormationID = param.mTeams[sideIndex].formationId;

				content.mCardID = param.mTeams[sideIndex].matchCardList[index].cardId;
				content.mCardLv = param.mTeams[sideIndex].matchCardList[index].level;

				// Sums every paramArr value over all cards of this side, so each row of a side
				// repeats the same total.
				uint totalParam = 0;
				for (int alti = 0; alti < param.mTeams[sideIndex].matchCardList.Length; alti++)
				{
					for (int parami = 0; parami < param.mTeams[sideIndex].matchCardList[alti].paramArr.Length; parami++)
					{
						totalParam += param.mTeams[sideIndex].matchCardList[alti].paramArr[parami];
					}
				}
				content.mTotalParamBase = totalParam;

				// Like the base total, this sum over paramTeam depends only on the side.
				uint totalParamAdd = 0;
				for (int j = 0; j < param.mTeams[sideIndex].paramTeam.Length; j++)
				{
					totalParamAdd += param.mTeams[sideIndex].paramTeam[j];
				}
				content.mTotalParamBaseAdd = totalParamAdd;

				// Goals are the scorers of this side and index; the scorer list is valid for the
				// total score of both sides.
				int scoredNum = result.GetTeamStats(CSDEF.TEAM.SIDE.HOME).uScore + result.GetTeamStats(CSDEF.TEAM.SIDE.AWAY).uScore;
				content.mGoal = result.aScoredPlayers.Take(scoredNum).Count(s => s.uSide == sideIndex && s.uNo == index);
				content.mShoot = pl.uShoot;
				content.mPass = pl.uPass;
				content.mCK = pl.uCK;
				content.mIndirectFK = pl.uFK;
				content.mDribble = pl.uDribble;
				content.mDribbleWin = pl.uDribbleMatchupWin;
				content.mPascCut = pl.uPasscut;
				content.mTackle = pl.uTackle;
				content.mChasing = pl.uChasing;
				content.mSaving = pl.uSave;
				content.mSkyBlock = pl.uAirplay;
				content.mRankSkillC = pl.uSkillRankC;
				content.mRankSkillB = pl.uSkillRankB;
				content.mRankSkillA = pl.uSkillRankA;
				content.mTotalEP = pl.uExcitement;

				detail.mContents.Add(content);
			}

			// Add throws on a match ID already present; SerializeDetail clears the dictionary
			// between matches.
			mDetailList.Add(param.mCurrentMatchId, detail);
        }
	}
}
