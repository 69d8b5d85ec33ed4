/*
 * Drives match audio through one shared, reference-counted instance: Init creates it or raises the
 * count, and Quit disposes it once the count returns to zero. Static entry points forward to that
 * instance, which queues voice requests and a pending chant. UpdateDelta then starts at most one
 * queued voice and the due chant per call, while SE, SE-BGM and cheers start at once through
 * USnd.AudioManager. Handlers registered with MatchEventMan keep the skip flag and per-category
 * master volumes in step with match options. Dispose stops tracked sounds and wakes a
 * LabelRemover, which releases this class's load ID a frame later.
 */
using System.Collections.Generic;
using System.Diagnostics;
using match.defines;
using UnityEngine;
using Ws;

namespace match.sound
{
	class MatchSoundMan : System.IDisposable
	{
		/// <summary>
		/// The ID that LabelRemover passes to USnd.AudioManager.RemoveLabelLoadId after Dispose.
		/// </summary>
		public const int LoadID = 0xbc614e;	// 12345678

		// イベント

		struct Voice
		{
			public MatchVoiceGroupID ID;
			public string Label;
			public Side Side;
		}
		/// <summary>
		/// Pending voice requests in arrival order. Each entry holds a group and side and keeps a
		/// null Label until selectVoice draws a concrete voice and writes it back.
		/// </summary>
		List<Voice> m_voiceQueue;
		int m_currentVoiceInstanceId;
		/// <summary>
		/// The last voice started. Its Priority, AllowInterrupt, Group, Label and CallRate steer
		/// both queue arbitration and the next random draw. It starts with an empty Label rather
		/// than null.
		/// </summary>
		MatchVoice m_currentVoiceData;

		/// <summary>
		/// ID 0, the default value, means no chant is pending; updateChant and the stop methods
		/// reset to it with new MatchChantID().
		/// </summary>
		MatchChantID m_nextChantID;
		float m_nextChantStartTime;
		MatchChant m_currentChantData;
		const float ChantFadeTime = 3.0f;

		MatchCheerID m_currentBGCheerID;
		/// <summary>
		/// Zero means no background cheer is tracked; Dispose stops it only when positive.
		/// </summary>
		int m_currentBGCheerInstanceId;
		const float CheerFadeTime = 3.0f;

		// サウンドチーム

		SoundManager.BGM_TYPE m_bgmType;

		SoundManager.BGM_TYPE m_sebgmType;
		string m_currentSEBGMLabel;
		/// <summary>
		/// A single SE-BGM slot in which zero means nothing is playing, so at most one SE-BGM is
		/// tracked at a time.
		/// </summary>
		int m_currentSEBGMInstanceId;

		GameObject m_labelRemover;

		// その他
		
		bool m_isSkip;

		private static MatchSoundMan g_instance;

		MatchSoundMan()
		{
			m_voiceQueue = new List<Voice>();

			// The remover is created inactive and kept across scene loads, so its Update does not
			// run until Dispose activates it.
			GameObject labelRemoverGO = new GameObject("match sound label remover"); // ロード完了後にラベルを消す時使う
			GameObject.DontDestroyOnLoad(labelRemoverGO);
			labelRemoverGO.AddComponent<LabelRemover>();
			labelRemoverGO.SetActive(false);
			m_labelRemover = labelRemoverGO;
			
			m_isSkip = false;
			
			m_bgmType = SoundManager.BGM_TYPE.None;
			m_sebgmType = SoundManager.BGM_TYPE.None;

			m_currentVoiceData = new MatchVoice() { Label = string.Empty };
			m_currentChantData = new MatchChant() { Label = string.Empty };
			m_currentBGCheerID = MatchCheerID.InvalidID;

			// GetInstance is used here without a null check, so MatchEventMan must exist before
			// Init; Dispose unsubscribes the same five handlers.
			MatchEventMan events = MatchEventMan.GetInstance();
			events.OnSkipStateChanged += this.onSkipStateChanged;
			events.OnVoiceStateChanged += this.onVoiceStateChanged;
			events.OnBGMStateChanged += this.onBGMStateChanged;
			events.OnSEStateChanged += this.onSEStateChanged;
			events.OnStadiumSoundStateChanged += this.onStadiumSoundStateChanged;
		}

		static MatchSoundMan getInstance()
		{
			return g_instance;
		}

		public void Dispose()
		{
			MatchEventMan events = MatchEventMan.GetInstance();
			if (events != null)
			{
				events.OnSkipStateChanged -= this.onSkipStateChanged;
				events.OnVoiceStateChanged -= this.onVoiceStateChanged;
				events.OnBGMStateChanged -= this.onBGMStateChanged;
				events.OnSEStateChanged -= this.onSEStateChanged;
				events.OnStadiumSoundStateChanged -= this.onStadiumSoundStateChanged;
			}

			if (m_currentBGCheerInstanceId > 0)
			{
				USnd.AudioManager.Stop(m_currentBGCheerInstanceId, -1.0f);
			}
			if (m_currentSEBGMInstanceId > 0)
			{
				USnd.AudioManager.Stop(m_currentSEBGMInstanceId, -1.0f);
			}

			// Stopping the SE, SE_MATCH and VOICE masters also ends sounds this class started
			// without keeping an instance ID, such as one-shot SEs, chants and cheers.
			USnd.AudioManager.StopMaster("SE", -1.0f);
			USnd.AudioManager.StopMaster("SE_MATCH", -1.0f);
			USnd.AudioManager.StopMaster("VOICE", -1.0f);

			StopBGM();

			if (m_labelRemover != null)
			{
				m_labelRemover.SetActive(true);
			}
		}

		public void Quit()
		{
			// Each Init adds one reference. After two Init calls, the first Quit drops m_ref to 1
			// and returns, and only the second reaches zero and disposes g_instance.
			--m_ref;
			if (0 < m_ref)
			{
				return;
			}

			Util.Dispose(ref g_instance);
		}

		#region フレームワーク

		int m_ref;

		public static MatchSoundMan Init()
		{
			if (g_instance == null)
			{
				g_instance = new MatchSoundMan();
			}

			++g_instance.m_ref;

			return g_instance;
		}

		public void UpdateDelta(float deltaTime)
		{
			// deltaTime is not read; chant timing follows MatchTime.time instead.
			updateVoice();

			updateChant();
		}

		#endregion

		#region ボイス
		void updateVoice()
		{
			MatchVoiceData voiceData = MatchCommon.Common.MatchConfig.VoiceData;

			// Each pass does one of three things: it discards the head and retries, it starts one
			// voice and breaks, or it breaks and leaves the head queued for a later frame.
			while (0 < m_voiceQueue.Count)
			{
				// １番目の再生内容を確定

				string label = selectVoice(0, m_currentVoiceData);
				if (label == null)
				{
					m_voiceQueue.RemoveAt(0);
					continue;
				}

				MatchVoice voice = voiceData.GetVoice(label);

				// ボイスをいくつか潰して新しいボイスで上書き

				int searchNo = 1;
				// Merges droppable requests pairwise. The head is compared with the entry at index
				// 1 each time, and whichever has the larger Priority value is removed. Example: a
				// head at Priority 2 against a next entry at 5 drops the next; a head at 5 against
				// a next at 2 drops the head, and the next becomes the candidate. A non-droppable
				// voice on either side stops the merge.
				while (searchNo < m_voiceQueue.Count)
				{
					string tryLabel = selectVoice(1, m_currentVoiceData);
					if (tryLabel == null)
					{
						m_voiceQueue.RemoveAt(1);
						continue;
					}

					MatchVoice tryVoice = voiceData.GetVoice(tryLabel);
					if (!voice.AllowDrop || !tryVoice.AllowDrop)
					{
						// どちらかが上書き不可能
						break;
					}

					if (voice.Priority < tryVoice.Priority)
					{
						m_voiceQueue.RemoveAt(searchNo);
						continue;
					}

					m_voiceQueue.RemoveAt(0);
					label = tryLabel;
					voice = tryVoice;
				}

				// 再生中のボイスをいくつか止めて再生リクエスト

				if (USnd.AudioManager.IsPlayingLabel(m_currentVoiceData.Label))
				{
					// A smaller Priority value wins. If the queued voice loses to the one playing,
					// it is discarded when droppable and otherwise waits at the head.
					if (m_currentVoiceData.Priority < voice.Priority)
					{
						if (!voice.AllowDrop)
						{
							break;
						}

						m_voiceQueue.RemoveAt(0);
						continue;
					}

					if (m_currentVoiceData.Priority == voice.Priority)
					{
						// 同優先度なら止めない
						break;
					}

					// 優先度が古い (m_currentVoiceData.Priority > voice.Priority)

					if (m_currentVoiceData.AllowInterrupt == false)
					{
						// 中断禁止
						break;
					}

					// 再生中のボイスを殺して新しい方を鳴らす
					USnd.AudioManager.Stop(m_currentVoiceInstanceId, -1.0f);
				}

				// Each member-change announcement spends one unit of Stats.MemberChangeInvoked; at
				// zero the loop breaks without playing.
				if (voice.Group.CategoryID == MatchVoiceData.GroupCategoryMemberChange)
				{
					// メンバー変更アナウンスは制限がある
					if (MatchCommon.Common.Stats.MemberChangeInvoked == 0)
					{
						// もう鳴らしてはいけない
						break;
					}
					--MatchCommon.Common.Stats.MemberChangeInvoked;	// 鳴らせる回数をへらす
				}

				// 再生開始
				
				m_currentVoiceInstanceId = USnd.AudioManager.Play(label, -1.0f);
				// Stored for the priority checks above and so that selectVoice can avoid repeating
				// this label.
				m_currentVoiceData = voice;

				m_voiceQueue.RemoveAt(0);

				break;
			}
		}

		/// <summary>
		/// Weighted random pick within the entry's group and side. When the group matches, the
		/// total CallRate is reduced by the current voice's rate, and that voice is skipped during
		/// the walk. Example: with rates A 10, B 30 and C 60 and A last played, sum is 90. A draw
		/// of 25 skips A and subtracts 30 to reach -5, picking B; a draw of 50 passes B at 20 and
		/// then picks C.
		/// </summary>
		public string selectVoice(int no, MatchVoice prevVoiceData)
		{
			// ボイスを１個決定してm_voiceQueueに書く

			string label = m_voiceQueue[no].Label;
			if (label != null)
			{
				// 決定済みのボイス
				return label;
			}

			MatchVoiceData voiceData = MatchCommon.Common.MatchConfig.VoiceData;
			MatchVoiceGroupID group = m_voiceQueue[no].ID;
			Side side = m_voiceQueue[no].Side;

			int sum = voiceData.GetTotalVoiceRate(group, side);
			// A total of zero or less means the group has nothing to play; updateVoice then drops
			// the entry.
			if (sum <= 0)
			{
				// ボイスがひとつも存在しない
				return null;
			}

			// ボイス変え計算

			if (prevVoiceData.Group == group)
			{
				// 現在の候補からは前回再生したボイスの再生率を除外する
				// 再生率が低いボイスは前回再生した後再生されにくくなる

				sum -= m_currentVoiceData.CallRate;
			}

			// ランダムで再生候補を決定

			sum = Util.Rnd(Util.RndType.Sound, sum);
			foreach (MatchVoice voice in voiceData.GetVoices(group, side))
			{
				// 前回と同じボイスは鳴らさない

				if (prevVoiceData.Label == voice.Label)
				{
					continue;
				}

				// 抽選

				sum -= voice.CallRate;
				if (sum <= 0)
				{
					label = voice.Label;
					break;
				}
			}

			// Also reached when the walk ends with sum still positive.
			if (string.IsNullOrEmpty(label))
			{
				// ボイスが見つからなかった
				return null;
			}

			// 再生前にデータ登録

			m_voiceQueue[no] = new Voice() { ID = group, Label = label };

			// The label has already been written back into the queue entry, so later calls for
			// this entry return it without a new draw.
			return label;
		}

		#endregion

		#region チャント

		void updateChant()
		{
			// チャント発声

			if (m_nextChantID.ID == 0)
			{
				// チャント無し
				return;
			}

			if (MatchTime.time < m_nextChantStartTime)
			{
				// まだ始まっていない
				return;
			}

			// A new chant waits until the previous chant's label has stopped, even after its start
			// time has passed.
			if (USnd.AudioManager.IsPlayingLabel(m_currentChantData.Label))
			{
				// 演奏中
				return;
			}

			// 演奏開始

			MatchChantData chantData = MatchCommon.Common.MatchConfig.ChantData;
			MatchChant chant = chantData.GetChant(m_nextChantID);
			// The instance ID is not kept; stopChant stops the chant by label instead.
			USnd.AudioManager.Play(chant.Label, -1.0f);

			m_currentChantData = chant;

			// チャントリクエスト消化済み
			m_nextChantID = new MatchChantID();
		}

		#endregion

		#region SE

		public static void PlaySE(string label, bool isHighPriority = false)
		{
			getInstance().playSE(label, false, isHighPriority);
		}

		public static void PlaySystemSE(string label)
		{
			getInstance().playSE(label, true, false);
		}

		void playSE(string label, bool isSystem, bool isHighPriority)
		{
			// During skip, only system SEs and high-priority SEs still play.
			if (!isSystem && m_isSkip && !isHighPriority)
			{
				return;
			}

			if (string.IsNullOrEmpty(label))
			{
				return;
			}

			USnd.AudioManager.Play(label, -1.0f);
		}

		public static bool IsSEPlaying(string label)
		{
			return getInstance().isSEPlaying(label);
		}

		bool isSEPlaying(string label)
		{
			if (string.IsNullOrEmpty(label))
			{
				return false;
			}

			return USnd.AudioManager.IsPlayingLabel(label);
		}

		#endregion

		#region BGM

		public static void StopBGM()
		{
			getInstance().stopBGM();
		}

		private void stopBGM()
		{
		}

		public static void PlayBGM(SoundManager.BGM_TYPE type)
		{
			getInstance().playBGM(type);
		}

		private void playBGM(SoundManager.BGM_TYPE type)
		{
			try
			{
				// Any exception from SoundManager.PlayBgm is swallowed, so a BGM failure never
				// reaches the caller.
				SoundManager.PlayBgm(type);
			}
			catch
			{
				// うるささというか重い
			}
		}

		#endregion
		
		#region SEBGM
		
		public static void StopSEBGM(string label)
		{
			getInstance().stopSEBGM(label);
		}
		
		private void stopSEBGM(string label)
		{
			if (m_currentSEBGMInstanceId == 0)
			{
				return;
			}
			// Stops the SE-BGM only when the given label is the one being tracked; any other label
			// is ignored.
			if (m_currentSEBGMLabel != label)
			{
				return;
			}
			
			USnd.AudioManager.Stop(m_currentSEBGMInstanceId, -1.0f);
			m_currentSEBGMInstanceId = 0;
		}
		
		public static void StopSEBGM()
		{
			getInstance().stopSEBGM();
		}
		
		private void stopSEBGM()
		{
			if (m_currentSEBGMInstanceId == 0)
			{
				return;
			}
			
			USnd.AudioManager.Stop(m_currentSEBGMInstanceId, -1.0f);
			m_currentSEBGMInstanceId = 0;
		}
		
		public static void PlaySEBGM(string label)
		{
			getInstance().playSEBGM(label);
		}

		private void playSEBGM(string label)
		{
			if (string.IsNullOrEmpty(label))
			{
				return;
			}
			
			// A positive instance ID is taken to mean the SE-BGM is still playing: the same label
			// is not restarted, and a different label replaces it.
			if (m_currentSEBGMInstanceId > 0)
			{
				if (m_currentSEBGMLabel == label)
				{
					return;
				}
				
				// 別の曲を再生中
				USnd.AudioManager.Stop(m_currentSEBGMInstanceId, -1.0f);
			}
			
			m_currentSEBGMInstanceId = USnd.AudioManager.Play(label, -1.0f);
			m_currentSEBGMLabel = label;
		}
		
		#endregion

		#region ボイス

		public static void PlayVoice(MatchVoiceGroupID group, Side side, bool isHighPriority = false)
		{
			getInstance().playVoice(group, side, isHighPriority);
		}

		public static void PlayVoice(MatchVoiceGroupID group, bool isHighPriority = false)
		{
			PlayVoice(group, TeamTarget.Our.GetSide(), isHighPriority);
		}

		void playVoice(MatchVoiceGroupID group, Side side, bool isHighPriority)
		{
			// Low-priority requests are dropped during skip, but a member-change request still
			// uses up one MemberChangeInvoked, as if it had played.
			if (m_isSkip && !isHighPriority)
			{
				if (group.CategoryID == MatchVoiceData.GroupCategoryMemberChange)
				{
					--MatchCommon.Common.Stats.MemberChangeInvoked;	// 鳴らそうとした回数をへらす
				}
				return;
			}

			// Label is left null so that selectVoice chooses it when updateVoice reaches this
			// entry.
			m_voiceQueue.Add(new Voice() { ID = group, Side = side });
		}

		#endregion

		#region チャント

		public static void PlayChant(MatchChantID id)
		{
			getInstance().playChant(id);
		}

		void playChant(MatchChantID id)
		{
			if (m_isSkip)
			{
				return;
			}

			MatchChantData chantData = MatchCommon.Common.MatchConfig.ChantData;

			// Only one chant can be pending, so a later call replaces an earlier one. Example: a
			// StartDelayTime of 2 at MatchTime.time 10 schedules the chant for 12.
			m_nextChantID = id;
			m_nextChantStartTime = MatchTime.time + chantData.GetChant(id).StartDelayTime;
		}

		public static void StopChant(MatchChantID id)
		{
			getInstance().stopChant(id);
		}

		void stopChant(MatchChantID id)
		{
			// Cancels only the pending request; a chant already playing keeps going.
			if (m_nextChantID == id)
			{
				m_nextChantID = new MatchChantID();
			}
		}

		public static void StopChant()
		{
			getInstance().stopChant();
		}

		void stopChant()
		{
			m_nextChantID = new MatchChantID();

			USnd.AudioManager.StopLabel(m_currentChantData.Label, -1.0f);
		}

		#endregion

		#region 歓声

		public static void PlayCheer(MatchCheerID id)
		{
			getInstance().playCheer(id, false);
		}

		public static void PlayBGCheer(MatchCheerID id)
		{
			getInstance().playCheer(id, true);
		}

		void playCheer(MatchCheerID id, bool isBGCheer)
		{
			if (m_isSkip)
			{
				return;
			}

			MatchCheerData cheerData = MatchCommon.Common.MatchConfig.CheerData;

			MatchCheer cheer = cheerData.GetCheer(id);
			
			string label = cheer.Label;
			
			// 背景歓声が再生中なら重複再生しない
			
			if (isBGCheer && USnd.AudioManager.IsPlayingLabel(label))
			{
				return;
			}
			
			// A background cheer reaches this point only when its label is not already playing;
			// ordinary cheers may overlap.
			int instanceID = USnd.AudioManager.Play(label, -1.0f);
			
			if (isBGCheer)
			{
				// 背景歓声を記録
				
				m_currentBGCheerInstanceId = instanceID;
				// Only the latest background cheer is remembered; stopCheer() spares it and
				// stopCheer(id) forgets it.
				m_currentBGCheerID = id;
			}
		}

		public static void StopCheer(MatchCheerID id)
		{
			getInstance().stopCheer(id);
		}

		void stopCheer(MatchCheerID id)
		{
			// 演奏中の歓声を停止

			MatchCheerData cheerData = MatchCommon.Common.MatchConfig.CheerData;

			MatchCheer cheer = cheerData.GetCheer(id);
			
			string label = cheer.Label;

			// Fades out by label over CheerFadeTime.
			USnd.AudioManager.StopLabel(label, CheerFadeTime);

			if (m_currentBGCheerID == id)
			{
				m_currentBGCheerInstanceId = 0;
				m_currentBGCheerID = MatchCheerID.InvalidID;
			}
		}

		public static void StopCheer()
		{
			getInstance().stopCheer();
		}
		
		void stopCheer()
		{
			MatchCheerData cheerData = MatchCommon.Common.MatchConfig.CheerData;
			
			// Stops every cheer in the table except the recorded background cheer, which needs
			// stopCheer(id) or Dispose.
			foreach (MatchCheer cheer in cheerData.Cheers)
			{
				if (cheer.ID == m_currentBGCheerID)
				{
					// 背景歓声はストップしない
					continue;
				}
				
				string label = cheer.Label;
				
				USnd.AudioManager.StopLabel(label, CheerFadeTime);
			}
		}
		#endregion

		#region コールバック
		void onSEStateChanged()
		{
			// とりあえず即時切り替え

			float volume;
			// A disabled option forces volume 0; otherwise the saved SE volume applies. Only the
			// SE_SYSTEM master is set here, while SE_MATCH follows the stadium-sound option.
			if (!MatchOption.SE)
			{
				volume = 0.0f;
			}
			else
			{
				// ローカルセーブから値取得
				volume = LocalSaveData.LoadSeVolume();
			}

			// SE       ボタン音 シュート等
			// SE_SYSTEM   画面遷移音（一部BGMボタンも）
			// SE_MATCH 音系列の試合中使うもの

			USnd.AudioManager.SetMasterVolume("SE_SYSTEM", volume, -1.0f);
		}

		void onBGMStateChanged()
		{
			float volume;
			if (!MatchOption.BGM)
			{
				volume = 0.0f;
			}
			else
			{
				volume = LocalSaveData.LoadBgmVolume();
			}
			
			// BGM       試合のBGM
			
			USnd.AudioManager.SetMasterVolume("BGM"    , volume, -1.0f);
		}

		void onVoiceStateChanged()
		{
			float volume;

			if (!MatchOption.Voice)
			{
				volume = 0.0f;
			}
			else
			{
				// ローカルセーブから値取得
				volume = LocalSaveData.LoadVoiceVolume();
			}

			USnd.AudioManager.SetMasterVolume("VOICE", volume, -1.0f);
		}

		void onStadiumSoundStateChanged()
		{
			float volume;
			if (!MatchOption.StadiumSound)
			{
				volume = 0.0f;
			}
			else
			{
				// ローカルセーブから値取得
				volume = LocalSaveData.LoadStadiumVolume();
			}

			USnd.AudioManager.SetMasterVolume("SE_MATCH", volume, -1.0f);
		}

		void onSkipStateChanged(bool enable)
		{
			// The flag gates voices, chants, cheers and non-system SEs, but not SE-BGM or BGM.
			m_isSkip = enable;
		}

		#endregion

		#region ログ

		[Conditional("MATCH_ENABLE_LOG")]
		static void LOG(string fmt, params object[] args)
		{
		}

		#endregion
	}

	class LabelRemover : MonoBehaviour
	{
		bool m_updated;

		/// <summary>
		/// Runs only after Dispose activates the object. It removes the labels once, on its second
		/// Update, and then destroys itself.
		/// </summary>
		void Update()
		{
			// ここで解除するとUpdateが回る前にObjectResetが走り次のフレームで止る
			// そのため1フレームディレイ作った

			if (!m_updated)
			{
				m_updated = true;
				return;
			}

			USnd.AudioManager.RemoveLabelLoadId(MatchSoundMan.LoadID);
			Destroy(gameObject);
		}
	}
}
