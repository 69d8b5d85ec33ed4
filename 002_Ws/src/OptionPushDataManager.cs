/*
 * Schedules and cancels local notifications for GP and BP recovery, eleven-match events, guerrilla
 * training matches and tournament periods, driven by the user's option settings. setLocalPush runs
 * the five schedulers in a fixed order. Each scheduler works out the seconds until its target
 * moment from WTTime.GetNowJST. It hands that to timeControl when quiet hours are enabled, or
 * straight to runPushNotification, which picks the text and title and calls
 * PushManager.Instance.LocalPush. Each kind owns a fixed id or id block, and the static id lists
 * and PushManager's saved schedule lists carry scheduled ids and start times from one run to the
 * next.
 */
using Ws;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Ws.WorkData;
using Ws.WorkData.User;
using Ws.WorkData.Mode.Em;
using Ws.WorkData.Mode.SpMatch;
using Ws.WorkData.Mode.Tm;
using Ws.WorkData.Common;
using CampaignWork = Ws.WorkData.Common.CampaignWork;

public class OptionPushDataManager : MonoBehaviour {
	/// <summary>
	/// One GP comes back every 300 s and one BP every 1800 s; these intervals drive the
	/// time-until-full calculations below.
	/// </summary>
	private const int GP_RECOVERY_INTERVAL_SEC = 300; // GP回復間隔（秒）
	private const int BP_RECOVERY_INTERVAL_SEC = 1800; // BP回復間隔（秒）
	/// <summary>
	/// Passed to restrictScheduleDay, so only schedules falling on today's calendar date or the
	/// next two are notified.
	/// </summary>
	public const int RESTRICT_DAYS = 3;  //3日以内

	// ローカル通知用ID No
	public static readonly int LOCAL_PUSH_GP_ID = 1;
	public static readonly int LOCAL_PUSH_BP_ID = 2;
	/// <summary>
	/// Event ids are handed out one after another from 4000 by runPushEvent; a run that needs more
	/// than 1000 stops adding on the direct path.
	/// </summary>
	public static readonly int LOCAL_PUSH_EVENT_MIN = 4000;
	public static readonly int LOCAL_PUSH_EVENT_MAX = 4999;
	public static readonly int LOCAL_PUSH_TRAIN_MIN = 5000;
	public static readonly int LOCAL_PUSH_TRAIN_MAX = 5999;
	/// <summary>
	/// Tournament ids are carved out of this block per tournament and period by runPushTm.
	/// </summary>
	public static readonly int LOCAL_PUSH_TM_MIN = 6000;
	public static readonly int LOCAL_PUSH_TM_MAX = 12999;

	/// <summary>
	/// Ids set by runPushMatch and runPushEvent that cancelNotification removes on the next run;
	/// timeControl also appends to them when it actually schedules.
	/// </summary>
	public static List<int> TrainId_List = new List<int>();
	public static List<int> EventId_List = new List<int>();

	/// <summary>
	/// Runs every scheduler with the same quiet-hour settings, so each category is reset to match
	/// the current options in one call.
	/// </summary>
	public static void setLocalPush(OptionWork optionInfo)
	{
		Debug.Log("pushGPの計算");
		runPushGp(optionInfo.PushGp,optionInfo.PushTimeEnabled,optionInfo.PushTimeStart,optionInfo.PushTimeEnd);

		Debug.Log("pushBPの計算");
		runPushBp(optionInfo.PushBp,optionInfo.PushTimeEnabled,optionInfo.PushTimeStart,optionInfo.PushTimeEnd);

		Debug.Log ("pusEvent(eleven match)の計算");
		runPushEvent(optionInfo.PushEvent,optionInfo.PushTimeEnabled,optionInfo.PushTimeStart,optionInfo.PushTimeEnd);

		Debug.Log ("TrainingMatchの計算");
		runPushMatch (optionInfo.PushMatch, optionInfo.PushTimeEnabled, optionInfo.PushTimeStart, optionInfo.PushTimeEnd);

		Debug.Log("大会の計算");
		runPushTm(optionInfo.PushTm,optionInfo.PushTimeEnabled,optionInfo.PushTimeStart,optionInfo.PushTimeEnd);
	}

	public static void runPushGp(bool PushGp, bool PushTimeEnabled, uint PushTimeStart, uint PushTimeEnd){
		//GPを通知するかどうか
		if (PushGp) {
			// The old GP notification is removed first so that only the newly computed one is
			// pending.
			PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_GP_ID);
			Debug.Log ("Gp通知リセット");

			// ローカルPush通知登録
			DateTime nowTime = WTTime.GetNowJST ();

			// A notification is needed only while current GP is below the maximum; at or above it
			// the pending one is removed instead.
			if (Work.User.GpMax > ExUserWork.GetNowGp (Work.User, nowTime)) {
				TimeSpan span = nowTime - Work.User.GpLastUpdatedDt;

				// 一番近いGP回復時間を求める
				int waitingTimeRecentRecovery;
				// A last-update time equal to or later than now is treated as a full interval
				// still to wait.
				if (span.TotalSeconds <= 0) {
					// User.GpLastUpdatedDtが現時刻か未来刻
					waitingTimeRecentRecovery = GP_RECOVERY_INTERVAL_SEC;
				} else {
					// Example: last update 120 s ago gives 300 - 120 % 300 = 180 s until the next
					// point.
					waitingTimeRecentRecovery = GP_RECOVERY_INTERVAL_SEC - (int)(span.TotalSeconds % GP_RECOVERY_INTERVAL_SEC);
				}

				// 「Push通知時間までの待ち時間＋回復待ちGP数分の時間」を足す(waitingTime＋回復待ちGP数分)
				int targetTime = ((int)(Work.User.GpMax - ExUserWork.GetNowGp (Work.User, nowTime)) - 1) * GP_RECOVERY_INTERVAL_SEC + waitingTimeRecentRecovery;
				Debug.Log( "GP回復まで->>>>>"+targetTime+"秒| 現時点: " + nowTime +"| 回復時点: "+ nowTime.AddSeconds(targetTime));

				// With quiet hours on, timeControl may drop the notification if it would fire
				// inside the restricted hours.
				if(PushTimeEnabled){ //認証後に通知時間が保存されているので、ローカルファイルの読み込みが不要
					timeControl(LOCAL_PUSH_GP_ID,targetTime,PushTimeStart,PushTimeEnd);
				}else{
					runPushNotification (LOCAL_PUSH_GP_ID, targetTime);
				}
			} else {
				PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_GP_ID);
				Debug.Log ("回復したのでGP(ID: 1)通知が削除された");
			}
		} else {
			PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_GP_ID);
			Debug.Log ("OptionでOffしたのでGP(ID: 1)通知が削除された");
		}
	}

	public static void runPushBp(bool PushBp, bool PushTimeEnabled, uint PushTimeStart, uint PushTimeEnd){
		//BPを通知するかどうか
		if (PushBp) {
			PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_BP_ID);
			Debug.Log ("Bp通知リセット");

			// ローカルPush通知登録
			DateTime nowTime = WTTime.GetNowJST ();

			// Same scheme as GP with 1800 s steps. Example: BpMax 5, current 3, last update 2000 s
			// ago gives 1800 - 200 = 1600, then 1 * 1800 + 1600 = 3400 s.
			if (Work.User.BpMax > ExUserWork.GetNowBp (Work.User, nowTime)) {
				TimeSpan span = nowTime - Work.User.BpLastUpdatedDt;
				
				// 一番近いBP回復時間を求める
				int waitingTimeRecentRecovery;
				// Unlike GP this tests only for a future time, but a zero span also yields 1800
				// because 0 % 1800 is 0.
				if (span.TotalSeconds < 0) {
					// User.BpLastUpdatedDtが未来刻
					waitingTimeRecentRecovery = BP_RECOVERY_INTERVAL_SEC;
				} else {
					waitingTimeRecentRecovery = BP_RECOVERY_INTERVAL_SEC - (int)(span.TotalSeconds % BP_RECOVERY_INTERVAL_SEC);
				}
				
				// 「Push通知時間までの待ち時間＋回復待ちBP数分の時間」を足す(waitingTime＋回復待ちBP数分)
				int targetTime = ((int)(Work.User.BpMax - ExUserWork.GetNowBp (Work.User, nowTime)) - 1) * BP_RECOVERY_INTERVAL_SEC + waitingTimeRecentRecovery;
				Debug.Log( "BP回復まで->>>>>"+targetTime+"秒| 現時点: " + nowTime +"| 回復時点: "+ nowTime.AddSeconds(targetTime));
				
				if(PushTimeEnabled){
					timeControl(LOCAL_PUSH_BP_ID,targetTime,PushTimeStart,PushTimeEnd);
				}else{
					runPushNotification (LOCAL_PUSH_BP_ID, targetTime);
				}
			} else {
				PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_BP_ID);
				Debug.Log ("回復したのでBP(ID: 2)通知が削除された");
			}
		} else {
			PushNotification.Instance.LocalPushRemove (LOCAL_PUSH_BP_ID);
			Debug.Log ("OptionでOffしたのでBP(ID: 2通知が削除された");
		}
	}

	public static void runPushEvent(bool PushEvent,bool PushTimeEnabled,uint PushTimeStart,uint PushTimeEnd,int currentSchedulesCount = 0){
		if(PushEvent){
			// Removes whatever the previous run registered; with an empty list it falls back to
			// removing currentSchedulesCount ids from 4000.
			cancelNotification(currentSchedulesCount,EventId_List,LOCAL_PUSH_EVENT_MIN);
			Debug.Log ("イレブンマッチ通知リセット | 取り消した数: "+EventId_List.Count());

			//前回、通知発送した日時が配列に保存されているので、いったんリセットする
			DateTime nowTime = WTTime.GetNowJST ();
			int index = LOCAL_PUSH_EVENT_MIN;
			if(PushManager.savedEventSchedules.Count != 0){
				foreach(DateTime per in PushManager.savedEventSchedules){
					Debug.Log("前回のPushManagerに保存された日時："+per);
				}
				// Start times are collected again from scratch below, so the previous run's list
				// is emptied.
				PushManager.savedEventSchedules.RemoveRange(0,PushManager.savedEventSchedules.Count);
			}

			//eleven match	
			IEnumerable<MatchWork> perElevenMatches = Work.Mode.Em.Matches.Where(match => MasterData.EmMatch[match.EmId].Id == 1);
			foreach(MatchWork perElevenMatch in perElevenMatches){
				string messege = string.Empty;
				messege = TextResources.GetText("_PUSH_NOTIFICATION__020");

				//各em matchの開催時点を求める
				Debug.Log("perElevenMatch>>>>>"+perElevenMatch.Campaigns.Count());
				foreach(CampaignWork nextmatch in perElevenMatch.Campaigns){
					
					//指定日数以内に開催されるEMのみを扱う
					if(restrictScheduleDay(nowTime,RESTRICT_DAYS,nextmatch.StartDt) == true){
						// Campaigns sharing a start time produce one notification, because the
						// first one's time is already recorded.
						if(PushManager.savedEventSchedules.Contains(nextmatch.StartDt)){
							continue;
						}
						Debug.Log("start date--->"+nextmatch.StartDt);
						Debug.Log( "EM開催時点:" + nextmatch.StartDt +"|現時点: " + nowTime);
						//保存
						PushManager.savedEventSchedules.Add(nextmatch.StartDt);

						if(nextmatch.StartDt > nowTime){
							TimeSpan nextmatchPushWaitingTime = nextmatch.StartDt - nowTime;

							if(PushTimeEnabled){
								// Drops an earlier entry for this id, so adding it again does not
								// leave the id in the list twice.
								if(EventId_List.Contains(index)){
									EventId_List.Remove(index); //開催された通知を削除する
								}
								// The index moves on even when timeControl suppresses the
								// notification, and this path does not check the id against
								// EVENT_MAX.
								timeControl(index,(int)nextmatchPushWaitingTime.TotalSeconds,PushTimeStart,PushTimeEnd,messege);
								index++;
							}else{
								if(EventId_List.Contains(index)){
									EventId_List.Remove(index);  //開催された通知を削除する
								}
								// Past 4999 no further event notifications are set on this path.
								if(LOCAL_PUSH_EVENT_MIN <= index && index <= LOCAL_PUSH_EVENT_MAX){
									Debug.Log("EMの開催まで>>>"+(int)nextmatchPushWaitingTime.TotalSeconds+"秒["+index+"]");
									runPushNotification(index,(int)nextmatchPushWaitingTime.TotalSeconds,messege);
									EventId_List.Add(index);
									index++;
								}else{
									Debug.Log("===eleven matchのpush通知用idの数が足りないです!===");
								}
							}
						}else{
							Debug.Log("====過去の試合なので通知が発生しない====");
							//取り消すに入れるためのもの(開催する日時がすでに過去のものなので、事前に配列から削除する)
							if(EventId_List.Count!=0 && EventId_List.Contains(index)){
								EventId_List.Remove(index);
								Debug.Log("配列から削除されたやつは>>"+index);
							}
						}
					}
				}
			}
			Debug.Log("発送した通知の数:"+EventId_List.Count());
		}else{
			// With event notifications switched off, only cancellation runs.
			cancelNotification(currentSchedulesCount,EventId_List,LOCAL_PUSH_EVENT_MIN);
			Debug.Log("Offにより取り消した通知の数>>>"+EventId_List.Count());
		}
	}

	public static void runPushMatch(bool PushMatch,bool PushTimeEnabled,uint PushTimeStart,uint PushTimeEnd,int currentSchedulesCount = 0){
		if(PushMatch){
			// Same flow as runPushEvent, using the training id block and the saved training
			// schedules.
			cancelNotification(currentSchedulesCount,TrainId_List,LOCAL_PUSH_TRAIN_MIN);  //配列に入っている分だけ通知を消しに行く
			Debug.Log ("トレーニングマッチ通知リセット | 取り消した数: "+TrainId_List.Count());
			//前回、通知発送した日時が配列に保存されているので、いったんリセットする
			DateTime nowTime = WTTime.GetNowJST ();
			int index = LOCAL_PUSH_TRAIN_MIN;
			if(PushManager.savedTrainSchedules.Count != 0){
				foreach(DateTime per in PushManager.savedTrainSchedules){
					Debug.Log("前回のPushManagerに保存された日時："+per);
				}
				PushManager.savedTrainSchedules.RemoveRange(0,PushManager.savedTrainSchedules.Count);
			}
			//guerrilla match	
			IEnumerable<SkillAndGuerrillaMatchGroupsWork> guerrillaMatches = Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups.Where( match => MasterData.SpMatchGroup[match.SpMatchGroupId].SpMatchCat == CSDEF.SP_MATCH.CAT.GUERRILLA );
			// Only guerrilla groups are scheduled, each with a message that includes the group
			// name from master data.
			foreach(SkillAndGuerrillaMatchGroupsWork guerrillaMatch in guerrillaMatches){
				int SpMatchGroupId = (int)guerrillaMatch.SpMatchGroupId;
				string messege = string.Empty;
				messege = String.Format(TextResources.GetText("_PUSH_NOTIFICATION__010"),MasterData.SpMatchGroup[SpMatchGroupId].SpMatchGroupName); 
				//各guerrilla matchの開催時点を求める
				Debug.Log("perGuerrillaMatch>>>>>"+guerrillaMatch.Schedules.Count());
				// There is no duplicate start-time check here, so equal start times in different
				// groups each get their own id.
				foreach(ScheduleWork schedule in guerrillaMatch.Schedules){

					//指定日数以内に開催されるtrainingのみを扱う
					if(restrictScheduleDay(nowTime,RESTRICT_DAYS,schedule.StartDt) == true){
						Debug.Log("start date--->"+schedule.StartDt);
						Debug.Log( "training開催時点:" + schedule.StartDt +"|現時点: " + nowTime);

						//保存
						PushManager.savedTrainSchedules.Add(schedule.StartDt);

						if(schedule.StartDt > nowTime){
							//開催時点と現時点の差を求める
							TimeSpan matchPushWaitingTime = schedule.StartDt - nowTime;

							if(PushTimeEnabled){
								if(TrainId_List.Contains(index)){
									TrainId_List.Remove(index); //開催された通知を削除する
								}
								timeControl(index,(int)matchPushWaitingTime.TotalSeconds,PushTimeStart,PushTimeEnd,messege);
								index++;
							}else{
								if(TrainId_List.Contains(index)){
									TrainId_List.Remove(index);  //開催された通知を削除する
								}
								if(LOCAL_PUSH_TRAIN_MIN <= index && index <= LOCAL_PUSH_TRAIN_MAX){
									Debug.Log("Trainingの開催まで>>>"+(int)matchPushWaitingTime.TotalSeconds+"秒["+index+"]");
									runPushNotification(index,(int)matchPushWaitingTime.TotalSeconds,messege);
									TrainId_List.Add(index);
									index++;
								}else{
									Debug.Log("===guerrilla(training) matchのpush通知用idの数が足りないです!===");
								}
							}
						}else{
							Debug.Log("====過去の試合なので通知が発生しない====");
							//取り消すに入れるためのもの(開催する日時がすでに過去のものなので、事前に配列から削除する)
							if(TrainId_List.Count!=0 && TrainId_List.Contains(index)){
								TrainId_List.Remove(index);
								Debug.Log("配列から削除されたやつは>>"+index);
							}
						}
					}
				}
			}
			Debug.Log("発送した通知の数:"+TrainId_List.Count());
		}else{
			cancelNotification(currentSchedulesCount,TrainId_List,LOCAL_PUSH_TRAIN_MIN);
			Debug.Log("Offにより取り消した通知の数>>>"+TrainId_List.Count());
		}
	}

	public static void runPushTm(bool PushTm,bool PushTimeEnabled,uint PushTimeStart,uint PushTimeEnd){
		// With no tournaments, nothing is set or removed.
		if(Work.Mode.Tm.Taikais.Exists() && Work.Mode.Tm.Taikais.Count > 0){
			DateTime nowTime = WTTime.GetNowJST();
			int count = 0;
			foreach(TaikaiWork work in Work.Mode.Tm.Taikais){
				if(work.User.Exists() && work.User.Entered){
					// SetId must run before TMDataManager.schedule is read, since the schedule is
					// read right after it for this tournament.
					TMDataManager.SetId(work.TmId);
					// Example: TmId 1 starts at 6001 and TmId 2 at 6001 + PERIOD_MAX, so each
					// tournament gets its own run of ids.
					int id = LOCAL_PUSH_TM_MIN + (((int)work.TmId - 1) * (int)TMDataManager.PERIOD_MAX) + 1;

					var schedule = TMDataManager.schedule;
					// Restarted per tournament; every entry for the current day uses up one id,
					// including ones that are out of range or in the past.
					count = 0;
					foreach (var person in schedule) {
						foreach (var team in person.Value) {
							if(work.Day != team.Value.day){
								continue;
							}
							if(LOCAL_PUSH_TM_MIN <= id + count && id + count <= LOCAL_PUSH_TM_MAX){
								// Seconds until the period starts, computed from Unix times; zero
								// or negative means it has already begun.
								double sec = Util.UnixTimeFromDateTime(team.Value.start) - Util.UnixTimeFromDateTime(nowTime);
								PushNotification.Instance.LocalPushRemove(id + count); // エラーになるので通知がないときでも呼ぶ
								// When tournament notifications are off or the start is past, the
								// id stays removed by the call above.
								if(PushTm && sec > 0){
									Debug.Log("Local push id(" + (id + count).ToString() + ") is Set. [TmId:" + work.TmId.ToString() + ", TmNo:" + work.TmNo.ToString() + ", P" + team.Value.period.ToString() + ", totalSec:" + sec.ToString() + "]");
									string messege = string.Empty;
									// Finals and regular periods use different texts, both
									// formatted with the period number.
									if(team.Value.mode == TMDataManager.MODE.FINALS){
										messege = String.Format(TextResources.GetText("_PUSH_NOTIFICATION__012"),team.Value.period); 
									}else{
										messege = String.Format(TextResources.GetText("_PUSH_NOTIFICATION__011"),team.Value.period); 
									}
									if(PushTimeEnabled){
										timeControl(id + count,(int)sec,PushTimeStart,PushTimeEnd,messege);
									}else{
										runPushNotification (id + count, (int)sec, messege);
									}
								}else{
									Debug.Log("Local push id(" + (id + count).ToString() + ") is Remove. [TmId:" + work.TmId.ToString() + ", TmNo:" + work.TmNo.ToString() + ", P" + team.Value.period.ToString() + ", totalSec:" + sec.ToString() + "]");
								}
							}else{
								Debug.LogError("Local push id(" + (id + count).ToString() + ") is over range in TmId:" + work.TmId.ToString());
							}
							count++;
						}
					}
				}
			}
		}
	}

	public static void timeControl(int id,int totalSecPush,uint pushTimeStart,uint pushTimeEnd,string messege = ""){
		//通知時間が加味した時間
		DateTime nowTime = WTTime.GetNowJST ();
		// Only the hour of day of the firing time is compared with the quiet hours. Example: now
		// 22:40 plus 1800 s fires at 23:10, so hour 23 is checked.
		int totalHourPush = nowTime.AddSeconds(totalSecPush).Hour;

		//デバッグログ、アラートなどによる確認
		Debug.Log("回復時間は何時？>>>>"+totalHourPush+"時");
		Debug.Log("pushTimeStart is ? >>>"+pushTimeStart);
		Debug.Log("pushTimeEnd is ? >>>>"+pushTimeEnd);

		//通知時間の制限がかかるかどうか
		if(pushTimeStart < pushTimeEnd){
			// Example: start 1, end 7 suppresses a firing hour of 3 but lets hour 7 through.
			if(pushTimeStart <= totalHourPush && pushTimeEnd > totalHourPush){
				Debug.Log("====時間の制限がかかってる=(pushTimeStart < pushTimeEnd)===");
				PushNotification.Instance.LocalPushRemove(id);
			}else{
				runPushNotification(id,totalSecPush,messege);

				//取り消しに使うための配列
				if(id >= LOCAL_PUSH_TRAIN_MIN && id <= LOCAL_PUSH_TRAIN_MAX){
					TrainId_List.Add(id);
					Debug.Log("Trainingの開催まで>>>"+totalSecPush+"秒["+id+"]");
				} else if (id >= LOCAL_PUSH_EVENT_MIN && id <= LOCAL_PUSH_EVENT_MAX){
					EventId_List.Add(id);
					Debug.Log("EMの開催まで>>>"+totalSecPush+"秒["+id+"]");
				}
			}
		}else if (pushTimeStart == pushTimeEnd){
			runPushNotification(id,totalSecPush,messege);

			//取り消しに使うための配列
			if(id >= LOCAL_PUSH_TRAIN_MIN && id <= LOCAL_PUSH_TRAIN_MAX){
				TrainId_List.Add(id);
				Debug.Log("Trainingの開催まで>>>"+totalSecPush+"秒["+id+"]");
			} else if (id >= LOCAL_PUSH_EVENT_MIN && id <= LOCAL_PUSH_EVENT_MAX){
				EventId_List.Add(id);
				Debug.Log("EMの開催まで>>>"+totalSecPush+"秒["+id+"]");
			}
		}else if(pushTimeStart > totalHourPush && pushTimeEnd <= totalHourPush){
			runPushNotification(id,totalSecPush,messege);

			//取り消しに使うための配列
			if(id >= LOCAL_PUSH_TRAIN_MIN && id <= LOCAL_PUSH_TRAIN_MAX){
				TrainId_List.Add(id);
				Debug.Log("Trainingの開催まで>>>"+totalSecPush+"秒["+id+"]");
			} else if (id >= LOCAL_PUSH_EVENT_MIN && id <= LOCAL_PUSH_EVENT_MAX){
				EventId_List.Add(id);
				Debug.Log("EMの開催まで>>>"+totalSecPush+"秒["+id+"]");
			}
		}else{
			Debug.Log("====時間の制限がかかってる=(pushTimeStart > pushTimeEnd)===");
			PushNotification.Instance.LocalPushRemove(id);
		}
	}

	public static void runPushNotification(int id,int totalSec,string message = ""){
		//通知idによってメッセージを変更する
		string strMsg = string.Empty;
		string title = string.Empty;

		// GP and BP use fixed texts and ignore the passed message; every other id shows the
		// caller's message.
		if(id == LOCAL_PUSH_GP_ID){
			strMsg = TextResources.GetText("_PUSH_NOTIFICATION__008");
		}else if(id == LOCAL_PUSH_BP_ID){
			strMsg = TextResources.GetText("_PUSH_NOTIFICATION__009");
		}else if(LOCAL_PUSH_EVENT_MIN <= id && id <= LOCAL_PUSH_EVENT_MAX){
			strMsg = message;
		}else if(LOCAL_PUSH_TRAIN_MIN <= id && id <= LOCAL_PUSH_TRAIN_MAX){
			strMsg = message;
		}else if(LOCAL_PUSH_TM_MIN <= id && id <= LOCAL_PUSH_TM_MAX){
			strMsg = message; // 大会
		}else{
			strMsg = message;
		}

		// The title depends on the saved language, and any unlisted language gets the same title
		// as ENG.
		switch (LocalSaveData.LoadLanguage()) {
		case CSDEF.OPTION.LANGUAGE.ENG:
		case CSDEF.OPTION.LANGUAGE.CHS:
		case CSDEF.OPTION.LANGUAGE.CHT:
			//PES表記
			title = "PESCC";
			break;
		case CSDEF.OPTION.LANGUAGE.JPN:
		case CSDEF.OPTION.LANGUAGE.KOR:
			//WEC表記
			title = "WECC";
			break;
		default:
			//PES表記
			title = "PESCC";
			break;
		}

		Debug.Log("発送した通知のID: "+id);
		// The third argument is always passed empty from here.
		PushManager.Instance.LocalPush(id,totalSec,string.Empty,title,strMsg);
	}

	public static void cancelNotification(int currentSchedulesCount,List<int> Id_List,int LOCAL_PUSH_MIN){
		// Removes exactly the ids recorded by the last run; the list is left as it is, for the
		// caller to update.
		if( Id_List.Count != 0){
			foreach(int notifyNum in Id_List){
				Debug.Log("削除のやつ["+notifyNum+"]");  //プッシュ通知で登録した通知を消す

				PushNotification.Instance.LocalPushRemove(notifyNum);
			}
		}else{
			// Example: MIN 5000 and count 3 removes 5000, 5001 and 5002; a count of 0 removes
			// nothing.
			for(int index = LOCAL_PUSH_MIN; index < (LOCAL_PUSH_MIN + currentSchedulesCount); index++){
				PushNotification.Instance.LocalPushRemove(index);
			}
			Debug.Log("起動時のpush通知を全消滅数: "+currentSchedulesCount);
		}
	}

	// 日付に制限をかける
	public static bool restrictScheduleDay(DateTime nowTime,int days,DateTime perScheduleDate){
		// Zero days means no limit.
		if(days == 0){
			//daysが0の時は全てのスケジュールに通知する
			return true;
		}

		//(nowTime.AddDays(days-1)) の日付以前に開催されるもののみ通知する
		if(nowTime.AddDays(days-1).Date >= perScheduleDate.Date){
			return true;
		}
		return false;
	}
}
