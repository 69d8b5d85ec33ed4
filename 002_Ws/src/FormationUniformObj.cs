/*
 * Shows one deck's formation icon, uniform icon, deck number and total in a single panel. Callers
 * store the display data with the SetData methods, then run Init once. Init loads the two icon
 * prefabs from an asset bundle, instantiates them under the placeholder objects and initialises
 * them with that data. Later calls to UpdateObj push the current data into the child icons and
 * refresh the texts. GetUniformSide reads from the loaded uniform icon, so Init must have created
 * that icon first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Ws;

public class FormationUniformObj : MonoBehaviour
{
	public enum FORMATION_UNIFORM_STATE
	{
		NONE,
		ENTRY,
		PREPARE,
		READY,
		STRAT
	}
	public struct FormationUniformObjDataCommon
	{
		public uint total;
	}
	public struct FormationUniformObjDataIconFormation 
	{
		public uint deckId;
		public uint formationId;
		public System.Action callback;
		public FormationIconObj.STATE state;
	}
	public struct FormationUniformObjDataIconUniform 
	{
		public uint deckId;
		public CSDEF.UNIFORM.SIDE side;
		public UniformIconObj.STATE state;
		public System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> ids;
		public System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> idsColorMain;
		public System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> idsColorSub;
	}

	public FORMATION_UNIFORM_STATE state;

	public GameObject formationIcon;
	public GameObject uniformIcon;
	public GameObject deckNo;

	private FormationIconObj _formationIconObj;
	private UniformIconObj _uniformIconObj;

	public FormationUniformObjDataCommon dataCommon;
	public FormationUniformObjDataIconFormation dataIconFormation;
	public FormationUniformObjDataIconUniform dataIconUniform;

	public Text TXT_NB__00001;
	public Text TXT_NB__00039;
	public Text TXT_NB__00101;

	private Ws.TextInfo.List _TextInfoList;
	/// <summary>
	/// Built on first read, so it captures the TXT_NB__00001 label as it is assigned on the
	/// component; assigned values are discarded.
	/// </summary>
	private Ws.TextInfo.List _textInfoList
	{
		get
		{
			if ( this._TextInfoList == null )
			{
				this._TextInfoList = new Ws.TextInfo.List ()
				{
					dic = new Dictionary<string, Ws.TextInfo.Replace>()
					{
						{ "TXT_NB__00047", new Ws.TextInfo.Replace () {
								id = "TXT_NB__00047",
								text = this.TXT_NB__00001
							}
						}
					}
				};
			}
			return this._TextInfoList;
		}
		set
		{
		}
	}

	public void SetState( FORMATION_UNIFORM_STATE state )
	{
		this.state = state;
	}

	/// <summary>
	/// isDispDeckNo defaults to false, so the deck number stays hidden unless a caller asks for it.
	/// </summary>
	public void SetDataCommon( uint total, bool isDispDeckNo = false )
	{
		this.dataCommon.total = total;

		if ( this.deckNo != null ) {
			this.deckNo.SetActive( isDispDeckNo );
		}
	}

	/// <summary>
	/// Only stores the data; it reaches the child icon on the next LoadObj or UpdateObj.
	/// </summary>
	public void SetDataIconFormation( uint deckId, uint formation_id, System.Action callback = null, FormationIconObj.STATE state = FormationIconObj.STATE.CLICK_ENABLE )
	{
		this.dataIconFormation.deckId = deckId;
		this.dataIconFormation.formationId = formation_id;
		this.dataIconFormation.callback = callback;
		this.dataIconFormation.state = state;

		// 「未編成」時はクリックを無効とする
		if ( formation_id == 0 ) {
			this.dataIconFormation.state = FormationIconObj.STATE.CLICK_DISABLE;
		}
	}

	/// <summary>
	/// The dictionaries are stored by reference and passed on unchanged to the uniform icon.
	/// </summary>
	public void SetDataIconUniform( CSDEF.UNIFORM.SIDE side, UniformIconObj.STATE state, System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> ids, System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> idsColorMain, System.Collections.Generic.Dictionary<CSDEF.UNIFORM.SIDE, uint> idsColorSub)
	{
		this.dataIconUniform.side = side;
		this.dataIconUniform.state = state;
		this.dataIconUniform.ids = ids;
		this.dataIconUniform.idsColorMain = idsColorMain;
		this.dataIconUniform.idsColorSub = idsColorSub;
	}

	/// <summary>
	/// Needs the uniform icon that LoadObj creates; before that, _uniformIconObj is null.
	/// </summary>
	public CSDEF.UNIFORM.SIDE GetUniformSide()
	{
		return this._uniformIconObj.GetSide ();
	}

	public void UpdateText()
	{
		this.TXT_NB__00039.text = this.dataIconFormation.deckId.ToString();
		// A total of zero shows a dash instead of 0.
		if (this.dataCommon.total > 0) {
			this.TXT_NB__00101.text = this.dataCommon.total.ToString();
		} else {
			this.TXT_NB__00101.text = "-";
		}
	}

	/// <summary>
	/// Each child update runs to completion before the next one starts; a child that did not load
	/// is skipped.
	/// </summary>
	public IEnumerator UpdateObj()
	{
		if ( this._formationIconObj != null ) {
			this._formationIconObj.SetData ( this.dataIconFormation.formationId, this.dataIconFormation.callback, this.dataIconFormation.state );
			yield return this.StartCoroutine ( this._formationIconObj.UpdateObj () );
		}

		if ( this._uniformIconObj != null ) {
			this._uniformIconObj.SetData( dataIconUniform.side, dataIconUniform.state, dataIconUniform.ids, dataIconUniform.idsColorMain, dataIconUniform.idsColorSub);
			yield return this.StartCoroutine(this._uniformIconObj.UpdateObj());
		}

		this.UpdateText ();
		this._textInfoList.Set ();
	}

	public IEnumerator Init ()
	{
		yield return this.StartCoroutine( this.LoadObj() );
		this.UpdateText ();
		this._textInfoList.Set ();
	}
	/// <summary>
	/// Loads the formation icon prefab and then the uniform icon prefab from the same bundle, one
	/// after the other, and unloads the bundle after each, so the second load opens it again.
	/// </summary>
	public IEnumerator LoadObj()
	{

		AssetBundles.AssetBundleLoadAssetOperation asyncObj = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_ICON_FORMATION, typeof( GameObject ) );

		if ( asyncObj != null ) {
			yield return this.StartCoroutine( asyncObj );
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if ( prefab != null ) {
				GameObject go = GameObject.Instantiate( prefab, this.formationIcon.transform, false );
				// Clears the placeholder's own image so that only the instantiated icon shows.
				this.formationIcon.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0f);
				this._formationIconObj = go.GetComponent<FormationIconObj>();
				if ( this._formationIconObj != null ) {
					// The data has to be set before Init, because the child's Init draws from it.
					this._formationIconObj.SetData( this.dataIconFormation.formationId, this.dataIconFormation.callback, this.dataIconFormation.state );
					yield return this.StartCoroutine(this._formationIconObj.Init());
				}
			}
			Ws.AsBundleManager.UnloadAssetBundle (MatchDataManager.BUNDLE_PATH_NB);
		}

		asyncObj = AsBundleManager.LoadAssetAsync( MatchDataManager.BUNDLE_PATH_NB, MatchDataManager.ASSET_NB_ICON_UNIFORM, typeof( GameObject ) );
		if ( asyncObj != null ) {
			yield return this.StartCoroutine( asyncObj );
			GameObject prefab = asyncObj.GetAsset<GameObject>();
			if ( prefab != null ) {
				GameObject go = GameObject.Instantiate( prefab, this.uniformIcon.transform, false );
				this.uniformIcon.GetComponent<Image> ().color = new Color (0f, 0f, 0f, 0f);
				this._uniformIconObj = go.GetComponent<UniformIconObj>();
				if ( this._uniformIconObj != null ) {
					this._uniformIconObj.SetData ( dataIconUniform.side, dataIconUniform.state, dataIconUniform.ids, dataIconUniform.idsColorMain, dataIconUniform.idsColorSub );
					yield return this.StartCoroutine(this._uniformIconObj.Init());
				}
			}
			Ws.AsBundleManager.UnloadAssetBundle (MatchDataManager.BUNDLE_PATH_NB);
		}
	}
}
