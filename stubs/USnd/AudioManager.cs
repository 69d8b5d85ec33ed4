// Stand-in for the USnd sound library (namespace USnd): keeps sound labels read from label XML,
// audio clips set to labels, playing instances and master volumes. It plays nothing: a one-shot
// sound is over as soon as it starts, a looping label plays until it is stopped.
// Label XML: every element with a "name" attribute is a label; optional attributes "category",
// "master", "clip" (clip name, default the label name) and "loop" ("1" or "true").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace USnd
{
	public class AudioDefine
	{
		public enum LOAD_XML_STATUS
		{
			NONE,
			FINISH,
		}
	}

	public static class AudioManager
	{
		private class Label
		{
			public int LoadId;
			public string Name;
			public string Category;
			public string Master;
			public string ClipName;
			public bool Loop;
			public AudioClip Clip;
		}

		private class Instance
		{
			public int Id;
			public Label Label;
		}

		private static readonly Dictionary<string, Label> s_labels = new Dictionary<string, Label>();
		private static readonly Dictionary<string, AudioClip> s_clips = new Dictionary<string, AudioClip>();
		private static readonly List<Instance> s_playing = new List<Instance>();
		private static readonly Dictionary<string, float> s_masterVolumes = new Dictionary<string, float>();
		private static AudioDefine.LOAD_XML_STATUS s_loadStatus = AudioDefine.LOAD_XML_STATUS.NONE;
		private static int s_nextId = 1;

		public static void LoadLabelXml(int loadId, Stream xml, Action onFinish = null)
		{
			foreach (XElement e in XDocument.Load(xml).Descendants())
			{
				string name = (string)e.Attribute("name");
				if (string.IsNullOrEmpty(name))
				{
					continue;
				}
				string loop = (string)e.Attribute("loop") ?? string.Empty;
				s_labels[name] = new Label
				{
					LoadId = loadId,
					Name = name,
					Category = (string)e.Attribute("category") ?? string.Empty,
					Master = (string)e.Attribute("master") ?? string.Empty,
					ClipName = (string)e.Attribute("clip") ?? name,
					Loop = loop == "1" || loop.ToLowerInvariant() == "true",
				};
			}
			s_loadStatus = AudioDefine.LOAD_XML_STATUS.FINISH;
			if (onFinish != null)
			{
				onFinish();
			}
		}

		public static AudioDefine.LOAD_XML_STATUS GetLoadXmlStatus()
		{
			return s_loadStatus;
		}

		public static void RemoveLabelLoadId(int loadId)
		{
			foreach (Label label in s_labels.Values.Where(l => l.LoadId == loadId).ToList())
			{
				stopWhere(i => i.Label == label);
				s_labels.Remove(label.Name);
			}
		}

		public static void UnloadAudioDataLoadId(int loadId)
		{
			foreach (Label label in s_labels.Values.Where(l => l.LoadId == loadId))
			{
				label.Clip = null;
			}
		}

		public static void AddAudioClip(AudioClip clip)
		{
			s_clips[clip.name] = clip;
		}

		public static void AddAudioClip(AudioClip[] clips)
		{
			foreach (AudioClip clip in clips)
			{
				AddAudioClip(clip);
			}
		}

		public static void RemoveAudioClip(string clipName)
		{
			s_clips.Remove(clipName);
		}

		public static void SetAudioClipToLabel(string labelName)
		{
			Label label;
			AudioClip clip;
			if (s_labels.TryGetValue(labelName, out label) && s_clips.TryGetValue(label.ClipName, out clip))
			{
				label.Clip = clip;
			}
		}

		public static void SetAudioClipToLabelAll()
		{
			foreach (string name in s_labels.Keys.ToList())
			{
				SetAudioClipToLabel(name);
			}
		}

		public static void UnsetAudioClipToLabel(string labelName)
		{
			Label label;
			if (s_labels.TryGetValue(labelName, out label))
			{
				label.Clip = null;
			}
		}

		/// <summary>A label can be removed once none of its sounds plays.</summary>
		public static bool CanRemoveLabel(string labelName)
		{
			return !IsPlayingLabel(labelName);
		}

		/// <summary>Starts a sound of the label; returns its instance id, or -1 for an unknown label.</summary>
		public static int Play(string labelName, float fadeTime = -1f)
		{
			Label label;
			if (!s_labels.TryGetValue(labelName, out label))
			{
				return -1;
			}
			var instance = new Instance { Id = s_nextId++, Label = label };
			if (label.Loop)
			{
				s_playing.Add(instance);
			}
			return instance.Id;
		}

		public static bool IsPlayingLabel(string labelName)
		{
			return s_playing.Any(i => i.Label.Name == labelName);
		}

		public static void Stop(int id, float fadeTime = -1f)
		{
			stopWhere(i => i.Id == id);
		}

		public static void StopLabel(string labelName, float fadeTime = -1f)
		{
			stopWhere(i => i.Label.Name == labelName);
		}

		public static void StopCategory(string category)
		{
			stopWhere(i => i.Label.Category == category);
		}

		public static void StopMaster(string master, float fadeTime = -1f)
		{
			stopWhere(i => i.Label.Master == master);
		}

		public static void SetMasterVolume(string master, float volume, float fadeTime = -1f)
		{
			s_masterVolumes[master] = Mathf.Clamp01(volume);
		}

		private static void stopWhere(Predicate<Instance> match)
		{
			s_playing.RemoveAll(match);
		}
	}
}
