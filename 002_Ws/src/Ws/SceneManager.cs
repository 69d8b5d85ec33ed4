/*
 * Runs at most one scene change at a time. RequestScene stores a single pending Request, and a
 * later request replaces it. Update starts changeProc for that request once the previous change
 * has finished. changeProc edits the stack of Entry records and calls open, load, close, appear
 * and disappear. These load or unload scenes additively and drive each root's TransitionLeader. An
 * Entry keeps its paths and options after its scenes are unloaded, and that is what lets Back
 * reload them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UScene = UnityEngine.SceneManagement.Scene;
using USceneManager = UnityEngine.SceneManagement.SceneManager;
using LoadSceneMode = UnityEngine.SceneManagement.LoadSceneMode;

namespace Ws
{
	/// <summary>
	/// シーン管理.
	/// 画面(メインシーン)とその上に開くサブシーンをスタックで管理する.
	/// 別の画面に進んで隠れた画面(とその上のサブシーン)は破棄し、戻った時に段のオプションで読み込み直す.
	/// サブシーンだけを開く段では下の画面は読み込んだまま残り、サブシーンを閉じると再表示する.
	/// 各シーンのルートにあるコントローラへ OnAppearSceneStart/End, OnDisappearSceneStart/End を名前で送る.
	/// </summary>
	public class SceneManager : SingletonMonoBehaviour<SceneManager>
	{
		/// <summary>
		/// 遷移方法.
		/// </summary>
		public enum Action
		{
			None,
			Ahead,		// 進む(スタックに積む)
			Back,		// 戻る(スタックから降ろす)
			Follow,		// 置き換える(下の段に同じ画面があれば、そこまで戻る)
			Reset,		// スタックを空にして開く
		}

		/// <summary>
		/// 遷移先へ渡すオプション.
		/// </summary>
		public class SceneOptions
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();

			public void Add( string key, object value )
			{
				// Adding an existing key overwrites its value.
				dic[ key ] = value;
			}

			public string GetValueString( string key, string defaultValue )
			{
				object value;
				// A stored null counts as missing and returns defaultValue.
				return ( dic.TryGetValue( key, out value ) && value != null ) ? value.ToString() : defaultValue;
			}

			/// <summary>
			/// "team.name" や "items[2]" のようなパスで値を取得する. 無ければ null.
			/// </summary>
			public object GetByPath( string path )
			{
				// Example: "team.members[2]" splits into "team" and "members[2]". "team" must map
				// to an IDictionary<string, object>, and "members" must hold an IList with more
				// than two items, whose third item is returned. A part with '[' but no parseable
				// number and closing ']' throws instead of returning null.
				object node = dic;
				foreach( string part in path.Split( '.' ) )
				{
					string key = part;
					int index = -1;
					int bracket = part.IndexOf( '[' );
					if( bracket >= 0 )
					{
						key = part.Substring( 0, bracket );
						index = int.Parse( part.Substring( bracket + 1, part.IndexOf( ']' ) - bracket - 1 ) );
					}
					var map = node as IDictionary<string, object>;
					if( map == null || !map.TryGetValue( key, out node ) )
					{
						return null;
					}
					if( index >= 0 )
					{
						var list = node as IList;
						if( list == null || index >= list.Count )
						{
							return null;
						}
						node = list[ index ];
					}
				}
				return node;
			}

			public string GetStrByPath( string path )
			{
				object value = GetByPath( path );
				// Missing paths and null values both give an empty string.
				return value != null ? value.ToString() : string.Empty;
			}
		}

		/// <summary>
		/// スタックの 1 段. mainScene が null の段は下の段の画面の上にサブシーンだけを開く.
		/// </summary>
		class Entry
		{
			/// <summary>
			/// mainScene and subScene stay default structs until load fills them, so isLoaded is
			/// false for a path never loaded or already unloaded.
			/// </summary>
			public string mainPath;
			public string subPath;
			public UScene mainScene;
			public UScene subScene;
			public SceneOptions options = new SceneOptions();
		}

		class Request
		{
			public Action action;
			public string mainPath;
			public string subPath;
			public bool isAnimation;
			public SceneOptions options;
		}

		/// <summary>
		/// 遷移の要求を受け付けた時に呼ばれる(遷移方法, メインシーン, サブシーン).
		/// </summary>
		public event System.Action<Action, string, string> OnSceneRequested;

		/// <summary>
		/// Index 0 is the bottom; the last Entry is the top that receives back keys and options.
		/// </summary>
		List<Entry> _stack = new List<Entry>();
		Request _request = null;
		/// <summary>
		/// Set inside changeProc; Update starts no other change while it is true.
		/// </summary>
		bool _running = false;

		/// <summary>
		/// 遷移の要求中または遷移中.
		/// </summary>
		public bool IsBusy { get { return _running || _request != null; } }

		/// <summary>
		/// Reset が要求されている(読み込み中の画面を待たずに抜ける).
		/// </summary>
		bool isResetRequested { get { return _request != null && _request.action == Action.Reset; } }

		void Awake()
		{
			if( !SetupUniqueComponent() )
			{
				return;
			}
		}

		void Update()
		{
			// StartCoroutine runs changeProc up to its first yield at once, so _running is already
			// true on the next Update.
			if( !_running && _request != null )
			{
				Request req = _request;
				_request = null;
				StartCoroutine( changeProc( req ) );
			}
		}

		/// <summary>
		/// シーン遷移を要求する. isAnimation が false なら各シーンのトランジション完了を待たずに切り替える.
		/// ddNextPage は今の画面の上に開くサブシーン.
		/// </summary>
		public void RequestScene( Action action, string mainScenePath = null, string ddNextPage = null, bool isAnimation = true )
		{
			request( action, mainScenePath, ddNextPage, isAnimation, null );
		}

		public void RequestScene( Action action, string mainScenePath, string subScenePath, SceneOptions options )
		{
			request( action, mainScenePath, subScenePath, true, options );
		}

		void request( Action action, string mainScenePath, string subScenePath, bool isAnimation, SceneOptions options )
		{
			// 後から来た要求が、まだ始まっていない要求を置き換える.
			_request = new Request {
				action = action, mainPath = mainScenePath, subPath = subScenePath,
				isAnimation = isAnimation, options = options
			};
			// Fires even if the request is later replaced or cancelled before it starts.
			if( OnSceneRequested != null )
			{
				OnSceneRequested( action, mainScenePath, subScenePath );
			}
		}

		/// <summary>
		/// まだ始まっていない遷移要求を取り消す.
		/// </summary>
		public void RequestCancel()
		{
			_request = null;
		}

		/// <summary>
		/// 一番上に表示しているシーン名(サブシーンがあればサブシーン).
		/// </summary>
		public string GetNowScene()
		{
			if( _stack.Count == 0 )
			{
				return null;
			}
			Entry top = _stack[ _stack.Count - 1 ];
			return top.subPath ?? top.mainPath;
		}

		/// <summary>
		/// 表示中の画面(メインシーン)名.
		/// </summary>
		public string GetActiveScenePath()
		{
			// Skips sub-only entries so the result is the main scene still shown beneath them.
			for( int i = _stack.Count - 1; i >= 0; --i )
			{
				if( _stack[ i ].mainPath != null )
				{
					return _stack[ i ].mainPath;
				}
			}
			return null;
		}

		public SceneOptions GetActiveSceneOptions()
		{
			// With an empty stack a fresh empty SceneOptions is returned and not stored.
			return _stack.Count > 0 ? _stack[ _stack.Count - 1 ].options : new SceneOptions();
		}

		/// <summary>
		/// 表示中のシーンの操作可否を切り替える.
		/// </summary>
		public void SetActiveSceneCanvasGroupInteractable( bool enable )
		{
			foreach( UScene scene in visibleScenes() )
			{
				foreach( GameObject root in scene.GetRootGameObjects() )
				{
					TransitionLeader leader = root.GetComponent<TransitionLeader>();
					if( leader != null )
					{
						leader.SetInteractable( enable );
					}
				}
			}
		}

		/// <summary>
		/// 戻るキーを一番上のシーンのコントローラへ送る. 処理した(遷移中で無視した)なら true.
		/// </summary>
		public bool SendActiveSceneBackKeyMessage()
		{
			if( IsBusy )
			{
				return true;
			}
			if( _stack.Count == 0 )
			{
				return false;
			}
			Entry top = _stack[ _stack.Count - 1 ];
			// Only the top entry's own scene is searched; the first root with an enabled BackKey
			// and an IBackKeyMessage handler gets the key.
			UScene scene = top.subPath != null ? top.subScene : top.mainScene;
			foreach( GameObject root in scene.GetRootGameObjects() )
			{
				ISceneInfo.BackKey info = root.GetComponent<ISceneInfo.BackKey>();
				if( info != null && info.Enable() && ExecuteEvents.CanHandleEvent<IBackKeyMessage>( root ) )
				{
					ExecuteEvents.Execute<IBackKeyMessage>( root, null, ( target, data ) => target.OnBackKeyRecieved() );
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// スタックにある全シーンのコントローラ(ルートの GameObject). includeInactive が false なら表示中のものだけ.
		/// </summary>
		public static List<GameObject> GetSceneControllers( bool includeInactive )
		{
			List<GameObject> list = new List<GameObject>();
			foreach( Entry entry in Instance._stack )
			{
				// Scenes of entries hidden by a forward move to a new main were unloaded and fail
				// isLoaded. A sub hidden by a later sub-only step stays loaded with inactive
				// roots, so includeInactive decides whether it counts.
				foreach( UScene scene in new UScene[] { entry.mainScene, entry.subScene } )
				{
					if( !scene.isLoaded )
					{
						continue;
					}
					foreach( GameObject root in scene.GetRootGameObjects() )
					{
						if( includeInactive || root.activeSelf )
						{
							list.Add( root );
						}
					}
				}
			}
			return list;
		}

		//=========================================================================

		/// <summary>
		/// 表示中のシーン: 一番上の段のサブ/メインと、メインが無ければ下の段のメイン.
		/// </summary>
		List<UScene> visibleScenes()
		{
			List<UScene> list = new List<UScene>();
			// Example: with stack [A, B, (no main, sub X)] the walk adds X from the top entry,
			// skips its missing main, then adds B and stops, giving [X, B]; subs of lower entries
			// are never added.
			for( int i = _stack.Count - 1; i >= 0; --i )
			{
				Entry entry = _stack[ i ];
				if( i == _stack.Count - 1 && entry.subPath != null )
				{
					list.Add( entry.subScene );
				}
				if( entry.mainPath != null )
				{
					list.Add( entry.mainScene );
					break;
				}
			}
			return list;
		}

		IEnumerator changeProc( Request req )
		{
			_running = true;
			Entry top = _stack.Count > 0 ? _stack[ _stack.Count - 1 ] : null;
			switch( req.action )
			{
			case Action.Ahead:
				// A new main screen hides and unloads everything visible while the entries stay on
				// the stack for Back; a sub-only step only deactivates the current top's sub, and
				// the main below stays shown.
				if( req.mainPath != null )
				{
					foreach( UScene scene in visibleScenes() )
					{
						yield return disappear( scene, req.isAnimation, true );
					}
				}
				else if( top != null && top.subPath != null )
				{
					yield return disappear( top.subScene, req.isAnimation, false );
				}
				yield return open( req );
				break;

			case Action.Back:
				if( top != null )
				{
					yield return close( top, req.isAnimation );
					_stack.Remove( top );
				}
				if( _stack.Count == 0 )
				{
					// 戻る先が無ければホームを開く.
					req.mainPath = "MainHome";
					yield return open( req );
				}
				else
				{
					if( req.options != null )
					{
						// Options passed with Back replace those of the entry being returned to.
						_stack[ _stack.Count - 1 ].options = req.options;
					}
					// 破棄した画面を、一番近いメインシーンの段から読み込み直す.
					int index = _stack.FindLastIndex( e => e.mainPath != null );
					// FindLastIndex gives -1 when no entry has a main scene, so loading then
					// starts at the bottom; load skips scenes that are still loaded.
					for( int i = System.Math.Max( index, 0 ); i < _stack.Count; ++i )
					{
						yield return load( _stack[ i ], req.isAnimation );
					}
					// Reversed so the main scene comes back before the sub on top of it; only
					// roots still inactive, such as a sub hidden by a sub-only step, are
					// reactivated and get appear with isFirst false.
					List<UScene> scenes = visibleScenes();
					scenes.Reverse();
					foreach( UScene scene in scenes )
					{
						foreach( GameObject root in scene.GetRootGameObjects() )
						{
							if( !root.activeSelf )
							{
								root.SetActive( true );
								yield return appear( root, req.isAnimation, false );
							}
						}
					}
				}
				break;

			case Action.Follow:
				// 下の段に同じ画面があれば、その上の段を閉じて戻る時と同じく読み込み直す.
				int same = _stack.FindLastIndex( e => e != top && e.mainPath != null && e.mainPath == req.mainPath );
				if( same >= 0 )
				{
					// Example: stack [Home, List, Detail, Edit] and Follow to List gives same 1.
					// The loop closes Edit and stops at three entries, then Back closes Detail and
					// reloads List with the request's options. top is advanced on each pass so
					// Back closes the right entry.
					while( _stack.Count > same + 2 )
					{
						yield return close( top, req.isAnimation );
						_stack.Remove( top );
						top = _stack[ _stack.Count - 1 ];
					}
					goto case Action.Back;
				}
				// Without a matching lower entry, the top entry is replaced by the new one.
				if( top != null )
				{
					yield return close( top, req.isAnimation );
					_stack.Remove( top );
				}
				yield return open( req );
				break;

			case Action.Reset:
				// Entries close from the top down, each sub before its main.
				while( _stack.Count > 0 )
				{
					yield return close( _stack[ _stack.Count - 1 ], req.isAnimation );
					_stack.RemoveAt( _stack.Count - 1 );
				}
				yield return open( req );
				break;
			}
			_running = false;
		}

		/// <summary>
		/// 新しい段を積み、そのシーンを読み込んで表示する.
		/// </summary>
		IEnumerator open( Request req )
		{
			// Pushed before loading, so GetNowScene and the stack already show the entry while its
			// scenes load.
			Entry entry = new Entry { mainPath = req.mainPath, subPath = req.subPath };
			if( req.options != null )
			{
				entry.options = req.options;
			}
			_stack.Add( entry );
			yield return load( entry, req.isAnimation );
		}

		/// <summary>
		/// 段のシーンのうち読み込まれていないものを読み込んで表示する.
		/// </summary>
		IEnumerator load( Entry entry, bool isAnimation )
		{
			List<UScene> loaded = new List<UScene>();
			if( entry.mainPath != null && !entry.mainScene.isLoaded )
			{
				yield return USceneManager.LoadSceneAsync( entry.mainPath, LoadSceneMode.Additive );
				// The newly added scene is read as the last one in the scene list.
				entry.mainScene = USceneManager.GetSceneAt( USceneManager.sceneCount - 1 );
				loaded.Add( entry.mainScene );
			}
			if( entry.subPath != null && !entry.subScene.isLoaded )
			{
				yield return USceneManager.LoadSceneAsync( entry.subPath, LoadSceneMode.Additive );
				entry.subScene = USceneManager.GetSceneAt( USceneManager.sceneCount - 1 );
				loaded.Add( entry.subScene );
			}
			// Awake/Start を走らせる.
			yield return null;
			// Only scenes loaded in this call get appear with isFirst true.
			foreach( UScene scene in loaded )
			{
				foreach( GameObject root in scene.GetRootGameObjects() )
				{
					yield return appear( root, isAnimation, true );
				}
			}
		}

		/// <summary>
		/// 段のシーンを退場させて破棄する.
		/// </summary>
		IEnumerator close( Entry entry, bool isAnimation )
		{
			// Sub before main, and only loaded ones, so an entry whose scenes a forward move
			// already unloaded is simply dropped.
			foreach( UScene scene in new UScene[] { entry.subScene, entry.mainScene } )
			{
				if( scene.isLoaded )
				{
					yield return disappear( scene, isAnimation, true );
				}
			}
		}

		IEnumerator appear( GameObject root, bool isAnimation, bool isFirst )
		{
			TransitionLeader leader = root.GetComponent<TransitionLeader>();
			if( leader != null )
			{
				// The wait also ends when a Reset is pending, and then appear returns before
				// sending any message, so a scene still loading cannot hold up the reset.
				yield return new WaitUntil( () => leader.IsStarted && !leader.IsLoading || isResetRequested );
				if( isResetRequested )
				{
					yield break;
				}
				// InitAppear runs only for freshly loaded roots, not for roots reactivated on
				// Back.
				if( isFirst )
				{
					leader.InitAppear();
				}
			}
			root.SendMessage( "OnAppearSceneStart", SendMessageOptions.DontRequireReceiver );
			if( leader != null && leader.Enabled )
			{
				bool complete = false;
				leader.StartAppear( ( sender, args ) => complete = true );
				// Without animation the transition is started but not awaited, so OnAppearSceneEnd
				// can arrive while it still plays.
				if( isAnimation )
				{
					yield return new WaitUntil( () => complete );
				}
			}
			root.SendMessage( "OnAppearSceneEnd", SendMessageOptions.DontRequireReceiver );
		}

		IEnumerator disappear( UScene scene, bool isAnimation, bool unload )
		{
			foreach( GameObject root in scene.GetRootGameObjects() )
			{
				// Roots already inactive were hidden earlier and get no second disappear messages.
				if( !root.activeSelf )
				{
					continue;
				}
				root.SendMessage( "OnDisappearSceneStart", SendMessageOptions.DontRequireReceiver );
				TransitionLeader leader = root.GetComponent<TransitionLeader>();
				if( leader != null && leader.Enabled )
				{
					bool complete = false;
					leader.StartDisappear( ( sender, args ) => complete = true );
					if( isAnimation )
					{
						yield return new WaitUntil( () => complete );
					}
				}
				root.SendMessage( "OnDisappearSceneEnd", SendMessageOptions.DontRequireReceiver );
				// A scene that is deactivated but not unloaded stays in memory for Back to
				// reactivate.
				root.SetActive( false );
			}
			if( unload )
			{
				yield return USceneManager.UnloadSceneAsync( scene );
			}
		}
	}
}
