/*
 * Owns the menu canvas's header and footer. Setup starts two independent coroutines that replace
 * any existing instances: the header comes from an asset bundle, and the footer is cloned from a
 * FooterRoot child already on the canvas or, failing that, loaded from a bundle. Both are left
 * inactive. Footer buttons are wired by object name to scene changes, which first pass through
 * TransitionLeader and otherwise cancel and restore input. UpdateFooterMarker checks the current
 * JST time against the match and card campaign periods in WorkData and shows the footer marker
 * objects whose names match. Header interactivity is recomputed from footer state whenever header,
 * footer or footer interactability changes.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ws.WorkData;
using Ws.WorkData.Common;
using CampaignWork = Ws.WorkData.Common.CampaignWork;
using Ws.WorkData.Mode.Card;
using Ws.WorkData.Mode.Em;
using Ws.WorkData.Mode.RoadToGlory;
using Ws.WorkData.Mode.SpMatch;

namespace Ws
{
	public class MenuManager : SingletonMonoBehaviour<MenuManager>
	{
		/// <summary>
		/// Each value's name is compared, ignoring case, with the names of the footer marker
		/// objects to decide which markers are shown.
		/// </summary>
		private enum Marker
		{
			None,
			Match,
			Card,
		}

		private GameObject mHeader;						//トップメニューの <HEADER />
		private GameObject mFooter;						//トップメニューの <FOOTER />

		private CanvasGroup mHeaderCanvasGroup;
		private CanvasGroup mFooterCanvasGroup;
		private CanvasGroup mRootCanvasGroup;

		/// <summary>
		/// Found by tag just after the footer is instantiated; while it is null, marker updates do
		/// nothing.
		/// </summary>
		private GameObject[] mFooterMarker;

		private readonly string FOOTER_BUNDLE_NAME = "ws/menu/menu_footer";
		private readonly string FOOTER_ASSET_NAME = "FooterRoot";
		private readonly string HEADER_BUNDLE_NAME = "ws/menu/menu_header";
		private readonly string HEADER_ASSET_NAME = "HeaderRoot";
		private readonly string FOOTER_MARKER_TAG = "FooterInfoMarker";

		private void Awake()
		{
			if( !SetupUniqueComponent() ) 
			{
				return;
			}

			var go		= SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.Menu );
			// Used only by EnableSceneTransitionControl to switch raycast blocking for the whole
			// menu canvas.
			mRootCanvasGroup = go.GetComponent<CanvasGroup>();
		}

		public void Setup()
		{
			// The two coroutines run side by side, so the header and footer can be ready in either
			// order.
			StartCoroutine( this.setupHeaderProc() );	
			StartCoroutine( this.setupFooterProc() );
		}

		private static bool isActiveCampaign(CampaignWork campWk, System.DateTime checkDt)
		{
			// A campaign counts as active when ComparePeriod returns 0 for checkDt against its
			// start and end.
			return Util.ComparePeriod(checkDt, campWk.StartDt, campWk.EndDt) == 0;
		}

		private static bool anyActiveCampaigns(WorkNodeDic<CampaignWork> campWks, System.DateTime checkDt)
		{
			return campWks.Any(e =>
			{
				return isActiveCampaign(e, checkDt);
			});
		}

		/// <summary>
		/// Match campaigns come from three modes, and each mode is checked only if its work data
		/// exists. The method returns on the first active campaign found.
		/// </summary>
		private bool anyMatchCampaign(System.DateTime checkDt)
		{
			if (Work.Mode.RoadToGlory.Exists())
			{
				var rtgWk = Work.Mode.RoadToGlory;
				if (anyActiveCampaigns(rtgWk.Campaigns, checkDt) || anyActiveCampaigns(rtgWk.EventCampaigns, checkDt))
				{
					return true;
				}
			}
			if (Work.Mode.Em.Exists())
			{
				var emWk = Work.Mode.Em;
				foreach (var match in emWk.Matches)
				{
					// An Em campaign counts only while its match is also within the match's own
					// period.
					if (Util.ComparePeriod(checkDt, match.StartDt, match.EndDt) == 0 &&	//試合開催期間内
						anyActiveCampaigns(match.Campaigns, checkDt))					//有効なキャンペーンあり
					{
						return true;
					}
				}
			}
			if (Work.Mode.SpMatch.Exists())
			{
				var spMatchWk = Work.Mode.SpMatch;
				foreach (var group in spMatchWk.SkillAndGuerrillaMatchGroups)
				{
					if (anyActiveCampaigns(group.Campaigns, checkDt))
					{
						return true;
					}
				}
			}
			return false;
		}

		private bool anyCardCampaign(System.DateTime checkDt)
		{
			if (Work.Mode.Card.Exists())
			{
				var cardWk = Work.Mode.Card;
				if (anyActiveCampaigns(cardWk.TrainingCampaigns, checkDt) ||
					anyActiveCampaigns(cardWk.SkillUpCampaigns, checkDt) ||
					anyActiveCampaigns(cardWk.LimitBreakCampaigns, checkDt))
				{
					return true;
				}
			}
			return false;
		}

		public void UpdateFooterMarker()
		{
			// One timestamp is shared by both checks so that match and card markers are judged at
			// the same moment.
			var nowDt = WTTime.GetNowJST();
			var markerList = new System.Collections.Generic.List<Marker>();
			if (anyMatchCampaign(nowDt))
			{
				markerList.Add(Marker.Match);
			}
			if (anyCardCampaign(nowDt))
			{
				markerList.Add(Marker.Card);
			}
			// With no active campaigns, the array is empty and every marker is hidden.
			updateFooterMarker(markerList.ToArray());
		}


		private void updateFooterMarker(params Marker[] markers)
		{
			if (mFooterMarker == null)
			{
				return;
			}
			foreach (var go in mFooterMarker)
			{
				// For example, an object named "match" is shown when Marker.Match is passed.
				// Calling with no arguments gives an empty array, which hides every marker.
				bool enable = markers != null && markers.Any(e => { return string.Compare(go.name, e.ToString(), true) == 0; });
				go.SetActive(enable);
			}
		}
		
		/// <summary>
		/// The canvas group and marker references are cleared together with the objects, so later
		/// calls find nulls and do nothing.
		/// </summary>
		public void Release()
		{
			if( mHeader != null )
			{
				mHeaderCanvasGroup = null;
				DestroyObject( mHeader );
				mHeader	= null;
			}

			if( mFooter != null )
			{
				mFooterMarker = null;
				mFooterCanvasGroup = null;
				DestroyObject( mFooter );
				mFooter	= null;
			}
		}

		private IEnumerator setupHeaderProc()
		{
			var go		= SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.Menu );
			if( go == null )
			{
				yield break;
			}

			// Replaces an earlier header, so repeated Setup calls don't leave stacked copies.
			if( mHeader != null )
			{
				mHeaderCanvasGroup = null;
				DestroyObject( mHeader );
				mHeader = null;
			}

			var request = AsBundleManager.LoadAssetAsync( HEADER_BUNDLE_NAME, HEADER_ASSET_NAME, typeof(GameObject) );
			if( request == null )
			{
				yield break;
			}

			yield return request;

			var prefab	= request.GetAsset<GameObject>();
			if( prefab != null )
			{
				mHeader = Instantiate( prefab, go.transform, false );
				mHeaderCanvasGroup = mHeader.GetComponent<CanvasGroup>();
				mHeader.SetActive( false );
			}

			// Once the request has run, the bundle is unloaded whether or not the prefab was
			// found.
			AsBundleManager.UnloadAssetBundle( HEADER_BUNDLE_NAME );
		}

		private IEnumerator setupFooterProc()
		{
			var go		= SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.Menu );
			if( go == null )
			{
				yield break;
			}

			if( mFooter != null )
			{
				mFooterMarker = null;
				mFooterCanvasGroup = null;
				DestroyObject( mFooter );
				mFooter = null;
			}

			// Used by both footer sources. The footer is activated briefly because
			// FindGameObjectsWithTag returns only active objects; it searches the whole scene, not
			// just the footer. All markers are then hidden, the footer is deactivated, and its
			// buttons are wired.
			System.Action<GameObject, Transform> instantiateFooter = (prefabGo, parentTrs) =>
			 {
				 if (prefabGo != null)
				 {
					 mFooter = Instantiate(prefabGo, parentTrs, false);
					 mFooterCanvasGroup = mFooter.GetComponent<CanvasGroup>();
					 mFooter.SetActive(true);

					 mFooterMarker = GameObject.FindGameObjectsWithTag(FOOTER_MARKER_TAG);
					 updateFooterMarker();
					 mFooter.SetActive(false);

					 entryFooterEvent(mFooter);
				 }
			 };
			
			// FindChild looks for a direct child with this name. If found, that object is cloned
			// and the original hidden so that only the clone is used; otherwise the prefab is
			// loaded from the bundle.
			var trs = go.transform.FindChild("FooterRoot");
			if (trs != null)
			{
				var targetGo = trs.gameObject;
				instantiateFooter(targetGo, go.transform);
				targetGo.SetActive(false);
			}
			else
			{
				var request = AsBundleManager.LoadAssetAsync(FOOTER_BUNDLE_NAME, FOOTER_ASSET_NAME, typeof(GameObject));
				yield return request;
				var prefab = request.GetAsset<GameObject>();
				instantiateFooter(prefab, go.transform);
				AsBundleManager.UnloadAssetBundle(FOOTER_BUNDLE_NAME);
			}
		}

		private void entryFooterEvent( GameObject root )
		{
			Button[] buttons = root.transform.GetComponentsInChildren<Button>();
			for( int i = 0 ; i < buttons.Length ; i++ )
			{
				var button = buttons[i];
				// The name is captured on each pass, so every listener reports its own button's
				// name.
				var button_name = button.gameObject.name;
				button.onClick.AddListener( () =>
				{
					onClickFooterButton( button_name );
				});
			}
		}

		public bool IsHeaderActive()
		{
			// Unity's implicit bool treats a destroyed or missing header as absent, so this
			// returns false in that case.
			return mHeader ? mHeader.activeSelf : false;
		}
		public void SetHeaderActive( bool active )					//active == false でCRT遷移をしたい場合があるかもしれないので状態は保持する
		{
			if (mHeader)
			{
				mHeader.SetActive(active);
			}
			updateHeaderInteractable();
		}

		public bool IsFooterActive()
		{
			return mFooter ? mFooter.activeSelf : false;
		}

		private void updateHeaderInteractable()
		{
			//Headerのinteractable状態をコントロールするのは禁止しておく
			if (mHeaderCanvasGroup)
			{
				// The header accepts input only while the footer and header are both shown and the
				// footer is interactable. For example, a hidden footer makes the header
				// non-interactable even if the header itself is active.
				mHeaderCanvasGroup.interactable = (IsFooterActive() && IsHeaderActive() && IsInteractable());
			}
		}

		public void SetFooterActive( bool active )
		{
			if( mFooter )
			{
				mFooter.SetActive( active );
			}
			updateHeaderInteractable();
		}

		/// <summary>FooterのCanvas状態を返す</summary>
		/// <remarks>Footerを表示していて、その操作可能状態を返します。</remarks>
		public bool IsInteractable()
		{
			// A hidden footer reports false whatever its canvas group flag says.
			if (IsFooterActive() &&  mFooterCanvasGroup != null)
			{
				return mFooterCanvasGroup.interactable;
			}
			return false;
		}

		public void SetInteractable(bool enable)
		{
			if (mFooterCanvasGroup)
			{
				mFooterCanvasGroup.interactable = enable;
			}
			updateHeaderInteractable();
		}

		public void EnableSceneTransitionControl(bool enable)
		{
			if (mRootCanvasGroup != null)
			{
				mRootCanvasGroup.blocksRaycasts = enable;
			}
		}

		private void onClickFooterButton( string arg )
		{
			USnd.AudioManager.Play( SoundManager.SE_OK, -1 );

			var scene_name		= string.Empty;
			
			// Unlisted button names go to SceneSelecter; every branch sets a non-empty name.
			switch( arg )
			{
				case "Button_home":		scene_name = "MainHome";		break;
				case "Button_matchselect": scene_name	= "MTHome";			break;
				case "Button_card":		scene_name	= "CardListTop";	break;
				case "Button_gacha":	scene_name	= "GachaMenu";		break;
				case "Button_formation":scene_name	= "FormationMain";	break;
				default:				scene_name	= "SceneSelecter";	break;
			}

			// Clicking the button for the scene already active only plays the sound.
			if( !string.IsNullOrEmpty( scene_name ) && ( scene_name != SingletonMonoBehaviour<SceneManager>.Instance.GetActiveScenePath() ) )
			{
				MainHomeBaseObj.IsShowMenuDefault = false;
				// Input to the current scene stays off until ChangeScene either switches scenes or
				// is declined.
				SingletonMonoBehaviour<SceneManager>.Instance.SetActiveSceneCanvasGroupInteractable( false );
				StartCoroutine( this.ChangeScene( scene_name ) );
			}
		}

		private IEnumerator ChangeScene( string sceneName )
		{
			var bContinue = true;
			// bContinue stays true unless the callback reports false.
			yield return TransitionLeader.ExecBeforeChangeScene(sceneName, bSuccess => bContinue = bSuccess);
			if ( bContinue )
			{
				SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Reset, sceneName, null, false );
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.Instance.SetActiveSceneCanvasGroupInteractable(true);
				SingletonMonoBehaviour<SceneManager>.Instance.RequestCancel();
			}
		}
	}// class MenuManager
}// namespace Ws
