/*
 * Plays and stops named groups of gacha sound effects and loads the voice data they use. The
 * constructor picks the single or multi config from the gacha master's card count. Setup, run as a
 * coroutine, mounts the sound bundles, registers voice labels under LoadID and attaches the voice
 * clips. PlayByName and StopByName look a group up by name, playing one random label per entry.
 * Dispose releases the mounts and activates a LabelRemover that drops the LoadID labels on its
 * second Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace gacha
{
	internal class GachaSound
	{
		#region const & static

		/// <summary>
		/// Id under which Setup registers the voice label XML and which LabelRemover later removes.
		/// </summary>
		public const int LoadID = 12345679;

		#endregion const & static

		/// <summary>
		/// When disabled, PlayByName and StopByName return at once.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			_enabled = enabled;
		}

		public GachaSound(GachaSoundConfigs singleSoundConfig, GachaSoundConfigs multiSoundConfig)
		{
			GachaCommon.LocalPlayData localData = GachaCommon.GetLocalPlayData();

			_config = singleSoundConfig;

			// Without a positive gacha id the single config is kept; otherwise a CardNum of 1 or
			// less picks single and anything larger picks multi.
			if (localData.gachaId > 0)
			{
				if (Ws.MasterData.Gacha[localData.gachaId].CardNum <= 1)
				{
					_config = singleSoundConfig;
				}
				else
				{
					_config = multiSoundConfig;
				}
			}
		}
		private LabelRemover m_labelRemover = null;

		/// <summary>アセットバンドルマウントポイント：SE轢きVO込み.</summary>
		private mount_man.MountPoint m_so;

		/// <summary>アセットバンドルマウントポイントはVO.</summary>
		private mount_man.MountPoint m_vo;

		/// <summary>キック演目用ボイスラベル名.</summary>
		private string m_kickVoiceLabel = string.Empty;
		
		private bool _enabled = true;
		private GachaSoundConfigs _config;

		/// <summary>
		/// Maps each played group to the ids returned by AudioManager.Play so StopByName can stop
		/// exactly those sounds.
		/// </summary>
		private Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>> _soundsPlayed = 
			new Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>>();
		private Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>> _soundsPlayedSaved = null;

		public void SaveSoundsPlayed() {
			// Copies the dictionary entries, but the id lists stay shared with _soundsPlayed.
			_soundsPlayedSaved = new Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>>(_soundsPlayed);
		}

		public void LoadSoundsPlayed() {
			// Restores the saved record, or an empty one when nothing was saved, so groups not in
			// it may play again.
			_soundsPlayed = _soundsPlayedSaved != null
				? new Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>>(_soundsPlayedSaved)
				: new Dictionary<GachaSoundConfigs.GachaSoundConfig, List<int>>();
		}


		public void PlayByName(string name)
		{
			if (!_enabled)
			{
				return;
			}

			GachaSoundConfigs.GachaSoundConfig config = _config.Configs.FirstOrDefault(c => c.Name == name);

			if (config != null)
			{
				// A group already in the record is not replayed, even after StopByName, which
				// leaves the entry in place.
				if (_soundsPlayed.ContainsKey(config))
				{
					return;
				}

				List<int> playedLabels = new List<int>();

				foreach (GachaSoundConfigs.GachaSoundLabels labels in config.Labels)
				{
					// Random.Range with int bounds excludes the upper bound, so any index of
					// RandomLabels can be picked; each entry needs at least one label.
					string finalLabel = labels.RandomLabels[UnityEngine.Random.Range(0, labels.RandomLabels.Length)];
					playedLabels.Add(USnd.AudioManager.Play(finalLabel));
				}
				_soundsPlayed[config] = playedLabels;
			}
		}

		public void StopByName(string name)
		{
			if (!_enabled)
			{
				return;
			}

			GachaSoundConfigs.GachaSoundConfig config = _config.Configs.FirstOrDefault(c => c.Name == name);

			List<int> playedIds;
			// Unknown names and groups never played are ignored.
			if (config != null && _soundsPlayed.TryGetValue(config, out playedIds))
			{
				playedIds.ForEach(id => USnd.AudioManager.Stop(id));
			}
		}

		public void Dispose()
		{
			if (m_so != null)
			{
				m_so.Dispose();
			}
			
			if (m_vo != null)
			{
				m_vo.Dispose();
			}

			// Activating the remover starts its countdown to removing the LoadID labels.
			if (m_labelRemover != null)
			{
				m_labelRemover.gameObject.SetActive(true);
			}
		}
		
		public System.Collections.Generic.IEnumerator<object> Setup(Camera camera)
		{
			int loadId = LoadID;

			// アセットバンドルを開く開始準備させる.
			this.m_so = mount_man.MountMan.MountAsync("ws/menu/gacha/3d/sound", mount_man.Priority.Normal);

			// Voice 用のXMLをロードしてラベルに登録する.
			using (var voiceXmlAsset = mount_man.MountMan.MountAndLoadAssetAsync
				(
					"ws/menu/gacha/3d/sound",
					"Assets/BundleData/Menu/Gacha/3D/Sound/VOICE.xml",
					mount_man.Priority.Normal,
					false
				))
			{
				// Waits for VOICE.xml; a missing or non-text asset ends Setup with an exception.
				yield return waitable_task.Task.Wait(voiceXmlAsset);
				var xml = voiceXmlAsset.Result as TextAsset;
				if (xml == null) throw new Exception();

				using (Stream s = new MemoryStream(xml.bytes))
				{
					USnd.AudioManager.LoadLabelXml(loadId, s, null);
					// Label loading is asynchronous, so the coroutine polls once per step until
					// the status reports FINISH.
					while (USnd.AudioManager.GetLoadXmlStatus() != USnd.AudioDefine.LOAD_XML_STATUS.FINISH)
						yield return null;
				}
			}
			// 女性ボイスはガチャ単演目・複数演目で使う音声を変える.
			string assetBundlePath = "ws/menu/gacha/3d/vo" + GachaCommon.GetLocalPlayData().VoiceVariant;

			// 非キック中心・キック演目はボイスをロードする.
			{
				// The voice bundle path is the base path plus the play data's VoiceVariant suffix.
				this.m_vo = mount_man.MountMan.MountAsync(assetBundlePath, mount_man.Priority.Normal);

				using (var voiceAsset = mount_man.MountMan.MountAndLoadAllAssetsAsync<AudioClip>(
											assetBundlePath,
											mount_man.Priority.Normal))
				{
					yield return waitable_task.Task.Wait(voiceAsset);
					var voices = voiceAsset.Result as AudioClip[];
					if (voices == null) throw new Exception();
					// Clips are added and then bound to all labels, so labels from the XML resolve
					// to these clips.
					USnd.AudioManager.AddAudioClip(voices);
					USnd.AudioManager.SetAudioClipToLabelAll();
				}
			}

			// The remover survives scene loads and stays inactive until Dispose enables it.
			GameObject go = new GameObject();
			UnityEngine.Object.DontDestroyOnLoad(go);
			m_labelRemover = go.AddComponent<LabelRemover>();
			m_labelRemover.LoadID = loadId;
			go.SetActive(false);
		}
	}


	internal class LabelRemover : MonoBehaviour
	{
		/// <summary>
		/// The first Update only sets this flag; the labels are removed and the object destroyed on
		/// the second, leaving one frame between activation and removal.
		/// </summary>
		private bool m_updated = false;

		public int LoadID;

		private void Update()
		{
			if (!m_updated)
			{
				m_updated = true;
			}
			else
			{
				USnd.AudioManager.RemoveLabelLoadId(LoadID);
				Destroy(gameObject);
			}
		}
	}
}
