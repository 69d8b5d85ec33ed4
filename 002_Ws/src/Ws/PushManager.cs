/*
 * Keeps local push notifications in step with the game's work data. Start wires the native
 * callback plugin and the push plugin, then subscribes onUpdatePushInfo to Work.OnUpdated. On each
 * update it schedules a single GP or BP push once the stored value matches the value derived for
 * the current JST time. It also compares event and guerrilla-match start times against the static
 * saved lists and reschedules through OptionPushDataManager when a start time is new or the count
 * has dropped. Native results arrive as JSON through CallBack, and CallWaitForSeconds runs delayed
 * actions on the stored game object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ws.WorkData.Mode.Em;
using Ws.WorkData.Mode.SpMatch;
using Ws.WorkData;
using Ws.WorkData.Common;
using CampaignWork = Ws.WorkData.Common.CampaignWork;

namespace Ws {
    public class PushManager : SingletonMonoBehaviour<PushManager> {
	    /// <summary>
	    /// Start times from the last scheduling, static so every instance shares them; this class
	    /// only reads them, to spot new start times and drops in count.
	    /// </summary>
	    public static List<DateTime> savedTrainSchedules = new List<DateTime>() { };
	    public static List<DateTime> savedEventSchedules = new List<DateTime>() { };

	    /// <summary>
	    /// Latches so each GP and BP push is scheduled once per match; the pre values record the
	    /// stored value at the moment of scheduling.
	    /// </summary>
	    private bool isGpRecovered     = false;
	    private bool isBpRecovered     = false;
	    private uint preGpLastUpdated  = 0;
	    private uint preBpLastUpdated  = 0;

	    /// <summary>
	    /// Start true so the first update with matches present schedules pushes even though nothing
	    /// has been saved yet.
	    /// </summary>
	    private bool isTrainDiff = true;
	    private bool isEventDiff = true;

	    /// <summary>
	    /// Set in Start and initialize; until then CallWaitForSeconds does nothing.
	    /// </summary>
	    private static GameObject	objectInstance = null;
	    private bool				debugMode = false;
	    private string SENDER_ID = "YOUR_PUSH_SENDER_ID";

	    void Awake()
        {
            debugMode = Debug.isDebugBuild;         

			if (!SetupUniqueComponent())
				return;
        }

        void Start()
        {
		    objectInstance = base.gameObject;
	        initialize();

		    if (Debug.isDebugBuild)
		    {
			    string message = "[DEBUG] Welcome to Winning Eleven Card Collection.";
		        LocalPush(0, 5, "Ticker", "Title", message);
		    }
		}

		// Update is called once per frame
		void Update() {}

    	/// <summary>
    	/// Must run only once: every call registers the sender again and adds another
    	/// onUpdatePushInfo handler, so each update would be processed twice.
    	/// </summary>
    	void initialize() {
		    objectInstance = base.gameObject;
		    // Start CallBackPlugin
		    CallbackPlugin.Instance.Init(objectInstance, new CallbackPlugin.iOSCallback(CallBack));

		    PushNotification.Instance.SetDebugMode(debugMode);
		    PushNotification.Instance.Register(SENDER_ID);
		    PushNotification.Instance.SetSeOn(true);
		    PushNotification.Instance.SetVibOn(true);
		    PushNotification.Instance.SetGameObject(objectInstance);
		    
		    Work.OnUpdated += onUpdatePushInfo;
		}

		public void ShowDialog() {
			PushNotification.Instance.ShowDialog();
		}

        void onUpdatePushInfo()
        {
            var userOption         = Work.User.Option;
			var matches            = Work.Mode.SpMatch.SkillAndGuerrillaMatchGroups; // 特訓
			var emMatches          = Work.Mode.Em.Matches; // イレブン
            uint currentUserGp     = Work.User.GpLastUpdated;
            uint currentUserBp     = Work.User.BpLastUpdated;
            DateTime currentDateJST = WTTime.GetNowJST ();
			Log.Info (Log.Category.PushManager, String.Format("isGpRecovered: {0} | isBpRecovered: {1}", isGpRecovered, isBpRecovered));
			// Example: stored GP 50, GetNowGp 50 and latch clear schedules the push, records 50
			// and latches; later updates with the same values do nothing.
			if(currentUserGp == ExUserWork.GetNowGp(Work.User, currentDateJST) && isGpRecovered == false) {
				OptionPushDataManager.runPushGp( userOption.PushGp, userOption.PushTimeEnabled, userOption.PushTimeStart, userOption.PushTimeEnd );
				preGpLastUpdated = currentUserGp;
				isGpRecovered = true;
			} else if(currentUserGp < ExUserWork.GetNowGp(Work.User, currentDateJST) || preGpLastUpdated != currentUserGp) {
				isGpRecovered = false;
			}
			if(currentUserBp == ExUserWork.GetNowBp(Work.User, currentDateJST) && isBpRecovered == false) {
				OptionPushDataManager.runPushBp( userOption.PushBp, userOption.PushTimeEnabled, userOption.PushTimeStart, userOption.PushTimeEnd );
				preBpLastUpdated = currentUserBp;
				isBpRecovered = true;
			} else if(currentUserBp < ExUserWork.GetNowBp(Work.User, currentDateJST) || preBpLastUpdated != currentUserBp) {
				isBpRecovered = false;
			}

            if (userOption.PushEvent) {
                // Only Em matches whose master entry has Id 1 take part.
                var currentEmMatches = emMatches.Where(match => MasterData.EmMatch[match.EmId].Id == 1);
                var currentCampaignCount = 0;
                var eventDiffFound = false;
                foreach(var currentEmMatch in currentEmMatches) {
                    currentCampaignCount += currentEmMatch.Campaigns.Count;
                    // Comparison runs only once something has been saved; the first pass relies on
                    // the initial true of isEventDiff.
                    if (savedEventSchedules.Count > 0) {
					    foreach (CampaignWork campaign in currentEmMatch.Campaigns) {
						    // A start time passing restrictScheduleDay with 3 but missing from the
						    // saved list breaks only this inner loop; a later match can reset
						    // isEventDiff to false, which is why eventDiffFound re-asserts it
						    // below.
						    if (OptionPushDataManager.restrictScheduleDay (currentDateJST, 3, campaign.StartDt)) {
							    if (savedEventSchedules.Contains (campaign.StartDt)) {
							    	isEventDiff = false;
							    } else {
							    	isEventDiff = true;
							    	eventDiffFound = true;
							    	break;
							    }
						    }
					    }
				    }
                }


				if (eventDiffFound) {
					isEventDiff = true;
				}
				Log.Info (Log.Category.PushManager, String.Format ("isEventDiff: {0}", isEventDiff));
				Log.Info (Log.Category.PushManager, String.Format("savedEventSchedules.Count: {0} | currentSchedulesCount: {1}", savedEventSchedules.Count, currentCampaignCount));
				// More saved start times than current campaigns with nothing new means some were
				// removed, e.g. 4 saved and 3 current reschedules for 3.
				if (savedEventSchedules.Count > currentCampaignCount && isEventDiff == false) {
					runPushFromDiff (currentCampaignCount, "eleven");
				}
				// A new start time reschedules only when at least one Em match exists;
				// runPushFromDiff clears the flag, so this never repeats the call above.
				if (isEventDiff && emMatches.Count > 0) {
					runPushFromDiff (currentCampaignCount, "eleven");
				}
			}

			if (userOption.PushMatch) {
                // Mirrors the event side, but only guerrilla-category groups are counted and
                // scanned, while the guard at the end checks the count of all groups.
                var guerrillaMatches = matches.Where(match => MasterData.SpMatchGroup[match.SpMatchGroupId].SpMatchCat == CSDEF.SP_MATCH.CAT.GUERRILLA);
                var currentTrainSchedulesCount = 0;
                var trainDiffFound = false;
                foreach(var guerrillaMatch in guerrillaMatches) {
                    currentTrainSchedulesCount += guerrillaMatch.Schedules.Count;
                    if (savedTrainSchedules.Count > 0) {
					    foreach (ScheduleWork sw in guerrillaMatch.Schedules) {
						    if (OptionPushDataManager.restrictScheduleDay (currentDateJST, 3, sw.StartDt)) {
							    if (savedTrainSchedules.Contains (sw.StartDt)) {
							    	isTrainDiff = false;
							    } else {
							    	isTrainDiff = true;
							    	trainDiffFound = true;
							    	break;
							    }
						    }
					    }
				    }
                }

				if (trainDiffFound) {
					isTrainDiff = true;
				}
				Log.Info (Log.Category.PushManager, String.Format("isTrainDiff: {0}", isTrainDiff));
				Log.Info (Log.Category.PushManager, String.Format ("savedTrainSchedules.Count: {0} | currentSchedulesCount: {1}", savedTrainSchedules.Count, currentTrainSchedulesCount));
				if (savedTrainSchedules.Count > currentTrainSchedulesCount && isTrainDiff == false ) {
					runPushFromDiff (currentTrainSchedulesCount, "train");
				}
				if (isTrainDiff && matches.Count > 0) {
					runPushFromDiff (currentTrainSchedulesCount, "train");
				}
			}
		}

		/// <summary>
		/// Reschedules one kind of push with the current schedule count and clears its diff flag;
		/// any type other than train or eleven does nothing. The logged count is taken before
		/// rescheduling.
		/// </summary>
		void runPushFromDiff(int currentSchedulesCount, string type) {
			Debug.Log ("scheduleの変更があり");
			var userOption = Work.User.Option;
			if (type == "train") {
                Debug.Log ("トレーニング差分より取り消した通知の数>>>" + OptionPushDataManager.TrainId_List.Count());
				OptionPushDataManager.runPushMatch (userOption.PushMatch, userOption.PushTimeEnabled, userOption.PushTimeStart, userOption.PushTimeEnd, currentSchedulesCount);
				isTrainDiff = false;
			} else if (type == "eleven") {
                Debug.Log("EM差分より取り消した通知の数>>>" + OptionPushDataManager.EventId_List.Count());
				OptionPushDataManager.runPushEvent (userOption.PushEvent, userOption.PushTimeEnabled, userOption.PushTimeStart, userOption.PushTimeEnd, currentSchedulesCount);
				isEventDiff = false;
			}
		}
	
		/// <summary>
		/// Start uses this with id 0 and a delay of 5 seconds.
		/// </summary>
		public void LocalPush(int id, int sec, string ticker, string title, string message) {
			PushNotification.Instance.LocalPushRegist( id, sec, ticker, title, message);
		}
    
		/// <summary>
		/// Expects JSON holding function, return and result as string, long and string, since the
		/// lookups and casts throw otherwise; only the Push function is handled, showing result for
		/// 5 seconds.
		/// </summary>
		void CallBack(string str) {
			if(str == null || str.Length == 0) return;
			
			var dic = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
			if(dic == null) return;
			
			string pluginName = (string)dic["function"];
			long ret = (long)dic["return"];
			string result = (string)dic["result"];
			
			switch (pluginName) {
			case "Push":
				CommonPush.Show(result, 5f);
				break;
			}
		}

		/// <summary>
		/// Starts the wait on a MonoBehaviour of the stored object; if Start has not run yet, act
		/// is dropped without running.
		/// </summary>
		public static void CallWaitForSeconds( float seconds, Action act )
		{
			if (objectInstance)
			{
				objectInstance.GetComponent<MonoBehaviour>().StartCoroutine(DoCallWaitForSeconds( seconds, act ));
			}
		}

		static IEnumerator DoCallWaitForSeconds( float seconds, Action act )
		{
			yield return new UnityEngine.WaitForSeconds(seconds);
			act();
		}
    }
}
