/*
 * Runs the tutorial's uniform customisation panel. init builds entries for every custom uniform,
 * custom socks and uniform colour in MasterData, and preselects those whose ids match selectIds.
 * Selecting an entry moves its group's highlight frame and stores the id in a _select property. A
 * colour pick also tints every uniform and socks icon, and once init is done the 3D model
 * coroutine restarts. create3dModel rebuilds the player model only when a selected id differs from
 * the last built set, then scales and spins it. The tab handlers switch between the main and sub
 * colour lists and between the uniform and socks lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Ws;
using USnd;

public class TutorialMainUniformSettingInfo : MonoBehaviour {
    /// <summary>
    /// Parent of the live model copy; create3dModel clears its children before each rebuild.
    /// </summary>
    public GameObject	_obj3dModelSpace;
	
	public GameObject	_objMainOff;
	public GameObject	_objSubOff;
	public GameObject	_objMainLoopTop;
	public GameObject	_objColorLoopItem;
	public GameObject	_objSubLoopTop;
	public GameObject	_objMainColor;
	public GameObject	_objSubColor;

	public GameObject	_objUniformOff;
	public GameObject	_objSocksOff;
	public GameObject	_objUniformLoopTop;
	public GameObject	_objItemLoopItem;
	public GameObject	_objSocksLoopTop;
	public GameObject	_objUniform;
	public GameObject	_objSocks;

	public GameObject	_objColorPanel;
	public GameObject	_objUniformPanel;

	/// <summary>
	/// The entry currently framed in each group; the click handlers clear the old frame through
	/// these.
	/// </summary>
	GameObject			_objSelectMainColor;
	GameObject			_objSelectSubColor;
	GameObject			_objSelectUniform;
    GameObject			_objSelectSocks;
	/// <summary>
	/// Ids of the last built model. create3dModel compares them with the _select ids to skip
	/// rebuilds, and load3dModel zeroes them when it cancels a build.
	/// </summary>
	int					_prevMainColorId;
	int					_prevSubColorId;
	int					_prevUniformId;
	int					_prevSocksId;

	//モデル系
	public GameObject		_obj3dModel;
	/// <summary>
	/// The instantiated copy shown in the model space; the scale and spin coroutines get it.
	/// </summary>
	GameObject				_obj3dModelItem;
	/// <summary>
	/// Handle to the running create3dModel, so a new request can stop it.
	/// </summary>
	Coroutine				_corLoad3dModel;
	/// <summary>
	/// Created on the first rebuild, then disposed and reused on each later one.
	/// </summary>
	PlayerModelAgent		_playerModelAgent;

	/// <summary>
	/// False during init, so preselection clicks there play no sound and build no model.
	/// </summary>
	bool					_bLoadEnd					= false;
	/// <summary>
	/// Spawned entries, walked again when icons are loaded or recoloured.
	/// </summary>
	List<GameObject>		_lstUniformIcon				= new List<GameObject>();
	List<GameObject>		_lstSocksIcon				= new List<GameObject>();
	public int			_selectMainColorId		{ get; set; }
	public int			_selectSubColorId		{ get; set; }
	public int			_selectUniformId		{ get; set; }
	public int			_selectSocksId			{ get; set; }
	/// <summary>
	/// The spin coroutine for the newest model; create3dModel starts it only when bRotate is true
	/// and this object is active.
	/// </summary>
	public IEnumerator 	_ie3dModelRotate		{ get; set; }

	void Start() {
	}
	
	void Update() {
	    
	}
	
	/// <summary>
	/// selectIds holds the main colour, sub colour, uniform and socks ids at indexes 0 to 3.
	/// </summary>
	public void init(GameObject obj3dModel, int[] selectIds, GameObject obj3dModelSpace) {
		_bLoadEnd			= false;
		_obj3dModel			= obj3dModel;
		_obj3dModelSpace	= obj3dModelSpace;
		
		//制服＆靴下
		foreach (Transform n in _objUniformLoopTop.transform) {
			// Destroy is deferred to the end of the frame, so old children are still in the
			// hierarchy during this call.
			Destroy(n.gameObject);
		}
		foreach (Transform n in _objSocksLoopTop.transform) {
			Destroy(n.gameObject);
		}
		
		foreach (var mstUniForm in MasterData.Uniform)
		{
			// Declared inside the loop, so each listener closure captures its own entry's id.
			int targetId = mstUniForm.Id;
			// Because of the else-if, a custom uniform never also becomes a socks entry, and
			// entries that are neither are skipped.
			if (mstUniForm.IsCustomUniform)
			{
				//制服
				GameObject loopItemUniform = Instantiate(_objItemLoopItem, _objUniformLoopTop.transform);
				TutorialMainUniSocksInfo objUniformScript = loopItemUniform.GetComponent<TutorialMainUniSocksInfo>();
				_lstUniformIcon.Add(loopItemUniform);

				objUniformScript.initUniform(targetId);
				objUniformScript._btnSelectUniSocks.onClick.AddListener(delegate() {
					OnClickSelectUniSocks(loopItemUniform, targetId, true);
				});
				// Preselects the uniform from selectIds[2]; _bLoadEnd is still false, so no sound
				// plays and no model loads.
				if (targetId == selectIds[2]) {
					OnClickSelectUniSocks(loopItemUniform, targetId, true);
				}
			}
			else if (mstUniForm.IsCustomSocks)
			{
				//靴下
				GameObject loopItemSocks = Instantiate(_objItemLoopItem, _objSocksLoopTop.transform);
				TutorialMainUniSocksInfo objSocksScript = loopItemSocks.GetComponent<TutorialMainUniSocksInfo>();
				_lstSocksIcon.Add(loopItemSocks);
				
				objSocksScript.initSocks(targetId);
				objSocksScript._btnSelectUniSocks.onClick.AddListener(delegate() {
					OnClickSelectUniSocks(loopItemSocks, targetId, false);
				});
				if (targetId == selectIds[3]) {
					OnClickSelectUniSocks(loopItemSocks, targetId, false);
				}
			}
		}
		
		//色周り
		foreach (Transform n in _objMainLoopTop.transform) {
			Destroy(n.gameObject);
		}
		foreach (Transform n in _objSubLoopTop.transform) {
			Destroy(n.gameObject);
		}
		
		// Each colour spawns two entries with the same id, one in the main list and one in the sub
		// list.
		foreach (var mstUniformColor in MasterData.UniformColor) {
			int targetId = mstUniformColor.Id;
			
			//メイン
			GameObject loopItemMain = Instantiate(_objColorLoopItem, _objMainLoopTop.transform);
			TutorialMainColorInfo objMainScript = loopItemMain.GetComponent<TutorialMainColorInfo>();
			
			objMainScript.init(targetId);
			objMainScript._btnSelectColor.onClick.AddListener(delegate() {
				OnClickSelectColor(loopItemMain, targetId, true);
			});
			if (targetId == selectIds[0]) {
				OnClickSelectColor(loopItemMain, targetId, true);			//最初に表示するモデル用
				changeColorUniformIcons((uint)targetId, TextureLoader.UniformIconAgent.CUSTOM.MAIN);
			}
			//サブ
			GameObject loopItemSub = Instantiate(_objColorLoopItem, _objSubLoopTop.transform);
			TutorialMainColorInfo objSubScript = loopItemSub.GetComponent<TutorialMainColorInfo>();
			
			objSubScript.init(targetId);
			objSubScript._btnSelectColor.onClick.AddListener(delegate() {
				OnClickSelectColor(loopItemSub, targetId, false);
			});
			if (targetId == selectIds[1]) {
				OnClickSelectColor(loopItemSub, targetId, false);			//最初に表示するモデル用
				changeColorUniformIcons((uint)targetId, TextureLoader.UniformIconAgent.CUSTOM.SUB);
			}
		}
		_objMainColor.SetActive(true);					//メイン色を表示
		_objSubColor.SetActive(false);					//サブ色は非表示
		
		//init終了
		_bLoadEnd = true;
	}

	//
	// アイコンの読み込み
	//
	public IEnumerator loadAllIcons() {
		// Both lists are shown while icons load; afterwards only the uniform list stays visible.
		_objUniform.SetActive(true);					//制服を表示
        _objSocks.SetActive(true);						//靴下を表示

		//制服
		yield return StartCoroutine(loadUniformIcons());
		
		_objUniform.SetActive(true);					//制服を表示
        _objSocks.SetActive(false);						//靴下は非表示
		yield break;
	}
	
	//制服アイコン
	public IEnumerator loadUniformIcons() {
		// Loads one entry at a time: each waits for the previous one, main layer before sub.
		foreach (var temp in _lstUniformIcon) {
			TutorialMainUniSocksInfo objScriptUniform = temp.GetComponent<TutorialMainUniSocksInfo>();
			int targetId = objScriptUniform._uniformId;

			yield return StartCoroutine(loadUniformIcon(objScriptUniform._imgUniSocksIconMain, objScriptUniform._imgUniSocksIconSub, targetId));
		}
		foreach (var temp in _lstSocksIcon) {
			TutorialMainUniSocksInfo objScriptSocks = temp.GetComponent<TutorialMainUniSocksInfo>();
			int targetId = objScriptSocks._socksId;

			yield return StartCoroutine(loadUniformIcon(objScriptSocks._imgUniSocksIconMain, objScriptSocks._imgUniSocksIconSub, targetId));
		}
		yield break;
	}
	
	//各個体別ロード
	private IEnumerator loadUniformIcon(Image imgMain, Image imgSub, int uniformId) {
		//メイン
		Sprite loadTextureMain	= null;
		bool isLoadEndMain		= false;
		// ExecSprite reports through the callback, and the flag holds WaitWhile until it fires.
		TextureLoader.UniformIconAgent.ExecSprite( (Sprite tex) => {
				loadTextureMain = tex;
				isLoadEndMain = true;
				}, (uint)uniformId, TextureLoader.UniformIconAgent.CUSTOM.MAIN );
		
		yield return new WaitWhile( () => { return isLoadEndMain == false; });
		imgMain.SetSpriteAndEnabled(loadTextureMain);

		//サブ
		Sprite loadTextureSub	= null;
		bool isLoadEndSub		= false;
		TextureLoader.UniformIconAgent.ExecSprite( (Sprite tex) => {
				loadTextureSub = tex;
				isLoadEndSub = true;
				}, (uint)uniformId, TextureLoader.UniformIconAgent.CUSTOM.SUB );

		yield return new WaitWhile( () => { return isLoadEndSub == false; });
		imgSub.SetSpriteAndEnabled(loadTextureSub);
		yield break;
	}
	
	//各アイコンの内容変更
	public void changeColorUniformIcons(uint colorId, TextureLoader.UniformIconAgent.CUSTOM kbn) {
		//パラメータセット
        Ws.MasterUniformColor mstUniformColor	= MasterData.UniformColor[(uint)colorId];
		float rValue							= ((float)mstUniformColor.ColorR / 255);
		float gValue							= ((float)mstUniformColor.ColorG / 255);
		float bValue							= ((float)mstUniformColor.ColorB / 255);
		float aValue							= ((float)mstUniformColor.ColorA / 255);
		
		//制服
		foreach (var temp in _lstUniformIcon) {
			TutorialMainUniSocksInfo objScriptUniform = temp.GetComponent<TutorialMainUniSocksInfo>();
			Image imgUniSocks				= null;
			// MAIN tints the main layer of every entry and any other value tints the sub layer;
			// uniforms and socks get the same tint.
			if (kbn == TextureLoader.UniformIconAgent.CUSTOM.MAIN) {
				imgUniSocks	= objScriptUniform._imgUniSocksIconMain;
			}
			else {
				imgUniSocks	= objScriptUniform._imgUniSocksIconSub;
			}
			imgUniSocks.color = new Color(rValue, gValue, bValue, aValue);
		}

		//靴下
		foreach (var temp in _lstSocksIcon) {
			TutorialMainUniSocksInfo objScriptUniform = temp.GetComponent<TutorialMainUniSocksInfo>();
			Image imgUniSocks				= null;
			if (kbn == TextureLoader.UniformIconAgent.CUSTOM.MAIN) {
				imgUniSocks	= objScriptUniform._imgUniSocksIconMain;
			}
			else {
				imgUniSocks	= objScriptUniform._imgUniSocksIconSub;
			}
			imgUniSocks.color = new Color(rValue, gValue, bValue, aValue);
		}
	}

	//-----------------------------------------------
	// 3Dモデル各種
	//-----------------------------------------------
	public void load3dModel() {
		// A build still running is stopped and the last ids are zeroed, so create3dModel rebuilds
		// unless every selected id is also 0.
		if (_corLoad3dModel != null) {
			StopCoroutine(_corLoad3dModel);
			
			//念のためIDリセット
			_prevMainColorId	= 0;
			_prevSubColorId		= 0;
			_prevUniformId		= 0;
			_prevSocksId		= 0;
		}
		
		_corLoad3dModel		= StartCoroutine( create3dModel() );
	}
	
	//引数は回転有無を決める default:回転する
    public IEnumerator create3dModel(bool bRotate = true ) {
		// Rebuilds only when at least one of the four selected ids differs from the last built
		// set; otherwise it ends at once.
		if (
			(_prevMainColorId != _selectMainColorId) ||
			(_prevSubColorId != _selectSubColorId) ||
			(_prevUniformId != _selectUniformId) ||
			(_prevSocksId != _selectSocksId)
		) {
			//3dモデル変更
			model3d.PlayerModelComponent _work = _obj3dModel.GetComponent<model3d.PlayerModelComponent>();
			
			if (_playerModelAgent == null)
			{
				_playerModelAgent = new PlayerModelAgent();
			}

			//前に読み込んだやつは削除して使い回し
			_playerModelAgent.Dispose();

			yield return StartCoroutine(_playerModelAgent.SetModel(_selectUniformId, _selectSocksId, _selectMainColorId, _selectSubColorId, false));	// 細部設定
			// The config goes into _obj3dModel, the template copied below, not into the shown
			// instance.
			_work.Config = _playerModelAgent.GetModel();

			//表示を消す
			foreach (Transform n in _obj3dModelSpace.transform) {
				Destroy(n.gameObject);
			}

			//再度表示
			_obj3dModelItem			= Instantiate(_obj3dModel, _obj3dModelSpace.transform);
			// Scaling waits for the model to finish loading, and only then does spinning begin.
			yield return StartCoroutine( scale3dModel( _obj3dModelItem ) );
			
			_ie3dModelRotate		= rotate3dModel(_obj3dModelItem);
			if(gameObject.activeInHierarchy && bRotate) {
				StartCoroutine(_ie3dModelRotate);
			}

			// Recorded only after a full build; a build stopped by load3dModel never gets here.
			_prevMainColorId		= _selectMainColorId;
			_prevSubColorId			= _selectSubColorId;
			_prevUniformId			= _selectUniformId;
			_prevSocksId			= _selectSocksId;
		}
		yield break;
	}

	IEnumerator scale3dModel(GameObject obj3dModelItem) {
		//DLL側のロード後でないとWhileで無限ループに陥るので
		//いったん0.1秒wait
		yield return new WaitForSeconds(0.1f);
		// The copy can be destroyed during the wait when a newer build clears the model space.
		if (obj3dModelItem == null) {
			yield break;
		}

		//主なPrefabの設置テスト
		model3d.PlayerModelComponent _work = obj3dModelItem.GetComponent<model3d.PlayerModelComponent>();
		
		// Polls until the model reports it has finished; it is then scaled to 150 and turned 180
		// degrees.
		yield return new WaitWhile(() => _work.IsFinished == false);
		
		RectTransform rect3dModel	= obj3dModelItem.GetComponent<RectTransform>();
		rect3dModel.localScale		= new Vector3(150f,150f,150f);
		rect3dModel.Rotate(new Vector3(0f,180f,0f));
	}

	IEnumerator rotate3dModel(GameObject obj3dModelItem) {
		//WaitWhile内でnullReferenceの参照が切れることがあるので
		//WaitForSecondsでちょっとだけwait入れる
		yield return new WaitForSeconds(0.1f);
		if (obj3dModelItem == null) {
			yield break;
		}

		RectTransform rect3dModel	= obj3dModelItem.GetComponent<RectTransform>();
		float rotateValue			= 5f;
		// Turns the copy 5 degrees every 0.05 s, about 100 degrees per second, until it is
		// destroyed.
		while(true) {
			yield return new WaitForSeconds(0.05f);
			// Unity's overloaded null check turns true once the copy is destroyed, which ends the
			// loop.
			if (obj3dModelItem != null) {
				rect3dModel.Rotate(new Vector3(0f,rotateValue,0f));
			}
			else {
				obj3dModelItem	= null;
				yield break;
			}
		}
	}
	
	//-----------------------------------------------
	// ボタン押下
	//-----------------------------------------------
    public void OnClickSelectColor(GameObject go, int colorId, bool bMain) {
		TutorialMainColorInfo work	= go.GetComponent<TutorialMainColorInfo>();
		// An entry that is already framed is ignored, so clicking the current colour does nothing.
		if (work._objSelectFlame.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
			
			//消す方
			GameObject oldGo	= _objSelectSubColor;
			if (bMain) {
				oldGo	= _objSelectMainColor;
			}
			if (oldGo != null) {
				oldGo.GetComponent<TutorialMainColorInfo>()._objSelectFlame.SetActive(false);
			}
			
			//選択状態にする
			work._objSelectFlame.SetActive(true);
			
			//初期化
            TextureLoader.UniformIconAgent.CUSTOM	kbn	= TextureLoader.UniformIconAgent.CUSTOM.MAIN;
			// A main pick updates the main id and frame; a sub pick also switches the tint target
			// to the sub icon layer.
			if (bMain) {
				_objSelectMainColor		= go;
				_selectMainColorId		= colorId;
			}
			else {
				_objSelectSubColor		= go;
				_selectSubColorId		= colorId;
                kbn	= TextureLoader.UniformIconAgent.CUSTOM.SUB;
			}
			
			//念の為回収されていないか確認
			if(gameObject.activeInHierarchy && _bLoadEnd) {
				//立ち絵更新
				load3dModel();
			}
			
			//制服&靴下のアイコンを色付けして更新
			changeColorUniformIcons((uint)colorId, kbn);
		}
	}

    public void OnClickSelectUniSocks(GameObject go, int itemId, bool bUniform) {
		TutorialMainUniSocksInfo work	= go.GetComponent<TutorialMainUniSocksInfo>();
		// Same flow as the colour click but without tinting; uniform and socks keep separate
		// frames and ids.
		if (work._objSelectFlame.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
			
			//消す方
			GameObject oldGo	= _objSelectSocks;
			if (bUniform) {
				oldGo	= _objSelectUniform;
			}
			if (oldGo != null) {
				oldGo.GetComponent<TutorialMainUniSocksInfo>()._objSelectFlame.SetActive(false);
			}
			
			//選択状態にする
			work._objSelectFlame.SetActive(true);
			
			
			//初期化
			if (bUniform) {
				_objSelectUniform		= go;
				_selectUniformId		= itemId;
			}
			else {
				_objSelectSocks			= go;
				_selectSocksId			= itemId;
			}
			
			//念の為回収されていないか確認
			if(gameObject.activeInHierarchy && _bLoadEnd) {
				//立ち絵更新
				load3dModel();
			}
		}
	}

    //メイン色をクリック
	public void OnClickMain() {
		// Does nothing when the main list is already shown, so a repeat tap plays no sound.
		if (_objMainColor.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
		
            _objMainOff.SetActive(false);					//無選択の方は消して
            _objSubOff.SetActive(true);						//有選択の方を表示

			_objMainColor.SetActive(true);
			_objSubColor.SetActive(false);
		}
	}

    //サブ色をクリック
	public void OnClickSub() {
		// Mirror of OnClickMain: the sub list and the main Off image end up shown.
		if (_objSubColor.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
		
            _objMainOff.SetActive(true);					//無選択の方は消して
            _objSubOff.SetActive(false);					//有選択の方を表示

			_objMainColor.SetActive(false);
			_objSubColor.SetActive(true);
		}
	}
	
	//アイテムをクリック(紛らわしいので一応メソッドを分ける
    public void OnClickUniform() {
		// The uniform and socks tabs follow the colour tab pattern with their own Off images.
		if (_objUniform.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
			_objUniformOff.SetActive(false);					//無選択の方は消して
			_objSocksOff.SetActive(true);						//有選択の方を表示

			_objUniform.SetActive(true);
			_objSocks.SetActive(false);
		}
	}

    //アイテムをクリック(紛らわしいので一応メソッドを分ける
    public void OnClickSocks() {
		if (_objSocks.activeInHierarchy == false) {
			//SE再生
			if(_bLoadEnd) {
                AudioManager.Play( SoundManager.SE_SWITCH );
			}
			
			_objUniformOff.SetActive(true);						//無選択の方は消して
			_objSocksOff.SetActive(false);						//有選択の方を表示

			_objUniform.SetActive(false);
			_objSocks.SetActive(true);
		}
	}
}
