/*
 * Builds a match header panel with a title, a VS or score center, and one team panel per side. The
 * caller fills dataCommon through one of its Set methods and assigns team data with
 * SetDataMatchTeam, then runs Init as a coroutine. Init first loads the team-info prefab into the
 * home and away containers, then writes the texts, then switches the center objects to match the
 * center type. The same prefab is instantiated twice and its asset bundle is unloaded once both
 * panels have finished loading.
 */
using AssetBundles;
using static CSDEF;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class MatchInfoObj : MonoBehaviour
{
	/// <summary>
	/// Decides what the middle of the panel shows; with NONE, Init leaves the center objects as
	/// they already are.
	/// </summary>
	public enum CenterType
	{
		NONE,
		VS,
		SCORE
	}

	/// <summary>
	/// Set(title) switches to VS and leaves any earlier score fields unchanged; the six-argument
	/// Set switches to SCORE and stores every score.
	/// </summary>
	public struct DataCommon
	{
		public string textTitle;

		public MatchInfoObj.CenterType centerType;

		public uint scoreHome;

		public uint scoreAway;

		public bool isPK;

		public uint scorePKHome;

		public uint scorePKAway;

		public void Set(string textTitle)
		{
			this.textTitle = textTitle;
			this.centerType = MatchInfoObj.CenterType.VS;
		}

		public void Set(string textTitle, uint scoreHome, uint scoreAway, bool isPK, uint scorePKHome, uint scorePKAway)
		{
			this.textTitle = textTitle;
			this.centerType = MatchInfoObj.CenterType.SCORE;
			this.scoreHome = scoreHome;
			this.scoreAway = scoreAway;
			this.isPK = isPK;
			this.scorePKHome = scorePKHome;
			this.scorePKAway = scorePKAway;
		}
	}

	/// <summary>
	/// Home and away team data that LoadObj hands to the two spawned team panels.
	/// </summary>
	public class DataMatchTeam
	{
		public TeamInfoObj.DataTeam dataTeamHome = new TeamInfoObj.DataTeam();

		public TeamInfoObj.DataTeam dataTeamAway = new TeamInfoObj.DataTeam();

		public void Set(TeamInfoObj.DataTeam dataTeamHome, TeamInfoObj.DataTeam dataTeamAway)
		{
			this.dataTeamHome = dataTeamHome;
			this.dataTeamAway = dataTeamAway;
		}
	}

	public GameObject background;

	public GameObject CenterScore;

	public GameObject CenterVS;

	public GameObject CenterScorePK;

	public GameObject teamInfoHome;

	public GameObject teamInfoAway;

	public Text TXT_MI_0001;

	public Text TXT_MI_0002;

	public Text TXT_MI_0003;

	public Text TXT_MI_0004;

	public Text TXT_MI_0005;

	public Text TXT_MI_0006;

	public TeamInfoObj teamInfoObjHome;

	public TeamInfoObj teamInfoObjAway;

	public MatchInfoObj.DataCommon dataCommon;

	/// <summary>
	/// Must be assigned before Init runs, because LoadObj copies its home and away data into the
	/// team panels when it creates them.
	/// </summary>
	public MatchInfoObj.DataMatchTeam dataMatchTeam = new MatchInfoObj.DataMatchTeam();

	public void SetDataMatchTeam(MatchInfoObj.DataMatchTeam dataTeam)
	{
		this.dataMatchTeam = dataTeam;
	}

	/// <summary>
	/// TXT_MI_0001 to TXT_MI_0003 must be assigned, while 0004 to 0006 are optional and skipped
	/// when null. Any center type other than SCORE clears the score texts.
	/// </summary>
	public void UpdateText()
	{
		this.TXT_MI_0001.text = this.dataCommon.textTitle;
		if (this.TXT_MI_0006 != null)
		{
			this.TXT_MI_0006.text = TextResources.GetText("TXT_NB__00083", false);
		}
		MatchInfoObj.CenterType centerType = this.dataCommon.centerType;
		if (centerType == MatchInfoObj.CenterType.SCORE)
		{
			this.TXT_MI_0002.text = this.dataCommon.scoreHome.ToString();
			this.TXT_MI_0003.text = this.dataCommon.scoreAway.ToString();
			if (this.TXT_MI_0004 != null)
			{
				this.TXT_MI_0004.text = this.dataCommon.scorePKHome.ToString();
			}
			if (this.TXT_MI_0005 != null)
			{
				this.TXT_MI_0005.text = this.dataCommon.scorePKAway.ToString();
			}
		}
		else
		{
			this.TXT_MI_0002.text = string.Empty;
			this.TXT_MI_0003.text = string.Empty;
			if (this.TXT_MI_0004 != null)
			{
				this.TXT_MI_0004.text = string.Empty;
			}
			if (this.TXT_MI_0005 != null)
			{
				this.TXT_MI_0005.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Team panels load before the texts and center are set. The penalty score only appears when
	/// isPK is set and the regular scores are level: 1-1 with isPK shows it, 2-1 hides it.
	/// </summary>
	public IEnumerator Init()
	{
		yield return base.StartCoroutine(this.LoadObj());
		this.UpdateText();
		switch (this.dataCommon.centerType)
		{
		case MatchInfoObj.CenterType.VS:
			this.CenterScore.SetActive(false);
			this.CenterVS.SetActive(true);
			if (this.CenterScorePK != null)
			{
				this.CenterScorePK.SetActive(false);
			}
			break;
		case MatchInfoObj.CenterType.SCORE:
			this.CenterScore.SetActive(true);
			this.CenterVS.SetActive(false);
			if (this.dataCommon.isPK && this.dataCommon.scoreHome == this.dataCommon.scoreAway)
			{
				if (this.CenterScorePK != null)
				{
					this.CenterScorePK.SetActive(true);
				}
			}
			else if (this.CenterScorePK != null)
			{
				this.CenterScorePK.SetActive(false);
			}
			break;
		}
		yield break;
	}

	/// <summary>
	/// Each container's own Image is made fully transparent so that only the spawned team panel is
	/// seen. If the prefab fails to load, no panel is created and the references stay as they were.
	/// </summary>
	public IEnumerator LoadObj()
	{
		AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync(MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_TEAM_INFO, typeof(GameObject));
		yield return asyncObj;
		GameObject prefab = asyncObj.GetAsset<GameObject>();
		if (prefab != null)
		{
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab, this.teamInfoHome.transform, false);
			this.teamInfoHome.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			this.teamInfoObjHome = go.GetComponent<TeamInfoObj>();
			if (this.teamInfoObjHome != null)
			{
				this.teamInfoObjHome.SetDataTeam(this.dataMatchTeam.dataTeamHome);
				yield return base.StartCoroutine(this.teamInfoObjHome.LoadObj());
			}
			go = UnityEngine.Object.Instantiate<GameObject>(prefab, this.teamInfoAway.transform, false);
			this.teamInfoAway.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			this.teamInfoObjAway = go.GetComponent<TeamInfoObj>();
			if (this.teamInfoObjAway != null)
			{
				this.teamInfoObjAway.SetDataTeam(this.dataMatchTeam.dataTeamAway);
				yield return base.StartCoroutine(this.teamInfoObjAway.LoadObj());
			}
		}
		// The bundle is unloaded whether or not the prefab loaded.
		AsBundleManager.UnloadAssetBundle(MatchDataManager.BUNDLE_PATH_NB);
		yield break;
	}

	public void SetActiveBackground(bool isActive)
	{
		this.background.SetActive(isActive);
	}
}
