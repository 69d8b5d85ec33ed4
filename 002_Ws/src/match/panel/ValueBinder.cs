/*
 * Fills UI Text and Image objects with match data chosen by their GameObject names: a TXT_
 * resource key, or an underscore token of an optional side, an optional 1-based player number and
 * a field name. Time and score fields are live: their latest strings sit in slots laid out by the
 * Text enum, and every bound Text is rewritten when MatchEventMan reports a change, from
 * construction until Dispose. Other fields are written once at bind time from the current targets,
 * so callers set targets before BindValue, as the match-up card does with ResetAllTarget and
 * SetTargetPlayer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace match.panel
{
	internal class ValueBinder : IDisposable
	{
		private enum AnimationTime : int
		{
			TeamValuesStart = 0,
			TeamValuesEnd = TeamValuesStart + 1,
			TeamValuesCount = TeamValuesEnd - TeamValuesStart,
			TeamValuesPad = 1,

			PlayerValuesStart = 2,
			PlayerValuesEnd = PlayerValuesStart + 1,
			PlayerValuesCount = PlayerValuesEnd - PlayerValuesStart,
			PlayerValuesPad = 37,

			Max = 38,
		}

		private enum Image : int
		{
			TeamValuesStart = 0,
			TeamValuesEnd = TeamValuesStart + 1,
			TeamValuesCount = TeamValuesEnd - TeamValuesStart,
			TeamValuesPad = 1,

			PlayerValuesStart = 2,
			PlayerValuesEnd = PlayerValuesStart + 1,
			PlayerValuesCount = PlayerValuesEnd - PlayerValuesStart,
			PlayerValuesPad = 37,

			Max = 38,
		}

		/// <summary>
		/// Layout of the live slots: time values take slots 0 to 3, then a team's score sits at
		/// TeamValuesStart plus its Side value; Max sizes m_texts and m_textValues.
		/// </summary>
		private enum Text
		{
			Time,
			AdditionalTime,
			ClampedTimeMin,
			ClampedTimeSec,

			TeamValuesStart,
			Score = TeamValuesStart,
			TeamValuesEnd = TeamValuesStart + 1,
			TeamValuesCount = TeamValuesEnd - TeamValuesStart,
			TeamValuesPad = 5,

			PlayerValuesStart = 6,
			PlayerValuesEnd = PlayerValuesStart + 1,
			PlayerValuesCount = PlayerValuesEnd - PlayerValuesStart,
			PlayerValuesPad = 41,

			AccountValueStart = 42,
			AccountValueEnd = AccountValueStart + 1,
			AccountValueCount = AccountValueEnd - AccountValueStart,
			AccountValuePad = 64,

			Max = 65,
		}

		/// <summary>
		/// For each slot, the Text components to rewrite when that slot's value changes.
		/// </summary>
		private List<UnityEngine.UI.Text>[] m_texts;
		/// <summary>
		/// Latest string for each slot, so a Text bound later starts with the current value.
		/// </summary>
		private string[] m_textValues;

		private global::match.defines.Side m_targetTeam;
		private PlayerID m_targetPlayer;

		/// <summary>
		/// Chooses which space-separated token of an object name applies when the name has more
		/// than one.
		/// </summary>
		private int m_targetIndex;
		private StampID m_targetStamp;
		private int m_targetExcitementPoint;
		private int m_targetNumber;
		private Sprite m_targetImage;

		/// <summary>
		/// Group 1 is the side prefix (possibly empty), group 2 the optional player number and
		/// group 3 the field; for example, _Home3PlayerName yields Home, 3 and PlayerName.
		/// </summary>
		private static Regex g_regexPrefix = new Regex(@"^_(Home|Away|Our|Their|)([0-9]*)(.+)$");

		public ValueBinder()
		{
			// Targets are set before anything else so bindings made straight after construction
			// have a team and player. The initial calls fill the slots with 00:00, +0, 00, 00 and
			// scores of 0.
			ResetAllTarget();

			m_texts = new List<UnityEngine.UI.Text>[(int)Text.Max];
			for (int i = 0; i < m_texts.Length; ++i)
			{
				m_texts[i] = new List<UnityEngine.UI.Text>();
			}
			m_textValues = new string[(int)Text.Max];

			onTimeChanged(defines.MatchHalf.First, 0);
			onHomeScoreChanged(0);
			onAwayScoreChanged(0);

			var man = MatchEventMan.GetInstance();
			man.OnTimeChanged += onTimeChanged;
			man.OnHomeScoreChanged += onHomeScoreChanged;
			man.OnAwayScoreChanged += onAwayScoreChanged;
		}
		public void Dispose()
		{
			var man = MatchEventMan.GetInstance();
			man.OnTimeChanged -= onTimeChanged;
			man.OnHomeScoreChanged -= onHomeScoreChanged;
			man.OnAwayScoreChanged -= onAwayScoreChanged;
		}

		/// <summary>
		/// Restores no role suffix, our team and our player 0; the index, stamp, number, image and
		/// excitement point keep their values.
		/// </summary>
		public void ResetAllTarget()
		{
			RoledName = false;
			SetTargetTeam(defines.TeamTarget.Our);
			SetTargetPlayer(new PlayerID(defines.TeamTarget.Our, 0));
		}
		public void SetTargetTeam(global::match.defines.Side side)
		{
			m_targetTeam = side;
		}
		public void SetTargetTeam(defines.TeamTarget side)
		{
			SetTargetTeam(side.GetSide());
		}
		public void SetTargetPlayer(PlayerID id)
		{
			m_targetPlayer = id;
		}
		public bool RoledName { get; set; }

		public void SetTargetIndex(int index)
		{
			m_targetIndex = index;
		}
		/// <summary>
		/// Also retargets the player to the account whose ID equals userId; with no match, the
		/// player target is left unchanged.
		/// </summary>
		public void SetTargetStamp(UserID userId, StampID stamp)
		{
			m_targetStamp = stamp;
			foreach (var account in MatchCommon.Common.Data.AccountData)
			{
				if (account.ID == userId)
				{
					m_targetPlayer = account.PlayerID;
					break;
				}
			}
		}
		public void SetTargetExcitementPoint(int point)
		{
			m_targetExcitementPoint = point;
		}
		public void SetTargetNumber(int value)
		{
			m_targetNumber = value;
		}
		public void SetTargetImage(Sprite image)
		{
			m_targetImage = image;
		}

		private global::match.defines.Side getTeamTargetSide(Match match)
		{
			// An empty prefix falls back to the current team target, while Our and Their resolve
			// through GetSide.
			switch (match.Groups[1].ToString())
			{
				default:
					return m_targetTeam;
				case "":
					return m_targetTeam;
				case "Home":
					return global::match.defines.Side.Home;
				case "Away":
					return global::match.defines.Side.Away;
				case "Our":
					return defines.TeamTarget.Our.GetSide();
				case "Their":
					return defines.TeamTarget.Their.GetSide();
			}
		}
		private int getTeamTargetIndex(Match match)
		{
			return (int)getTeamTargetSide(match);
		}
		private int getTeamID(Text id, int index)
		{
			return (int)id + index;
		}
		private int getTeamID(Text id, global::match.defines.Side side)
		{
			return getTeamID(id, (int)side);
		}
		private int getTeamID(Text id, Match match)
		{
			return getTeamID(id, getTeamTargetSide(match));
		}
		private int getTeamID(Image id, int index)
		{
			return (int)id + index;
		}
		private int getTeamID(Image id, global::match.defines.Side side)
		{
			return getTeamID(id, (int)side);
		}
		private int getTeamID(Image id, Match match)
		{
			return getTeamID(id, getTeamTargetSide(match));
		}
		private int getTeamID(AnimationTime id, int index)
		{
			return (int)id + index;
		}
		private int getTeamID(AnimationTime id, global::match.defines.Side side)
		{
			return getTeamID(id, (int)side);
		}
		private int getTeamID(AnimationTime id, Match match)
		{
			return getTeamID(id, getTeamTargetSide(match));
		}
		private int getPlayerTargetIndex(PlayerID id)
		{
			// Flat index with 18 players per side: side times 18 plus number.
			return (int)id.Side * 18 + id.No;
		}
		private int getPlayerTargetIndex(global::match.defines.Side side, int no)
		{
			return (int)side * 18 + no;
		}
		private int getPlayerTargetIndex(Match match)
		{
			var side = getPlayerTargetSide(match);
			var no = getPlayerTargetNo(match);
			return getPlayerTargetIndex(side, no);
		}
		private global::match.defines.Side getPlayerTargetSide(Match match)
		{
			switch (match.Groups[1].ToString())
			{
				default:
					return m_targetPlayer.Side;
				case "":
					return m_targetPlayer.Side;
				case "Home":
					return global::match.defines.Side.Home;
				case "Away":
					return global::match.defines.Side.Away;
				case "Our":
					return defines.TeamTarget.Our.GetSide();
				case "Their":
					return defines.TeamTarget.Their.GetSide();
			}
		}
		private int getPlayerTargetNo(Match match)
		{
			// Name digits are 1-based, so 1 to 18 become 0 to 17; no digits, or a number outside 1
			// to 18, falls back to the target player's number.
			var text = match.Groups[2].ToString();
			if (text.Length <= 0)
			{
				return m_targetPlayer.No;
			}
			else
			{
				var value = int.Parse(text);
				if (value < 1 || 18 < value)
				{
					return m_targetPlayer.No;
				}
				else
				{
					return value - 1;
				}
			}
		}
		private int getPlayerID(Text id, int index)
		{
			return (int)id + index;
		}
		private int getPlayerID(Text id, Match match)
		{
			return getPlayerID(id, getPlayerTargetIndex(match));
		}
		private int getPlayerID(Text id, global::match.defines.Side side, int no)
		{
			return getPlayerID(id, getPlayerTargetIndex(side, no));
		}
		private int getPlayerID(Image id, int index)
		{
			return (int)id + index;
		}
		private int getPlayerID(Image id, Match match)
		{
			return getPlayerID(id, getPlayerTargetIndex(match));
		}
		private int getPlayerID(Image id, global::match.defines.Side side, int no)
		{
			return getPlayerID(id, getPlayerTargetIndex(side, no));
		}
		/// <summary>
		/// Text binding is tried first, and image binding runs only when the object has no Text or
		/// its name did not bind as text.
		/// </summary>
		private void bindObject(GameObject obj)
		{
			if (bindTextObject(obj))
				return;
			if (bindImageObject(obj))
				return;
		}
		private bool bindTextObject(GameObject obj)
		{
			UnityEngine.UI.Text text = obj.GetComponent<UnityEngine.UI.Text>();
			if (text == null)
				return false;

			// With several tokens, for example a name of _HomeScore _AwayScore and m_targetIndex
			// 1, the second token is used; an index past the last token leaves the object unbound.
			var tokens = obj.name.Split(' ');
			string token;
			if (tokens.Length == 1)
				token = tokens[0];
			else if (m_targetIndex < tokens.Length)
				token = tokens[m_targetIndex];
			else
				return false;

			var value = string.Empty;
			// valueId stays -1 for one-shot values; live fields set it to a slot so the Text is
			// registered for later updates.
			int valueId = -1;
			if (token.StartsWith("TXT_"))
			{
				value = Ws.TextResources.GetText(token, false);
			}
			else
			{
				if (token[0] != '_')
					return false;

				var m_prefix = g_regexPrefix.Match(token);
				if (!m_prefix.Success)
					return false;

				var stats = MatchCommon.Common.Stats;
				var data = MatchCommon.Common.Data;
				switch (m_prefix.Groups[3].ToString())
				{
					// An unknown field returns false so bindObject can still try the Image path.
					default:
						return false;
					case "Time":
						valueId = (int)Text.Time;
						break;
					case "AdditionalTime":
						valueId = (int)Text.AdditionalTime;
						break;
					case "ClampedTimeMin":
						valueId = (int)Text.ClampedTimeMin;
						break;
					case "ClampedTimeSec":
						valueId = (int)Text.ClampedTimeSec;
						break;

					case "Number":
						value = m_targetNumber.ToString();
						break;
					case "Score":
						// The score slot is TeamValuesStart plus the resolved side, the same slot
						// onHomeScoreChanged and onAwayScoreChanged write.
						valueId = getTeamID(Text.TeamValuesStart, m_prefix);
						break;
					case "TeamName":
						value = data.TeamsData[getTeamTargetIndex(m_prefix)].TeamName;
						break;
					case "PlayerName":
						value = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)].CardData.PlayerName;
						break;
					case "PlayerShortName":
						value = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)].CardData.PlayerShortName;
						break;
					case "PlayerAccountName":
					case "PlayerShortAccountName":
						// With RoledName on, the position is appended in parentheses, giving the
						// form AccountName(Position).
						if (!RoledName)
							value = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)].AccountData.AccountName;
						else
						{
							var d = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)];
							value = string.Format("{0}({1})", d.AccountData.AccountName, d.Position.ToString());
						}
						break;
					case "Grade":
						value = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)].CardData.Grade.ToString();
						break;
					case "PlayerRole":
						value = data.TeamsData[(int)getPlayerTargetSide(m_prefix)].PlayersData[getPlayerTargetNo(m_prefix)].Position.ToString();
						break;
					case "PlayerGetExcitementPoint":
						value = m_targetExcitementPoint.ToString();
						break;
				}
			}

			// One-shot values are written and forgotten; live ones take the stored slot string and
			// join that slot's list.
			if (valueId < 0)
			{
				text.text = value;
			}
			else
			{
				text.text = m_textValues[valueId];
				m_texts[valueId].Add(text);
			}
			return true;
		}
		private bool bindImageObject(GameObject obj)
		{
			UnityEngine.UI.Image image = obj.GetComponent<UnityEngine.UI.Image>();
			if (image == null)
				return false;

			var tokens = obj.name.Split(' ');
			string token;
			if (tokens.Length == 1)
				token = tokens[0];
			else if (m_targetIndex < tokens.Length)
				token = tokens[m_targetIndex];
			else
				return false;

			Sprite value = null;
			if (token[0] != '_')
				return false;

			var m_prefix = g_regexPrefix.Match(token);
			if (!m_prefix.Success)
				return false;

			var data = MatchCommon.Common.Data;

			switch (m_prefix.Groups[3].ToString())
			{
				default:
					return false;

				case "Image":
					value = m_targetImage;
					break;
				case "Emblem1":
					value = data.TeamsData[getTeamTargetIndex(m_prefix)].Emblem1;
					break;
				case "Stamp1":
					value = data.GetStampData(m_targetStamp).Image1;
					break;
			}

			image.sprite = value;

			return true;
		}
		private void unbindObject(GameObject obj)
		{
			// Only Text components are tracked, so unbinding removes the Text from every slot
			// list, and images need nothing undone.
			UnityEngine.UI.Text text = obj.GetComponent<UnityEngine.UI.Text>();
			if (text != null)
			{
				foreach (var ta in m_texts)
				{
					ta.Remove(text);
				}
				return;
			}

		}

		/// <summary>
		/// Binds root and then every descendant depth-first; a null root does nothing.
		/// </summary>
		public void BindValue(GameObject root)
		{
			if (root == null)
				return;

			bindObject(root);

			foreach (Transform child in root.transform)
			{
				BindValue(child.gameObject);
			}
		}

		public void UnbindValue(GameObject root)
		{
			if (root == null)
				return;

			unbindObject(root);

			foreach (Transform child in root.transform)
			{
				UnbindValue(child.gameObject);
			}
		}

		private void setValue(int id, string value)
		{
			// The value is stored even when nothing is bound, so later bindings pick it up.
			m_textValues[id] = value;

			if (m_texts[id].Count <= 0)
				return;

			// The list is rebuilt without entries Unity reports as null, dropping destroyed Text
			// components while updating the rest.
			var newlist = new List<UnityEngine.UI.Text>();
			foreach (var text in m_texts[id])
			{
				if (text != null)
				{
					text.text = value;
					newlist.Add(text);
				}
			}
			m_texts[id] = newlist;
		}
		/// <summary>
		/// time is seconds within the current half, and slots 0 to 3 are Time, AdditionalTime,
		/// ClampedTimeMin and ClampedTimeSec. For example, 2830 s in the first half gives minute
		/// 47, seconds 10, minuteCeil 2889/60 - 45 = 3 and additional 2. Time then reads
		/// 45:00(+2:10), AdditionalTime +3, and the clamped slots 45 and 00. In the second half the
		/// same time reads 90:00(+2:10).
		/// </summary>
		private void onTimeChanged(defines.MatchHalf matchHalf, int time)
		{
			int minute = time / 60;
			int seconds = time % 60;

			int minuteCeil = (time + 59) / 60 - 45;

			int additionalMinute = minute - 45;

			int minuteClamped = minute;
			int secondsClamped = seconds;
			// Past 45 minutes the clamped clock stops at 45:00, which becomes 90:00 in the second
			// half.
			if (minuteClamped >= 45)
			{
				minuteClamped = 45;
				secondsClamped = 0;
			}

			if (matchHalf == defines.MatchHalf.Second)
			{
				minute += 45;
				minuteClamped += 45;
			}

			if (minute > 99)
			{
				minute = 99;
				seconds = 59;
			}

			// minuteCeil counts the started minute past 45; before then it is negative and shows
			// as +0, so 600 s gives 659/60 - 45 = -35, clamped to 0.
			if (minuteCeil < 0)
			{
				minuteCeil = 0;
			}
			else if (minuteCeil > 99)
			{
				minuteCeil = 99;
			}

			if (additionalMinute < 0)
			{
				additionalMinute = 0;
			}
			else if (additionalMinute > 99)
			{
				additionalMinute = 99;
			}

			// Up to exactly 45:00 the plain clock shows, with 45 minutes added in the second half;
			// 600 s reads 10:00 in the first half and 55:00 in the second.
			if (time > 45 * 60)
			{
				setValue(0, string.Format("{0:00}:{1:00}(+{2}:{3:00})", minuteClamped, secondsClamped, additionalMinute, seconds));
			}
			else
			{
				setValue(0, string.Format("{0:00}:{1:00}", minute, seconds));
			}
			setValue(1, string.Format("+{0}", minuteCeil));
			setValue(2, string.Format("{0:00}", minuteClamped));
			setValue(3, string.Format("{0:00}", secondsClamped));
		}
		private void onHomeScoreChanged(int score)
		{
			setValue(getTeamID(Text.TeamValuesStart, global::match.defines.Side.Home), score.ToString());
		}
		private void onAwayScoreChanged(int score)
		{
			setValue(getTeamID(Text.TeamValuesStart, global::match.defines.Side.Away), score.ToString());
		}
	}
}
