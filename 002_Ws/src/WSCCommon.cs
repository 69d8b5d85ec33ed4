/*
 * Bundles UI helpers that run as instance coroutines or static checks: countdown text, period and
 * schedule checks against WTTime.GetNowJST, age and card-type text, emblem and reward icon
 * loading, LWF animation loading from asset bundles, reward name formatting, scroll-view sizing,
 * culture-aware search, and tutorial interactivity switches. Each coroutine that uses a guard
 * field sets it when it starts and clears it only on its normal exits. While the field is set, a
 * second call on the same instance returns at once without invoking its callback. Texture loads
 * report back through callbacks that the coroutines wait on with WaitWhile. loadAnimeLwf fills
 * fields that startAnimeLwf reads, so it must finish first.
 */
#pragma warning restore 108
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using System.Linq;
using AssetBundles;
using Ws;

public class WSCCommon
{
	/// <summary>
	/// Re-entry guard for showLimitTime. It is reset only when the countdown reaches zero or the
	/// target Text becomes null, so a countdown stopped from outside leaves later calls returning
	/// immediately.
	/// </summary>
	private bool is_do_limit_time = false;
	/// <summary>
	/// Re-entry guard for the overload of getEmblemSprites that takes a team dictionary.
	/// </summary>
	private bool is_do_get_emblem = false;
	/// <summary>
	/// Re-entry guard for the overload of getEmblemSprites that takes a uint id array; it is
	/// separate from is_do_get_emblem so both overloads can run at the same time.
	/// </summary>
	private bool is_do_get_emblem_npc = false;
	/// <summary>
	/// Re-entry guard for getAnimeLwf.
	/// </summary>
	private bool is_do_get_lwf = false;
	/// <summary>
	/// Re-entry guard for loadAnimeLwf; it is independent of getAnimeLwf's guard.
	/// </summary>
	private bool is_do_get_lwf_only = false;

	//==========================

	#region 残り時間関連

	/// <summary>
	/// 残り時間の文言を取得
	/// </summary>
	public string getLimitTimeString(DateTime endDateTime)
	{
		string remainTime = null;
		// A positive span means the end time is still in the future.
		TimeSpan ts = getTsNow(endDateTime);
		remainTime = getLimitTimeString(ts);
		return remainTime;
	}
	public string getLimitTimeString(TimeSpan ts)
	{
		string remainTime = null;
		remainTime = Util.GetRestTimeString(ts);
		return remainTime;
	}

	/// <summary>
	/// DateTimeと現在時刻からTimeSpanを取得
	/// </summary>
	public TimeSpan getTsNow(DateTime dateTime)
	{
		// The result is negative once dateTime has passed, which showLimitTime uses as its stop
		// condition.
		TimeSpan ts = dateTime - WTTime.GetNowJST();
		return ts;
	}

	/// <summary>
	/// 指定したTextに指定した日付の時刻を一秒ごとに表示する(一度に使用したら１つ目を終了するまで実行しない)
	/// </summary>
	/// <param name="txtTarget"> 表示させるTextを指定 </param>
	/// <param name="endDateTime"> 表示させる日付を指定(DateTime) </param>
	/// <param name="prefix"> "残り時間 {0}"の形式になるように指定(省略あり) </param>
	public IEnumerator showLimitTime(Text txtTarget, DateTime endDateTime, string prefix = "")
	{
		if (is_do_limit_time)
		{
			yield break;
		}
		is_do_limit_time = true;
		// Subtracting a value from itself gives TimeSpan.Zero, so the first text shown is whatever
		// Util.GetRestTimeString returns for a zero span, until the first loop pass runs.
		TimeSpan ts = endDateTime - endDateTime;
		string limitTimeString = this.getLimitTimeString(ts);
		txtTarget.text = limitTimeString;
		do
		{
			ts = this.getTsNow(endDateTime);
			// When time is up the coroutine ends without updating the text, so the last string
			// written stays on screen.
			if (ts.TotalSeconds <= 0)
			{
				is_do_limit_time = false;
				yield break;
			}

			// The prefix is a format string whose {0} receives the remaining-time text. For
			// example, with prefix "Left {0}" the text becomes "Left " followed by the time
			// string.
			if (prefix != string.Empty)
			{
				limitTimeString = string.Format(prefix, this.getLimitTimeString(endDateTime));
			}
			else
			{
				limitTimeString = this.getLimitTimeString(endDateTime);
			}
			if (limitTimeString != null)
			{
				// Stops quietly if the Text object was destroyed while waiting; the guard is
				// cleared so a new countdown can start.
				if (txtTarget == null)
				{
					is_do_limit_time = false;
					yield break;
				}
				txtTarget.text = limitTimeString;
			}
			// Refreshes once per second until time runs out.
			yield return new WaitForSeconds(1.0f);
		}
		while (true);
	}
	#endregion


	//==========================
	#region スケジュール内確認

	/// <summary>
	/// 現在時刻が指定した期間内に入っているかどうか
	/// </summary>
	/// <param name="start"> 開始日時 </param>
	/// <param name="end"> 終了日時 </param>
	/// <param name="target"> 対象 </param>
	public static bool IsWithinPeriod(DateTime start, DateTime end, System.Nullable<DateTime> target = null)
	{
		// With no target, the check uses the current time from WTTime.GetNowJST.
		DateTime date = Ws.WTTime.GetNowJST();
		if (target != null) { date = (DateTime)target; }
		// Both ends are inclusive: a date equal to start or to end counts as inside.
		if (start <= date && date <= end)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// イベントスケジュールのリストから期間内かどうかを判定
	/// </summary>
	/// <param name="StartDt"> スケジュールの開始日時 </param>
	/// <param name="EndDt"> スケジュールの終了日時 </param>
	/// <returns>期間内ならtrue</returns>
	public static bool IsWithinSchedule(WorkData.WorkNodeDic<WorkData.Common.DatetimeRangeValueWork> schedules, out DateTime StartDt, out DateTime EndDt)
	{
		StartDt = DateTime.MinValue;
		EndDt = DateTime.MinValue;
		// An empty collection skips the loop and returns false with both outputs left at
		// DateTime.MinValue.
		if (schedules.Count > 0)
		{
			foreach (var schedule in schedules)
			{
				// The first schedule in enumeration order that contains the current time wins,
				// even if later entries overlap it.
				if (WSCCommon.IsWithinPeriod(schedule.StartDt, schedule.EndDt))
				{
					StartDt = schedule.StartDt;
					EndDt = schedule.EndDt;
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	//==========================
	#region プロフィール系

	public static int getAge(DateTime birthDate)
	{
		DateTime now = WTTime.GetNowJST();
		// Starts from the year difference and subtracts one if this year's birthday has not come
		// yet. For example, birth month 3 day 15, checked on month 3 day 14 exactly 24 years
		// later, gives 24 - 1 = 23. A birthday of month 2 day 29 counts as reached only on month 3
		// day 1 in non-leap years.
		int age = now.Year - birthDate.Year;
		if (now.Month < birthDate.Month || (now.Month == birthDate.Month && now.Day < birthDate.Day)){age--;}
		return age;
	}

	public static string getCardTypeText(CSDEF.CARD.TYPE type)
	{
		// Card types not listed in the switch return this empty string.
		string cardTypeText = string.Empty;
		switch(type)
		{
		case CSDEF.CARD.TYPE.TECHNIQUE:	
			cardTypeText = TextResources.GetText("TXT_CARD_TYPE__TECHNIQUE");		
			break;
		case CSDEF.CARD.TYPE.POWER:		
			cardTypeText = TextResources.GetText("TXT_CARD_TYPE__POWER");			
			break;
		case CSDEF.CARD.TYPE.SPEED:		
			cardTypeText = TextResources.GetText("TXT_CARD_TYPE__SPEED");			
			break;
		case CSDEF.CARD.TYPE.STAMINA:	
			cardTypeText = TextResources.GetText("TXT_CARD_TYPE__STAMINA");			
			break;
		case CSDEF.CARD.TYPE.BALANCE:	
			cardTypeText = TextResources.GetText("TXT_CARD_TYPE__BALANCE");			
			break;
		}
		return cardTypeText;
	}
	#endregion

	//==========================
	#region マスタ取得周り

	public IEnumerator getEmblemSprites(GameObject go, WorkData.WorkNodeDic<WorkData.Mode.RoadToGlory.TeamWork> teamDic, Action<Dictionary<uint, Sprite>> callback)
	{
		if (is_do_get_emblem)
		{
			yield break;
		}
		is_do_get_emblem = true;
		Dictionary<uint, Sprite> spriteTeamEmb = new Dictionary<uint, Sprite>();

		//--------------------------
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		MasterRgNpc msRgNpc = null;
		MasterNpc msNpc = null;
		uint teamEmblemId = 0;
		// Emblems load one team at a time, and each step waits for the loader callback before the
		// next request.
		foreach(var temp in teamDic)
		{
			if(temp.IsPlayer)
			{
				// The player's own team always uses the user's current team emblem instead of a
				// master-data lookup.
				teamEmblemId = Ws.WorkData.Work.User.Team.EmblemId;
			}
			else
			{
				// NPC teams go through two lookups: the RgNpc record gives the NPC deck id, and
				// the Npc record for that deck gives the emblem id.
				msRgNpc = Ws.MasterData.RgNpc[temp.NpcId];
				msNpc = Ws.MasterData.Npc[msRgNpc.NpcDeckId];
				teamEmblemId = msNpc.NpcEmblemId;
			}
			isLoadEnd = false;
			// loadTexture and isLoadEnd are shared by every iteration. isLoadEnd is reset before
			// each request so that WaitWhile waits for this team's callback and not the previous
			// one.
			Ws.TextureLoader.EmblemAgent.ExecSprite(delegate (Sprite tex) {
				loadTexture = tex;
				isLoadEnd = true;
			}, teamEmblemId, true);
			yield return new WaitWhile( () => !isLoadEnd);

			// Results are keyed by NpcId. If two entries share an NpcId, the first loaded sprite
			// is kept and later ones are dropped.
			if(!spriteTeamEmb.ContainsKey(temp.NpcId))
			{
				spriteTeamEmb[temp.NpcId] = loadTexture;
			}
		}
		//--------------------------
		callback.Invoke(spriteTeamEmb);
		is_do_get_emblem = false;
		yield break;
	}

	/// <summary>
	/// In this overload an id of 0 stands for the player's team. Any other id is looked up directly
	/// in MasterData.Npc without the RgNpc step.
	/// </summary>
	public IEnumerator getEmblemSprites(GameObject go, uint[] teamIdList, Action<Dictionary<uint, Sprite>> callback)
	{
		if (is_do_get_emblem_npc)
		{
			yield break;
		}
		is_do_get_emblem_npc = true;
		Dictionary<uint, Sprite> spriteTeamEmb = new Dictionary<uint, Sprite>();

		//--------------------------
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		MasterNpc msNpc = null;
		uint teamEmblemId = 0;
		foreach(var temp in teamIdList)
		{
			if(temp == 0)
			{
				teamEmblemId = Ws.WorkData.Work.User.Team.EmblemId;
			}
			else
			{
				msNpc = Ws.MasterData.Npc[temp];
				teamEmblemId = msNpc.NpcEmblemId;
			}
			isLoadEnd = false;
			Ws.TextureLoader.EmblemAgent.ExecSprite(delegate (Sprite tex) {
				loadTexture = tex;
				isLoadEnd = true;
			}, teamEmblemId, true);
			yield return new WaitWhile( () => !isLoadEnd);

			// Duplicate ids in the array are loaded again, but only the first sprite is stored.
			if(!spriteTeamEmb.ContainsKey(temp))
			{
				spriteTeamEmb[temp] = loadTexture;
			}
		}
		//--------------------------
		callback.Invoke(spriteTeamEmb);
		is_do_get_emblem_npc = false;
		yield break;
	}

	#endregion

	//==========================
	#region Timeline系

	private IEnumerator Do(IEnumerator src)
	{
		// Advances the inner enumerator once per frame and discards what it yields. A
		// WaitForSeconds or other yield instruction inside src therefore does not pause; each step
		// simply takes one frame.
		while(src.MoveNext()){ yield return null; }
		yield break;
	}

	public IEnumerator getAnimeLwf(string bundleName, string lwfFile, string lwfInfo, GameObject parent, int height, Action<LWFObject> callbackLwf)
	{
		if(is_do_get_lwf)
		{
			yield break;
		}
		is_do_get_lwf = true;

		// Defaults to an empty array, so if the data asset cannot be loaded, the LWF loader later
		// hands back zero bytes.
		byte[] dataBytes = new byte[0];
		bool useAdd = false;
		Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();
		AssetBundleLoadAssetOperation asyncLwfObj = AsBundleManager.LoadAssetAsync(bundleName, lwfFile, typeof(TextAsset));
		if (asyncLwfObj != null)
		{
			yield return Do(asyncLwfObj);

			TextAsset textAsset = asyncLwfObj.GetAsset<TextAsset>();
			if(textAsset != null)
			{
				dataBytes = textAsset.bytes;
			}
			AssetBundleLoadAssetOperation asyncInfoObj = AsBundleManager.LoadAssetAsync(bundleName, lwfInfo, typeof(TextAsset));
			if (asyncInfoObj != null)
			{
				yield return Do(asyncInfoObj);

				TextAsset infos = asyncInfoObj.GetAsset<TextAsset>();
				if(infos != null)
				{
					int cnt = 0;
					// The info asset is line-based and blank lines are dropped. The first
					// remaining line selects additive mode, and every later line names a texture
					// in the same bundle. For example, "add", "a.png", "b.png" sets useAdd to true
					// and loads two textures.
					string[] lines = infos.text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string line in lines)
					{
						if(cnt == 0)
						{
							// The comparison is trimmed and case-insensitive, so "ADD " also
							// enables additive mode; any other text disables it.
							useAdd = line.Trim().ToLower().CompareTo("add") == 0;
						}
						else
						{
							string texName = line.Trim();
							AssetBundleLoadAssetOperation asyncTexObj = AsBundleManager.LoadAssetAsync(bundleName, texName, typeof(Texture2D));
							if (asyncTexObj != null)
							{
								yield return Do(asyncTexObj);

								Texture2D tex2d = asyncTexObj.GetAsset<Texture2D>();
								// Textures are stored under the trimmed name exactly as written in
								// the info file. This key has to match the last path segment that
								// texLoader later extracts.
								texDic[texName] = tex2d;
								//テクスチャはアンロードしちゃだめ
								AsBundleManager.UnloadAssetBundle(bundleName);
							}
						}
						cnt++;
					}
				}
				AsBundleManager.UnloadAssetBundle(bundleName);
			}
			AsBundleManager.UnloadAssetBundle(bundleName);
		}

		// Ignores the requested path and always returns the single data file loaded above.
		Func<string, byte[]> lwfLoader = delegate(string pathName)
		{
			return dataBytes;
		};
		Func<string, Texture2D> texLoader = delegate(string loadTexName)
		{
			// Keeps only the text after the last '/'. For example, "images/a.png" is looked up as
			// "a.png", and a missing entry yields null.
			string[] paths = loadTexName.Split(new char[] { '/' });
			string texPath = (paths.Length > 0)? paths[paths.Length -1]:string.Empty;
			Texture2D tex = null;
			if(texDic.ContainsKey(texPath))
			{
				tex = texDic[texPath];
			}
			return tex;
		};
		//----------------
		Action<Texture2D> texUnloader = delegate(Texture2D unloadTex) {
		};
		//----------------
		LWFObject lwf = parent.AddComponent<LWFObject>();
		// Must be called before Load, as the inline note says, so the component can be used right
		// away.
		lwf.UseUIVertexRenderer();	// LWFObjectを先に使用できるようにします
		// Loading goes through the in-memory delegates above instead of fetching files again.
		lwf.Load(lwfFile, null, string.Empty, 0f, 0.0001f, 0, null, null, true, useAdd, null, null, null, lwfLoader, texLoader, texUnloader, "LWF");	// load済みにしたデータを再ロード
		// Scales the animation to the requested pixel height.
		lwf.FitForHeight(height);
		callbackLwf.Invoke(lwf);
		is_do_get_lwf = false;
		yield break;
	}

	public IEnumerator loadAnimeLwf(string bundleName, string lwfFile, string lwfInfo)
	{
		if(is_do_get_lwf_only)
		{
			yield break;
		}
		is_do_get_lwf_only = true;

		byte[] dataBytes = new byte[0];
		// Writes to fields and not locals, so the additive flag and the loaders remain available
		// to startAnimeLwf after this coroutine ends.
		_useAdd = false;
		Dictionary<string, Texture2D> texDic = new Dictionary<string, Texture2D>();
		AssetBundleLoadAssetOperation asyncLwfObj = AsBundleManager.LoadAssetAsync(bundleName, lwfFile, typeof(TextAsset));
		if (asyncLwfObj != null)
		{
			yield return Do(asyncLwfObj);

			TextAsset textAsset = asyncLwfObj.GetAsset<TextAsset>();
			if(textAsset != null)
			{
				dataBytes = textAsset.bytes;
			}
			AssetBundleLoadAssetOperation asyncInfoObj = AsBundleManager.LoadAssetAsync(bundleName, lwfInfo, typeof(TextAsset));
			if (asyncInfoObj != null)
			{
				yield return Do(asyncInfoObj);

				TextAsset infos = asyncInfoObj.GetAsset<TextAsset>();
				if(infos != null)
				{
					int cnt = 0;
					string[] lines = infos.text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string line in lines)
					{
						if(cnt == 0)
						{
							_useAdd = line.Trim().ToLower().CompareTo("add") == 0;
						}
						else
						{
							string texName = line.Trim();
							AssetBundleLoadAssetOperation asyncTexObj = AsBundleManager.LoadAssetAsync(bundleName, texName, typeof(Texture2D));
							if (asyncTexObj != null)
							{
								yield return Do(asyncTexObj);

								Texture2D tex2d = asyncTexObj.GetAsset<Texture2D>();
								texDic[texName] = tex2d;
								//テクスチャはアンロードしちゃだめ
								AsBundleManager.UnloadAssetBundle(bundleName);
							}
						}
						cnt++;
					}
				}
				AsBundleManager.UnloadAssetBundle(bundleName);
			}
			AsBundleManager.UnloadAssetBundle(bundleName);
		}

		// Replaces any loaders from an earlier call, so only the most recently loaded animation
		// can be started.
		_lwfLoader = delegate(string pathName)
		{
			return dataBytes;
		};
		_texLoader = delegate(string loadTexName)
		{
			string[] paths = loadTexName.Split(new char[] { '/' });
			string texPath = (paths.Length > 0)? paths[paths.Length -1]:string.Empty;
			Texture2D tex = null;
			if(texDic.ContainsKey(texPath))
			{
				tex = texDic[texPath];
			}
			return tex;
		};
		//----------------
		_texUnloader = delegate(Texture2D unloadTex) {
		};
		//----------------
		is_do_get_lwf_only = false;
		yield break;
	}

	/// <summary>
	/// Set by loadAnimeLwf and read by startAnimeLwf. They remain null until loadAnimeLwf has
	/// finished at least once.
	/// </summary>
	bool _useAdd = false;
	Func<string, byte[]> _lwfLoader = null;
	Func<string, Texture2D> _texLoader = null;
	Action<Texture2D> _texUnloader = null;

	/// <summary>
	/// Builds the LWF component from the stored loaders without a coroutine. Call it only after
	/// loadAnimeLwf has completed for the same lwfFile.
	/// </summary>
	public LWFObject startAnimeLwf(string lwfFile, GameObject parent, int height)
	{
		//----------------
		LWFObject lwf = parent.AddComponent<LWFObject>();
		lwf.UseUIVertexRenderer();	// LWFObjectを先に使用できるようにします
		lwf.Load(lwfFile, null, string.Empty, 0f, 0.0001f, 0, null, null, true, _useAdd, null, null, null, _lwfLoader, _texLoader, _texUnloader, "LWF");	// load済みにしたデータを再ロード
		lwf.FitForHeight(height);
		return lwf;
	}
	#endregion

	//==========================
	#region 報酬情報、画像まわり
	/// <summary>
	/// 報酬の名前を取得(WorkManagerより取得したもの)
	/// </summary>
	/// <param name="rewardWork">マスタから取得したデータ</param>
	/// <param name="bDispNum">数も含めるなら true</param>
	public string GetRewardName(WorkData.Common.RewardWork rewardWork, bool bDispNum)
	{
		// When bDispNum is true and RewardValue is 0, the result is still the plain name, because
		// the other overload adds a count only when it is above 0.
		if(bDispNum)
			return GetRewardName (rewardWork.RewardCat1, rewardWork.RewardCat2, rewardWork.RewardCat3, rewardWork.RewardValue);
		else
			return GetRewardName (rewardWork.RewardCat1, rewardWork.RewardCat2, rewardWork.RewardCat3);
	}

	/// <summary>
	/// 報酬の名前を取得
	/// </summary>
	/// <param name="rewardNum"> 報酬の数 （数が無いのだしたくない場合 0 ）</param>
	public string GetRewardName(CSDEF.REWARD.CATE rewardCat1, uint rewardCat2, uint rewardCat3, uint rewardNum = 0, ulong option = 0UL)
	{
		string rewardName = string.Empty;
		rewardName = ItemUtil.GetRewardName(rewardCat1, rewardCat2, rewardCat3, option, 0u);
		// The suffix text is used as a format string whose {0} receives the count.
		string suffix = TextResources.GetText("TXT_NB__00056");
		switch (rewardCat1)
		{
		case CSDEF.REWARD.CATE.EB:
			// Appends the count through the suffix. For example, with rewardNum 3 the string
			// becomes rewardName, a space, and the suffix with 3 in place of {0}.
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.MONEY:
			// Money puts the count directly in front of the name with no separator.
			if (rewardNum > 0) return string.Format("{0}" + rewardName, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.CARD:
			// For cards with a count, the card's full name from master data replaces the generic
			// reward name, and the suffix is attached without a space.
			if (rewardNum > 0) return string.Format("{0}", MasterData.Card[rewardCat2].CardFullName) + string.Format(suffix, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.ITEM:
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.UNIFORM:
			// Uniforms, emblems, stamps and store coins always return their master-data name and
			// never show a count.
			return MasterData.Uniform[rewardCat2].UniformName;

		case CSDEF.REWARD.CATE.EMBLEM:
			return MasterData.Emblem[rewardCat2].Name;

		case CSDEF.REWARD.CATE.CARD_LOTTERY:
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.STAMP:
			return MasterData.Stamp[rewardCat2].StampName;

		case CSDEF.REWARD.CATE.GACHA_TICKET:
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;

		case CSDEF.REWARD.CATE.STORE_COIN:
			return MasterData.CoinStore[rewardCat2].StoreCoinName;
		case CSDEF.REWARD.CATE.VS:
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;
		case CSDEF.REWARD.CATE.SCRATCH_CARD:
			if (rewardNum > 0) return string.Format(rewardName + " " + suffix, rewardNum);
			return rewardName;
		default:
			// Categories not listed here return an empty string, even though ItemUtil was already
			// called above.
			return string.Empty;
		}
	}

	public IEnumerator GetRewardIcon(GameObject go, CSDEF.REWARD.CATE rewardCat1, uint rewardCat2, uint rewardCat3, Action<Sprite> callback)
	{
		Sprite loadTexture = null;
		bool isLoadEnd = false;
		// A single icon request; the coroutine waits for the loader callback and then passes the
		// sprite on unchanged.
		Ws.TextureLoader.IconAgent.ExecSprite(delegate (Sprite tex) {
			loadTexture = tex;
			isLoadEnd = true;
		}, rewardCat1, rewardCat2, rewardCat3);
		yield return new WaitWhile( () => !isLoadEnd);
		callback.Invoke(loadTexture);
		yield break;
	}
	#endregion

	//==========================
	#region 空文字判定

	static public bool IsNullOrWhiteSpace(string value)
	{
		// Trim removes all leading and trailing white-space, so a value made only of spaces or
		// tabs counts as empty.
		return (value == null || value.Trim() == string.Empty);
	}
	#endregion
	//==========================
	//==========================
	//==========================
	//==========================
	//http://forum.unity3d.com/threads/how-can-i-get-contentsizefitter-to-refresh-from-code.278041/
	public IEnumerator changeScrollHeightAndSize(ScrollRect targetScroll, int maxHeight, CanvasGroup targetCanvasGroup = null)
	{
		// Hides the group while the layout settles so resizing and scrollbar changes are not
		// visible, then shows it again.
		if(targetCanvasGroup != null){targetCanvasGroup.alpha = 0;}
		// Both steps run through Do, so their inner yields advance once per frame instead of
		// waiting their stated time.
		yield return Do(changeScrollHeight(targetScroll, maxHeight));
		yield return Do(checkScrollSize(targetScroll));
		if(targetCanvasGroup != null){targetCanvasGroup.alpha = 1;}
	}

	public IEnumerator changeScrollHeight(ScrollRect targetScroll, int maxHeight)
	{
		yield return new WaitForSeconds(0.1f);
		// Rounds the content height up and caps it at maxHeight. For example, 123.4 becomes 124,
		// and with maxHeight 100 the height used is 100.
		int height = (int)System.Math.Ceiling(targetScroll.content.sizeDelta.y);
		if(height > maxHeight){height = maxHeight;}
		// Requires a LayoutElement on the ScrollRect's object; its preferred height drives the
		// visible size.
		targetScroll.GetComponent<LayoutElement>().preferredHeight = height;
	}

	public IEnumerator checkScrollSize(ScrollRect targetScroll)
	{
		yield return new WaitForSeconds(0.1f);
		// Moves the content back to y = 0 before comparing sizes.
		targetScroll.content.localPosition = new Vector3(targetScroll.content.localPosition.x, 0, targetScroll.content.localPosition.z);
		// If the content fits in the viewport, the scrollbar graphics are hidden and scrolling is
		// turned off. Otherwise all three are turned back on, so calling this again after the
		// content changes restores scrolling.
		if(targetScroll.viewport.rect.height >= targetScroll.content.rect.height)
		{
			targetScroll.verticalScrollbar.GetComponent<Image>().enabled = false;
			targetScroll.verticalScrollbar.handleRect.GetComponent<Image>().enabled = false;
			targetScroll.enabled = false;
		}
		else
		{
			targetScroll.verticalScrollbar.GetComponent<Image>().enabled = true;
			targetScroll.verticalScrollbar.handleRect.GetComponent<Image>().enabled = true;
			targetScroll.enabled = true;
		}
	}
	#region タッチ
	/// <summary>
	/// タッチカウントを返します
	/// </summary>
	public static int GetTouchCount()
	{
		int touchCount = 0;
		// The number of touches currently on the screen for this frame.
		touchCount = Input.touchCount; 
		return touchCount;
	}
	#endregion

	#region 文字列検索

	public static bool IsMatchString(string textTartget, string textSearch)
	{
		bool matchFlag = false;
		//https://msdn.microsoft.com/ja-jp/library/cfzwxk1s(v=vs.110).aspx
		//https://msdn.microsoft.com/ja-jp/library/system.globalization.compareinfo.indexof(v=vs.110).aspx
		CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;

		// Uses the current culture and ignores case, hiragana versus katakana, and full-width
		// versus half-width forms. Any match position of 0 or more counts as found.
		if(compareInfo.IndexOf(textTartget, textSearch, CompareOptions.IgnoreCase |CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth) >= 0)
		{
			matchFlag = true;
		}
		else
		{
			matchFlag = false;
		}
		return matchFlag;
	}
	#endregion

	#region チュートリアル関連

	public static bool IsDispFest()
	{
		// チュートリアルを回収中かどうか
		if(WorkData.Work.Instance == null) { return false; }

		if(!WorkData.Work.Mode.Home.HomeSchedule.Exists()) { return false; }
		if(WorkData.Work.Mode.Home.HomeSchedule.Count <= 0) { return false; }

		// Returns false until first explanation 1 has been shown.
		if(!FirstExplainManager.IsAlreadyDisp(1u))
		{
			return false;
		}

		foreach(WorkData.Mode.Home.HomeSchedule.HomeScheduleWork temp in WorkData.Work.Mode.Home.HomeSchedule)
		{
			// True only when a FEST schedule contains the current time; the end time is inclusive
			// through IsWithinPeriod.
			if(IsWithinPeriod(temp.StartDt, temp.EndDt) && temp.ProcCat == CSDEF.HOME.PROC_CAT.FEST)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region マッチ組の判定を行います。
	/// <summary>
	/// マッチ組の消費値を返します
	/// </summary>
	/// <param name="costType">消費パラメーターのタイプ</param>
	/// <returns>消費パラメーターの現在値</returns>
	public static uint GetUserParamValue(Constants.Menu.Match.CostType costType)
	{
		uint costValue = 0;
		// Cost types other than GP and BP return 0.
		switch(costType)
		{
		case Constants.Menu.Match.CostType.GP:
			costValue = ExUserWork.GetNowGp(WorkData.Work.User);
			break;
		case Constants.Menu.Match.CostType.BP:
			costValue = ExUserWork.GetNowBp(WorkData.Work.User);
			break;
		}
		return costValue;
	}

	/// <summary>
	/// 対象のパラメーターが足りているか足りていないかを調べます。
	/// </summary>
	/// <returns><c>true</c>, if enough param was ised, <c>false</c> otherwise.</returns>
	public static bool IsEnoughParam(Constants.Menu.Match.CostType costType, uint costValue)
	{
		bool isEnough = false;
		switch(costType)
		{
		case Constants.Menu.Match.CostType.GP:
			// Equality counts as enough. For example, a cost of 5 with exactly 5 GP returns true.
			if(costValue <= ExUserWork.GetNowGp(WorkData.Work.User))
			{isEnough = true;}
			break;
		case Constants.Menu.Match.CostType.BP:
			if(costValue <= ExUserWork.GetNowBp(WorkData.Work.User))
			{isEnough = true;}
			break;
		default:
			// Unknown cost types are logged and reported as not enough.
			Debug.LogError("costType is not set in IsEnoughParam:" + costType);
			break;
		}
		return isEnough;
	}
	#endregion
	#region 光るエフェクト

	public static bool IsHighLightReward(uint rewardProbGroupId, CSDEF.REWARD.CATE cat1, uint cat2, uint cat3, uint value)
	{
		// First checks that the group id exists among the master keys, cast to int, to avoid
		// scanning when the group is absent.
		if (!MasterData.RewardProb.GetKeys().Contains((int)rewardProbGroupId)){
			return false;
		}
		foreach (MasterRewardProb temp in from r in MasterData.RewardProb where r.RewardProbGroupId == rewardProbGroupId select r)
		{
			// All four values must match one row exactly: category, both sub-ids and the reward
			// amount.
			if((uint)cat1 == temp.RewardCat1Id && cat2 == temp.RewardCat2Id && cat3 == temp.RewardCat3Id && value == temp.RewardNum)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region チュートリアルでのボタン動作の切り替え

	/// <summary>
	/// チュートリアルでの動作非動作切り替え
	/// </summary>
	/// <param name="isActive"></param>
	/// <param name="isMenu"></param>
	/// <param name="isLeader"></param>
	public static void SetInteractable(bool isActive, bool isMenu = true, bool isLeader = true)
	{
		// メニューのステータスを切り替える
		if (isMenu)
		{
			// Only the menu and leader parts selected by the flags are switched; both are switched
			// by default.
			MenuManager.Instance.SetInteractable(isActive);
		}

		// リーダーのステータスを切り替える
		if (isLeader)
		{
			// Collects every active TransitionLeader in the loaded scenes at call time, so leaders
			// created later are not affected.
			var leaderArr = UnityEngine.Object.FindObjectsOfType<TransitionLeader>();

			foreach (var leader in leaderArr)
			{
				leader.SetInteractable(isActive);
			}
		}
	}

	#endregion
}
