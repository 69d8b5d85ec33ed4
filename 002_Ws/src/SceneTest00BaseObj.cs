/*
 * Stress test for tap-effect LWF animations. Setup spawns 16 normal and 16 light tap objects under
 * two UI roots, one per frame, and each loads its LWF asynchronously; IsBusy stays true until all
 * are spawned. The exec button then runs for ten seconds, playing the next index of a 0–15 cycle
 * every 0.2 s on whichever kinds the toggles enable, while a slider tracks progress. IsBusy also
 * gates the exec and back buttons, so only one run or transition starts at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class SceneTest00BaseObj : MonoBehaviour
{
	#region EXTERNAL_WORK
	const string LWF_NORMAL_BASE = "Obj_eff_tap01_lwf/Obj_eff_tap01_lwf";
	const string LWF_NORMAL_INFO = "Obj_eff_tap01_lwf/Obj_eff_tap01_lwf_info";
	const string LWF_LIGHT_BASE = "Debug/Users/Quariria/Obj_eff_tap02_lwf/Obj_eff_tap02_lwf";
	const string LWF_LIGHT_INFO = "Debug/Users/Quariria/Obj_eff_tap02_lwf/Obj_eff_tap02_info";

	const int OBJ_NUM = 16;
	const int TAP_HEIGHT = 128;
	const float EXEC_SEC = 10.0f;
	const float PLAY_WAIT_SEC = 0.2f;

	[SerializeField]
	private RectTransform _normalRoot;
	[SerializeField]
	private RectTransform _lightRoot;
	[SerializeField]
	private Toggle _normalTgl;
	[SerializeField]
	private Toggle _lightTgl;
	[SerializeField]
	private Slider _progressBar;
	#endregion //EXTERNAL_WORK
	#region INTERNAL_WORK
	/// <summary>
	/// Pairs a spawned RectTransform with its LWF object; obj stays null until the loader's
	/// callback sets it.
	/// </summary>
	private class LWFInfo
	{
		public LWFObject		obj;
		public RectTransform	rect;
	};

	/// <summary>
	/// Root sizes captured at setup; random tap positions stay within plus or minus half of these.
	/// </summary>
	private Vector2 _normalArea;
	private Vector2 _lightArea;

	private LWFInfo[]			_normalLwfs;
	private LWFInfo[]			_lightLwfs;

	//演出用
	private EnableType	_playType;
	/// <summary>
	/// Next index to play, cycling 0..OBJ_NUM-1; _playWait counts down the seconds to the next tap.
	/// </summary>
	private int			_playIndex;
	private float		_playWait;
	#endregion // INTERNAL_WORK

	#region PROPERTY
	//=====================================
	// PROPERTY
	//=====================================
	
	/** ビジー中か */
	public bool IsBusy
	{
		get { return _isBusy;}
		private set { _isBusy = value;}
	}
	private bool	_isBusy;
	#endregion // PROPERTY

	#region PUBLIC_METHOD
	//=====================================
	// PUBLIC_METHOD
	//=====================================

	/**
	 * セットアップ
	 */
	public void Setup()
	{
		IsBusy = true;
		StartCoroutine(setupProc());
	}
	
	/// <summary>
	/// Flags, so the two toggles can combine: Normal|Light (3) plays both kinds on each tap.
	/// </summary>
	[Flags]
	private enum EnableType
	{
		None		= 0,
		Normal		= 0x01,
		Light		= 0x02,
	}
	#endregion // PUBLIC_METHOD

	#region INTERNAL_METHOD

	/** タップオブジェ生成 */
	private void createTapObj( int id, bool isNormal)
	{
		RectTransform root = isNormal ? _normalRoot : _lightRoot;
		string name = (isNormal ? "Normal_" : "Light_") + id.ToString("d3");

		GameObject createObj = new GameObject( name, new Type[]{typeof(RectTransform)});
		createObj.transform.SetParent( root, false);

		RectTransform createRect = createObj.GetComponent<RectTransform>();

		LWFInfo info = new LWFInfo(){ rect = createRect};
		string lwfBase;
		string lwfInfo;
		if( isNormal)
		{
			_normalLwfs[id] = info;
			lwfBase = LWF_NORMAL_BASE;
			lwfInfo = LWF_NORMAL_INFO;
		}
		else
		{
			_lightLwfs[id] = info;
			lwfBase = LWF_LIGHT_BASE;
			lwfInfo = LWF_LIGHT_INFO;
		}

		// The lambda captures this slot's info, so each load callback fills its own entry.
		LWFLoader.CreateLWF( createRect, null, lwfBase, lwfInfo, id, null, (n, obj)=>{ info.obj = obj; }, TAP_HEIGHT);
	}

	/** セットアップ */
	private IEnumerator setupProc()
	{
		//エリアサイズの取得
		_normalArea = _normalRoot.rect.size;
		_lightArea = _lightRoot.rect.size;

		//オブジェ作成
		_normalLwfs = new LWFInfo[OBJ_NUM];
		_lightLwfs = new LWFInfo[OBJ_NUM];
		for( int i=0; i<OBJ_NUM; ++i)
		{
			createTapObj( i, true);
			// Yields a frame after each creation, spreading the 32 loads over 32 frames.
			yield return null;
			createTapObj( i, false);
			yield return null;
		}

		IsBusy = false;
	}

	/** 実行ボタン */
	public void OnClickExecButton()
	{
		if( !IsBusy)
		{
			IsBusy = true;
			StartCoroutine( execProc());
		}
	}

	/** テスト */
	private void playTap( EnableType type, int idx)
	{
		//情報取得
		Func<EnableType, int, LWFInfo>	lwfGetter = (e, n)=>
		{
			LWFInfo[]		lwfArray = null;
			switch( e)
			{
			case EnableType.Normal: lwfArray = _normalLwfs; break;
			case EnableType.Light: lwfArray = _lightLwfs; break;
			}
			return (lwfArray != null && n >= 0 && n < lwfArray.Length) ? lwfArray[n] : null;
		};

		//座標範囲を取得
		Func<EnableType, Vector2>	areaGetter = (e)=>
		{
			Vector2 area = Vector2.zero;
			switch( e)
			{
			case EnableType.Normal: area = _normalArea; break;
			case EnableType.Light: area = _lightArea; break;
			}
			return area;
		};


		// Walks every declared flag; a combined type such as Normal|Light matches both Normal and
		// Light.
		foreach( EnableType type2 in Enum.GetValues(typeof(EnableType)) )
		{
			//未定義は除外
			if( type2 == EnableType.None)
			{
				continue;
			}

			//フラグが立っていないものは除外
			if( (type & type2) != type2)
			{
				continue;
			}

			//タップ画像情報を取得
			LWFInfo info = lwfGetter( type2, idx);
			if( info == null)
			{
				continue;
			}

			//基準位置タップ以外は座標をランダムに
			if( idx != 0)
			{
				// Index 0 keeps its current position. Other indices get a random point, e.g. a
				// 400×300 root gives x in -200..200 and y in -150..150.
				Vector2 area = areaGetter( type2);
				float posx = UnityEngine.Random.Range( -0.5f, 0.5f) * area.x;
				float posy = UnityEngine.Random.Range( -0.5f, 0.5f) * area.y;
				info.rect.anchoredPosition = new Vector2( posx, posy);
			}

			// A tap fired before the loader has assigned obj is skipped.
			if( info.obj == null)
			{
				continue;
			}
			info.obj.lwf.GotoAndPlayMovie("_root", 2);
		}
	}
	/** 実行 */
	private void play()
	{
		// Called once per frame by execProc. The first call plays at once because _playWait starts
		// at 0, then one tap follows every 0.2 s, so a 10 s run gives about 50 taps.
		_playWait -= Time.deltaTime;
		if( _playWait <= 0.0f)
		{
			playTap( _playType, _playIndex);
			_playIndex++;
			if( _playIndex >= OBJ_NUM)
			{
				_playIndex = 0;
			}
			_playWait = PLAY_WAIT_SEC;
		}
	}

	/** 実行対象タイプ取得 */
	private EnableType checkType()
	{
		// Read once per run in execProc, so flipping a toggle mid-run only affects the next run.
		EnableType ret = EnableType.None;
		if( _normalTgl.isOn)
		{
			ret |= EnableType.Normal;
		}
		if( _lightTgl.isOn)
		{
			ret |= EnableType.Light;
		}
		return ret;
	}

	/** テスト実行 */
	private IEnumerator execProc()
	{
		//プレイ条件セット
		_playType = checkType();
		_playIndex = 0;
		_playWait = 0.0f;

		//メーター初期化
		_progressBar.value = 0.0f;

		//実行ステータスが0ならスルー
		if( _playType != EnableType.None)
		{
			// Progress is set before deltaTime is added, so the bar stays just under 1 until the
			// loop ends and it is set to 1.
			float execTimer = 0.0f;
			while( execTimer < EXEC_SEC)
			{
				//プレイメーター更新
				_progressBar.value = Mathf.Clamp01( execTimer / EXEC_SEC);

				//演出実行
				play();
				yield return null;

				//経過時間
				execTimer += Time.deltaTime;
			}

			//全て停止
			_progressBar.value = 1.0f;
		}

		//0.5秒待つ
		yield return new WaitForSeconds(0.5f);
		// Reached after the 0.5 s wait even when no type was selected, so an empty run still holds
		// IsBusy briefly.
		IsBusy = false;
		_progressBar.value = 0.0f;

	}

	/** 戻るボタン */
	public void OnClickBackButton()
	{
		if( !IsBusy)
		{
			IsBusy = true;
			// IsBusy is set here and not cleared, so exec and back presses are ignored once the
			// transition has been requested.
			SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Back, null, null, false);
		}
	}

	#endregion // INTERNAL_METHOD
}
