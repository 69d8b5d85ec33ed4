// Stand-in for the LWF Flash-animation player (namespace LWF): it loads a movie, plays its _root
// timeline at 30 frames a second, fires its events and movie events, and draws nothing.
// Movie data in its plainest form is text, one item a line ("#" starts a comment):
//   frames <n>            length of the _root timeline (default 1)
//   texture <file name>   instance <name>   label <name> <frame>   event <name> <frame>
//   end <label> <event>   a child clip played from <label> (its timeline is not in the data) fires <event>, which
//                         its timeline holds at its end, at the next frame run
// Other data (e.g. real binary LWF) gives an empty movie of one frame. A movie whose data lists no
// events fires, when _root plays to its end, every event a handler was added for, in that order.
// A movie whose art is not in the first commit ships as a blank placeholder file holding only
// "frames 1" (002_Ws/Assets/<bundle>/<name>_lwf.bytes): it loads as an empty movie of one frame, so
// the game's LWFLoader, which gives up on missing data, hands it on to its callers. Where the code adds
// its handlers for the events that the data lists (ExtLWFDebug.AppendEventCallback), the placeholder
// lists the one that ends the movie for the code (the limit break's "uniEnd"); where it waits for a child clip's end, the
// placeholder lists that clip's end (the eleven match's matching runners, "end run1_play player01End"). Every clip that a movie
// event handler names reports its load (load, postLoad) at the first frame run after the handler is added.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LWF
{
	public delegate void EventHandler(Movie movie, Button button);
	public delegate void MovieEventHandler(Movie movie);

	public class Button
	{
	}

	public class Data
	{
		public class StringRef
		{
			public int stringId;
			public int frameNo;
		}

		public class TextureFile
		{
			public string filename;
		}

		public readonly string[] strings;
		public readonly TextureFile[] textures;
		public readonly StringRef[] events;
		public readonly StringRef[] instanceNames;
		public readonly StringRef[] labels;
		/// <summary>the events that end the child clips, by the label they are played from ("end" lines)</summary>
		public readonly KeyValuePair<string, string>[] clipEnds;
		public readonly int frames = 1;

		public Data(byte[] bytes)
		{
			var strs = new List<string>();
			var tex = new List<TextureFile>();
			var evs = new List<StringRef>();
			var insts = new List<StringRef>();
			var lbls = new List<StringRef>();
			var ends = new List<KeyValuePair<string, string>>();
			string text = Encoding.UTF8.GetString(bytes ?? new byte[0]);
			foreach (string line in text.Split('\n'))
			{
				string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length < 2 || w[0].StartsWith("#"))
				{
					continue;
				}
				int frame = 1;
				if (w.Length > 2)
				{
					int.TryParse(w[2], out frame);
				}
				var entry = new StringRef { stringId = strs.Count, frameNo = frame };
				switch (w[0])
				{
					case "frames": int.TryParse(w[1], out frames); continue;
					case "texture": tex.Add(new TextureFile { filename = w[1] }); continue;
					case "end": if (w.Length > 2) { ends.Add(new KeyValuePair<string, string>(w[1], w[2])); } continue;
					case "event": evs.Add(entry); break;
					case "instance": insts.Add(entry); break;
					case "label": lbls.Add(entry); break;
					default: continue;
				}
				strs.Add(w[1]);
			}
			frames = Math.Max(frames, 1);
			strings = strs.ToArray();
			textures = tex.ToArray();
			events = evs.ToArray();
			instanceNames = insts.ToArray();
			labels = lbls.ToArray();
			clipEnds = ends.ToArray();
		}
	}

	public class Movie
	{
		private readonly LWF m_lwf;
		private readonly Dictionary<string, Movie> m_children = new Dictionary<string, Movie>();
		private readonly List<KeyValuePair<string, MovieEventHandler>> m_handlers = new List<KeyValuePair<string, MovieEventHandler>>();

		public readonly string name;
		public int currentFrame = 1;
		public bool playing = true;
		public bool visible = true;

		internal Movie(LWF lwf, string name)
		{
			m_lwf = lwf;
			this.name = name;
		}

		/// <summary>The child movie with that instance name.</summary>
		public Movie this[string instanceName]
		{
			get
			{
				Movie child;
				if (!m_children.TryGetValue(instanceName, out child))
				{
					child = new Movie(m_lwf, instanceName);
					m_children[instanceName] = child;
				}
				return child;
			}
		}

		/// <summary>Movie events: "load", "postLoad" (once, on the first frame run), "enterFrame" and "update" (every frame run).</summary>
		public void AddEventHandler(string eventName, MovieEventHandler handler)
		{
			m_handlers.Add(new KeyValuePair<string, MovieEventHandler>(eventName, handler));
		}

		internal void Dispatch(string eventName)
		{
			foreach (var h in m_handlers.Where(h => h.Key == eventName).ToList())
			{
				h.Value(this);
			}
		}

		public void GotoAndPlay(int frameNo) { gotoFrame(frameNo, true); }
		public void GotoAndPlay(string label) { gotoFrame(m_lwf.FrameOfLabel(label, currentFrame), true); m_lwf.ClipPlayed(this, label); }
		public void GotoAndStop(int frameNo) { gotoFrame(frameNo, false); }
		public void GotoAndStop(string label) { gotoFrame(m_lwf.FrameOfLabel(label, currentFrame), false); }

		public void SetVisible(bool visible)
		{
			this.visible = visible;
		}

		private void gotoFrame(int frameNo, bool play)
		{
			currentFrame = Math.Max(frameNo, 1);
			playing = play;
			if (this == m_lwf.rootMovie)
			{
				m_lwf.JumpTo(frameNo);
			}
		}
	}

	public class LWF
	{
		private const float FrameTime = 1f / 30f;

		private class MovieHandlers
		{
			public int Id;
			public string Instance;
			public bool Loaded;
			public MovieEventHandler Load, PostLoad, EnterFrame, Update;
		}

		private readonly List<KeyValuePair<string, EventHandler>> m_eventHandlers = new List<KeyValuePair<string, EventHandler>>();
		private readonly List<MovieHandlers> m_movieHandlers = new List<MovieHandlers>();
		private readonly List<string> m_clipEndsDue = new List<string>();
		private bool m_loaded;
		private bool m_frameEntered;
		private float m_time;
		private int m_nextId = 1;

		public readonly Data data;
		public readonly string name;
		public readonly Movie rootMovie;

		public LWF(Data data, string name)
		{
			this.data = data;
			this.name = name;
			rootMovie = new Movie(this, "_root");
		}

		public int AddEventHandler(string eventName, EventHandler handler)
		{
			m_eventHandlers.Add(new KeyValuePair<string, EventHandler>(eventName, handler));
			return m_eventHandlers.Count;
		}

		public int AddMovieEventHandler(string instanceName, MovieEventHandler load = null, MovieEventHandler postLoad = null,
			MovieEventHandler unload = null, MovieEventHandler enterFrame = null, MovieEventHandler update = null, MovieEventHandler render = null)
		{
			m_movieHandlers.Add(new MovieHandlers
			{
				Id = m_nextId, Instance = lastName(instanceName), Load = load, PostLoad = postLoad, EnterFrame = enterFrame, Update = update,
			});
			return m_nextId++;
		}

		public void RemoveMovieEventHandler(string instanceName, int id)
		{
			m_movieHandlers.RemoveAll(h => h.Id == id && h.Instance == lastName(instanceName));
		}

		public void GotoAndPlayMovie(string instanceName, int frameNo, bool immortal = false) { SearchMovie(instanceName).GotoAndPlay(frameNo); }
		public void GotoAndPlayMovie(string instanceName, string label, bool immortal = false) { SearchMovie(instanceName).GotoAndPlay(label); }
		public void GotoAndStopMovie(string instanceName, int frameNo, bool immortal = false) { SearchMovie(instanceName).GotoAndStop(frameNo); }
		public void GotoAndStopMovie(string instanceName, string label, bool immortal = false) { SearchMovie(instanceName).GotoAndStop(label); }

		/// <summary>"_root", "_root.a.b" or an instance name under _root.</summary>
		public Movie SearchMovie(string path)
		{
			Movie movie = rootMovie;
			foreach (string part in path.Split('.').Where(p => p != "_root"))
			{
				movie = movie[part];
			}
			return movie;
		}

		/// <summary>a child clip played from a label: the event that ends it is due at the next frame run</summary>
		internal void ClipPlayed(Movie movie, string label)
		{
			if (movie != rootMovie)
			{
				m_clipEndsDue.AddRange(data.clipEnds.Where(c => c.Key == label).Select(c => c.Value));
			}
		}

		internal int FrameOfLabel(string label, int current)
		{
			Data.StringRef found = data.labels.FirstOrDefault(l => data.strings[l.stringId] == label);
			return found != null ? found.frameNo : current;
		}

		/// <summary>Runs the movie for the elapsed time.</summary>
		public void Exec(float deltaTime)
		{
			if (!m_loaded)
			{
				m_loaded = true;
				rootMovie.Dispatch("load");
				rootMovie.Dispatch("postLoad");
			}
			foreach (MovieHandlers h in m_movieHandlers.ToList())
			{
				Movie movie = SearchMovie(h.Instance);
				if (!h.Loaded)
				{
					h.Loaded = true;
					h.Load?.Invoke(movie);
					h.PostLoad?.Invoke(movie);
				}
				h.EnterFrame?.Invoke(movie);
				h.Update?.Invoke(movie);
			}
			rootMovie.Dispatch("enterFrame");
			rootMovie.Dispatch("update");
			List<string> ends = m_clipEndsDue.ToList();
			m_clipEndsDue.Clear();
			foreach (string eventName in ends)
			{
				fire(eventName);
			}
			if (m_frameEntered == false)
			{
				m_frameEntered = true;
				fireFrame(rootMovie.currentFrame);
			}
			m_time += deltaTime;
			while (rootMovie.playing && m_time >= FrameTime)
			{
				m_time -= FrameTime;
				step();
			}
			if (!rootMovie.playing)
			{
				m_time = 0f;
			}
		}

		internal void JumpTo(int frameNo)
		{
			rootMovie.currentFrame = Math.Min(Math.Max(frameNo, 1), data.frames);
			m_frameEntered = false;
		}

		/// <summary>Goes one frame on; on the last frame _root stops (and, without listed events, fires the handled ones).</summary>
		private void step()
		{
			if (rootMovie.currentFrame < data.frames)
			{
				rootMovie.currentFrame++;
				fireFrame(rootMovie.currentFrame);
			}
			if (rootMovie.currentFrame >= data.frames)
			{
				rootMovie.playing = false;
				if (data.events.Length == 0)
				{
					foreach (string eventName in m_eventHandlers.Select(h => h.Key).Distinct().ToList())
					{
						fire(eventName);
					}
				}
			}
		}

		private void fireFrame(int frameNo)
		{
			foreach (Data.StringRef ev in data.events.Where(e => e.frameNo == frameNo))
			{
				fire(data.strings[ev.stringId]);
			}
		}

		private void fire(string eventName)
		{
			foreach (var h in m_eventHandlers.Where(h => h.Key == eventName).ToList())
			{
				h.Value(rootMovie, null);
			}
		}

		private static string lastName(string path)
		{
			return path.Substring(path.LastIndexOf('.') + 1);
		}
	}
}
