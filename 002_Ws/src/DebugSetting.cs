/*
 * Draws an in-game IMGUI debug panel for editing config data, toggling log categories and
 * triggering debug server requests. OnEnable loads the config into the data field and locks input.
 * Toggles and text fields edit that copy, and isDirty records whether anything changed. OnDisable
 * saves the copy only when it is dirty, then unlocks input. Each server action runs as a coroutine
 * and sets _webapiBusy before it starts. While the flag is set, OnGUI draws only a busy message,
 * and every coroutine clears the flag as its last step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Ws;
using Ws.Net;
using Ws.Net.DebugWscs2.User;

/// <summary>
/// Debug用設定画面.
/// </summary>
public class DebugSetting : MonoBehaviour
{
	/// <summary>
	/// Working copy of the config. It is filled by loadData, edited in place by the OnGUI widgets,
	/// and written back only by saveData.
	/// </summary>
	private ConfigManager.ConfigData data = new ConfigManager.ConfigData();
	/// <summary>
	/// Set by OnGUI when a config widget changes the data, and cleared by loadData and by a
	/// successful saveData.
	/// </summary>
	private bool isDirty = false;
	/// <summary>
	/// Makes sure InputManager.Lock and Unlock are called once per enable/disable pair.
	/// </summary>
	private bool isLock = false;
	/// <summary>
	/// Width of the layout space, not of the device. OnGUI scales the 720x1280 layout to the real
	/// screen, so these fields stay at the base resolution.
	/// </summary>
	private float ScreenWidth = BASE_WIDTH;
	private float ScreenHeight = BASE_HEIGHT;
	/// <summary>
	/// Recomputed every OnGUI as 10% of ScreenWidth, so the value set here is overwritten before it
	/// is used.
	/// </summary>
	private float BasicIndentW = 128.0f;
	private GUILayoutOption BasicW;
	private GUILayoutOption BasicH;
	private Vector2 m_ScrollViewPosition = new Vector2(0, 0);

	/// <summary>カスタムスキン.</summary>
	[SerializeField] private GUISkin customSkin = null;
	
	/// <summary>基準横解像度.</summary>
	private const float BASE_WIDTH = 720f;
	/// <summary>基準縦解像度.</summary>
	private const float BASE_HEIGHT = 1280f;
	/// <summary>通信中</summary>
	private bool _webapiBusy = false;

	//	アイテム追加用
	private string _addItemName = string.Empty;

	private void OnEnable()
	{
		// Loading first means each time the panel opens it shows the stored config and discards
		// edits that were never saved.
		loadData();
		if (!isLock) {
			isLock = true;
			SingletonMonoBehaviour<InputManager>.Instance.Lock();
		}
	}

	private void OnDisable()
	{
		// Unsaved edits are saved automatically when the panel is disabled, for example when the
		// close button deactivates the GameObject.
		saveData();
		if (isLock) {
			isLock = false;
			// Instance is null-checked here before Unlock is called, unlike the unguarded Lock
			// call in OnEnable.
			if (SingletonMonoBehaviour<InputManager>.Instance != null) {
				SingletonMonoBehaviour<InputManager>.Instance.Unlock();
			}
		}
	}

	/// <summary>
	/// データロード.
	/// </summary>
	private void loadData()
	{
		isDirty = false;
		// Overwrites the working copy, which is how the cancel button discards edits.
		ConfigManager.Load( data );
	}
	
	/// <summary>
	/// データセーブ.
	/// </summary>
	private void saveData()
	{
		if (isDirty) {
			ConfigManager.Save( data );
			// The parameterless Load runs right after Save. isDirty is cleared only on this path,
			// so a clean panel never writes.
			ConfigManager.Load();
			isDirty = false;
		}
	}

	private void OnGUI()
	{
		// At the 720x1280 base these give an indent of 72, a button width of 144 and a button
		// height of 38.4 layout units.
		BasicIndentW = ScreenWidth * 0.1f;
		BasicW = GUILayout.Width( ScreenWidth * 0.2f );
		BasicH = GUILayout.Height( ScreenHeight * 0.03f );

		//解像度の違う端末でも、同じレイアウトでGUILayoutできるよう調整
		float globalScaleX = 1;
		float globalScaleY = 1;
		// Maps layout units to pixels. On a 1080x1920 screen both factors are 1.5, so the 72-unit
		// indent is drawn 108 pixels wide.
		globalScaleX = Screen.width / BASE_WIDTH;
		globalScaleY = Screen.height / BASE_HEIGHT;
		GUIUtility.ScaleAroundPivot( new Vector2( globalScaleX, globalScaleY ), Vector2.zero );

		// 現在のスキンを保存
		GUISkin tSaveGUISkin = GUI.skin;
		if (customSkin != null) {
			GUI.skin = customSkin;
		}

		// The close request is deferred until after EndArea, so that deactivating the object does
		// not leave layout groups open in this frame.
		bool tClose = false;
		GUILayout.BeginArea( new Rect( 0, 0, ScreenWidth, ScreenHeight ), customSkin.customStyles[0] );
		{
			// While a request is running, the whole panel is replaced by a busy message, so no
			// other button can be pressed until the coroutine clears the flag.
			if (_webapiBusy) {
				GUILayout.BeginVertical( GUI.skin.box, GUILayout.Height( ScreenHeight * 0.4f ) );
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				{
					GUILayout.FlexibleSpace();
					GUILayout.Label( "通信中・・・", GUILayout.ExpandWidth( true ) );
					GUILayout.FlexibleSpace();
				}
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
			} else {
				GUILayout.BeginVertical();
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label( "Config設定" );
					// Pressing this sets a flag instead of acting at once. The actual close
					// happens at the end of OnGUI.
					if (GUILayout.Button( "画面を閉じる", BasicH )) {
						tClose = true;
					}
					if (GUILayout.Button( "変更を取り消す", BasicH )) {
						loadData();
					}
					if (GUILayout.Button( "変更を反映する", BasicH )) {
						saveData();
					}
					// Resets GUI.changed so that the header buttons above do not count as edits.
					// Only widgets drawn between here and the isDirty check below can mark the
					// data dirty.
					GUI.changed = false;
					GUILayout.EndHorizontal();

					GUILayout.Space( 20 );

					m_ScrollViewPosition = GUILayout.BeginScrollView( m_ScrollViewPosition );

					// サーバー現在時刻
					GUILayout.BeginHorizontal();
					GUILayout.Label( "サーバー現在日時" );
					GUILayout.Label( WTTime.GetNowJST().ToString( "yyyy/MM/dd HH:mm:ss" ) );
					if (GUILayout.Button( "サーバーと同期" )) {
						// The flag is set before the coroutine starts, so clicks in later frames
						// are ignored while the request is running.
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							SyncTime();
						}
					}
					GUILayout.EndHorizontal();

					GUILayout.Label( "製品用(製品でも有効)" );

					int tInt;
					GUILayout.BeginHorizontal();
					GUILayout.Label( "システムバージョン" );
					// The field is rebuilt from the stored value every frame. Input that fails to
					// parse, such as "12a", leaves SystemVersion unchanged, and the field shows
					// the old number again on the next frame.
					string tText = GUILayout.TextField( data.app.SystemVersion.ToString() );
					// Assigns only when the text parses and differs, so an unchanged field does
					// not overwrite the value.
					if (int.TryParse( tText, out tInt ) && (tInt != data.app.SystemVersion)) {
						data.app.SystemVersion = tInt;
					}
					GUILayout.EndHorizontal();

					GUILayout.Space( 20 );

					GUILayout.Label( "開発用(製品では無効)" );
					data.dev.IsSceneSelecterStart = GUILayout.Toggle( data.dev.IsSceneSelecterStart, "シーンセレクタを起動する" );
					data.dev.IsMatchSkip = GUILayout.Toggle( data.dev.IsMatchSkip, "3D試合をスキップする" );
					data.dev.IsBulkMovieNoDispose = GUILayout.Toggle( data.dev.IsBulkMovieNoDispose, "一括ダウンロード後のムービーを削除しない" );
					data.dev.IsForceDispFirstExplain = GUILayout.Toggle( data.dev.IsForceDispFirstExplain, "初回説明を強制的に表示" );
					data.dev.IsSkipLimitBreakProduction = GUILayout.Toggle( data.dev.IsSkipLimitBreakProduction, "限界突破演出をスキップする" );
					data.dev.IsShowTextId = GUILayout.Toggle( data.dev.IsShowTextId, "TextID を表示する" );
					data.dev.AssetBundleCdnEnabled = GUILayout.Toggle( data.dev.AssetBundleCdnEnabled, "アセットバンドルCDN利用(要再起動)" );

					uint tUint;
					GUILayout.BeginHorizontal();
					GUILayout.Label( "配付カードID" );
					tText = GUILayout.TextField( data.dev.AddCardId.ToString() );
					if (uint.TryParse( tText, out tUint ) && (tUint != data.dev.AddCardId)) {
						data.dev.AddCardId = (uint)tUint;
					}
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal();
					GUILayout.Label( "配付カードキラ確率(1000分率)" );
					tText = GUILayout.TextField( data.dev.AddCardKiraRate.ToString() );
					if (int.TryParse( tText, out tInt ) && (tInt != data.dev.AddCardKiraRate)) {
						data.dev.AddCardKiraRate = tInt;
					}
					GUILayout.EndHorizontal();

					// Only changes made since GUI.changed was reset count here. The log toggles
					// and the widgets drawn after this point never set isDirty.
					if (!isDirty && GUI.changed) {
						isDirty = true;
					}

					// ログ設定
					OnGUILogSetting();
					GUILayout.Space( 20 );
					GUILayout.Label( "チュートリアル開始後に使用可能" );
					GUILayout.BeginHorizontal();
					if (GUILayout.Button( "チュートリアルスキップ" )) {
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							StartCoroutine( doTutorialSkip() );
						}
					}
					GUILayout.EndHorizontal();
					GUILayout.Space( 20 );
					GUILayout.Label( "GP操作設定(ユーザーID必須)" );
					GUILayout.BeginHorizontal();
					if (GUILayout.Button( "GP回復", BasicH )) {
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							StartCoroutine( debugHealGpFull() );
						}
					}
					if (GUILayout.Button( "BP回復", BasicH )) {
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							StartCoroutine( debugHealBpFull() );
						}
					}
					if (GUILayout.Button( "GP消費", BasicH )) {
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							StartCoroutine( debugConsumeGpFull() );
						}
					}
					if (GUILayout.Button( "BP消費", BasicH )) {
						if (Debug.isDebugBuild && !_webapiBusy) {
							_webapiBusy = true;
							StartCoroutine( debugConsumeBpFull() );
						}
					}
					GUILayout.EndHorizontal();
					GUILayout.Space( 20 );
					GUILayout.BeginHorizontal();
					GUILayout.Label("RtG試合設定");
					if (GUILayout.Button("RtG勝利"))
					{
						// Unlike the general match buttons below, these also change scene
						// immediately through RtGKickOff.
						RtGDebugWin();
					}
					if (GUILayout.Button("RtG引き分け"))
					{
						RtGDebugDraw();
					}
					if (GUILayout.Button("RtG敗北"))
					{
						RtGDebugLose();
					}
					GUILayout.EndHorizontal();
					GUILayout.Space( 20 );
					GUILayout.BeginHorizontal();
					GUILayout.Label("試合全般設定");
					if (GUILayout.Button("勝利"))
					{
						// Only records the result to use. No scene change is requested here.
						SetMatchDebug( MatchDataManager.DEBUG_MATCH_RESULT.WIN );
					}
					if (GUILayout.Button("引き分け"))
					{
						SetMatchDebug( MatchDataManager.DEBUG_MATCH_RESULT.DRAW );
					}
					if (GUILayout.Button("敗北"))
					{
						SetMatchDebug( MatchDataManager.DEBUG_MATCH_RESULT.LOSE );
					}
					if (GUILayout.Button("リセット"))
					{
						ResetMatchDebug();
					}
					GUILayout.EndHorizontal();


					GUILayout.Space( 20 );
					GUILayout.BeginHorizontal();
					GUILayout.Label("大会のキャッシュデータクリア");
					if (GUILayout.Button("クリアする"))
					{
						CrearTmCache();
					}
					GUILayout.EndHorizontal();
					GUILayout.Space( 20 );
					GUILayout.BeginHorizontal();

					GUILayout.Label("大会の結果演出");
					if (GUILayout.Button("設定"))
					{
						SetTmResult();
					}
					GUILayout.EndHorizontal();


					GUILayout.Space( 20 );

					OnGUIItemAddSetting();


					// Applied to the engine directly every frame and not stored in the config
					// data, so the value is not written by saveData.
					QualitySettings.vSyncCount = GUILabelAndIntField( "vSyncCount (0,1,2)", QualitySettings.vSyncCount );
					Application.targetFrameRate = GUILabelAndIntField( "targetFrameRate", Application.targetFrameRate );

					GUILayout.BeginHorizontal();
					GUILayout.Label("デバッグ表示を非表示にする");
					// Holds true only in the frame the button is clicked. This assignment comes
					// after the isDirty check, so the click does not mark the data dirty.
					data.dev.IsHideDebugDisp = GUILayout.Button("非表示にする");
					if (data.dev.IsHideDebugDisp)
					{
						HideDebugDisp();
					}
					GUILayout.EndHorizontal();
					GUILayout.EndScrollView();
				}
				GUILayout.EndVertical();
			}
		}
		GUILayout.EndArea();

		// 現在のスキンを復旧
		GUI.skin = tSaveGUISkin;

		// GUILayoutOption を使う場合、スケールを解除する
		GUI.matrix = Matrix4x4.identity;

		// Deactivation triggers OnDisable, which saves dirty data and releases the input lock.
		if (tClose) {
			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Log設定GUI.
	/// </summary>
	private void OnGUILogSetting()
	{
		// Calls SetCategoryEnable only when the user actually flips the toggle, not on every
		// redraw.
		Action<string> ToggleCategory = (cateName) => {
			bool value = Log.IsCategoryEnable( cateName );
			bool result = GUILayout.Toggle( value, cateName );
			if (value != result) {
				Log.SetCategoryEnable( cateName, result );
			}
		};
		Action<List<string>, bool> ToggleCategoryAll = (List<string> clist, bool isOn) => {
			foreach (var cate in clist) {
				Log.SetCategoryEnable( cate, isOn );
			}
		};
		
		var tList = Log.GetCategorys();
		// With no categories, the whole log section, including its header and the all-on/all-off
		// buttons, is left out.
		if (tList.Count == 0) {
			return;
		}
		GUILayout.Space( 20 );
		GUILayout.BeginHorizontal();
		GUILayout.Label( "Log設定" );
		if (GUILayout.Button( "全部ON", BasicH )) {
			// Takes effect in the same frame, because the per-category toggles below read the
			// state again from Log.
			ToggleCategoryAll( tList, true );
		}
		if (GUILayout.Button( "全部OFF", BasicH )) {
			ToggleCategoryAll( tList, false );
		}
		GUILayout.EndHorizontal();

		foreach (var cate in tList) {
			ToggleCategory( cate );
		}

	}
	
	private void addItem( CSDEF.ITEM.CATE cate, int num )
	{
		if (!_webapiBusy) {
			_webapiBusy = true;
			// Cleared here and set again by addItemProc once the category is known. It is used
			// only in that coroutine's log line.
			_addItemName = string.Empty;
			StartCoroutine( addItemProc( cate, num ) );
		}
	}

	private IEnumerator addItemProc( CSDEF.ITEM.CATE cate, int num )
	{
		List<int> tAddList = new List<int>();

		// Builds the list of item IDs to grant. Each master-data category skips IDs below a fixed
		// threshold. For example, CARD_EXP items with IDs 1 to 20 yield only 16 to 20, which means
		// five requests.
		switch (cate) {
		case CSDEF.ITEM.CATE.PARAM_RECOVERY:
			_addItemName = "回復アイテム";
			foreach (var mItem in MasterData.ItemRecovery) {
				if (mItem.Id < 6) {
					continue;
				}
				tAddList.Add( mItem.Id );
			}
			break;
		case CSDEF.ITEM.CATE.SP_SKILL_MATERIAL:
			_addItemName = "スキル素材アイテム";
			foreach (var mItem in MasterData.ItemSkillMaterial) {
				if (mItem.Id < 23) {
					continue;
				}
				tAddList.Add( mItem.Id );
			}
			break;
		case CSDEF.ITEM.CATE.CARD_EXP:
			_addItemName = "経験値アイテム";
			foreach (var mItem in MasterData.ItemCardExp) {
				if (mItem.Id < 16) {
					continue;
				}
				tAddList.Add( mItem.Id );
			}
			break;
		case CSDEF.ITEM.CATE.SP_MATCH_UNLOCK:
			_addItemName = "アンロックアイテム";
			// The unlock category grants only item ID 1, without reading any master data.
			tAddList.Add( 1 );
			break;
		}

		// An unknown category or an empty list sends nothing, but the busy flag is still cleared
		// below.
		if (tAddList.Count > 0) {
			Debug.LogFormat( "[{0}] 総数:{1}", _addItemName, tAddList.Count );
			foreach (var itemid in tAddList) {
				// One AddItem request per ID, each with the same Num. The requests run one after
				// another: each is awaited, then one more frame passes before the next.
				yield return WebApiManager.Request<AddItem>( new AddItem(){ ItemCatId = (int)cate, ItemId = itemid, Num = num }, true, true );
				yield return null;
			}
		}
		
		// Clearing this flag here releases the panel from its busy view.
		_webapiBusy = false;
	}

	private void addTicket( int num )
	{
		if (!_webapiBusy) {
			_webapiBusy = true;
			_addItemName = string.Empty;
			StartCoroutine( addTicketProc( num ) );
		}
	}
	
	private IEnumerator addTicketProc( int num )
	{
		_addItemName = "ガチャ券";
		CSDEF.REWARD.CATE catid = CSDEF.REWARD.CATE.GACHA_TICKET;
		int itemid = 1;
		// A single AddReward request in the gacha ticket category, with RewardCat2 fixed to 1 and
		// the count from the button.
		yield return WebApiManager.Request<AddReward>( new AddReward(){ RewardCat1 = catid, RewardCat2 = itemid, Num = num }, true, true );
		yield return null;
		
		_webapiBusy = false;
	}

	/// <summary>
	/// アイテム追加GUI.
	/// </summary>
	private void OnGUIItemAddSetting()
	{
		GUILayout.Label("アイテム付与" );
		
		//	スキル素材アイテム
		GUILayout.BeginHorizontal();
		GUILayout.Space( BasicIndentW );
		GUILayout.Label("スキル素材アイテム" );
		// The outer busy check is repeated inside addItem, which checks the flag again before
		// starting the coroutine.
		if (GUILayout.Button( "10個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, 10 );
			}
		}
		if (GUILayout.Button( "100個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.SP_SKILL_MATERIAL, 100 );
			}
		}
		GUILayout.EndHorizontal();

		// 経験値アイテム
		GUILayout.BeginHorizontal();
		GUILayout.Space( BasicIndentW );
		GUILayout.Label("経験値アイテム" );
		if (GUILayout.Button( "10個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.CARD_EXP, 10 );
			}
		}
		if (GUILayout.Button( "100個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.CARD_EXP, 100 );
			}
		}
		GUILayout.EndHorizontal();
		
		// 回復アイテム
		GUILayout.BeginHorizontal();
		GUILayout.Space( BasicIndentW );
		GUILayout.Label( "回復アイテム" );
		if (GUILayout.Button( "10個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.PARAM_RECOVERY, 10 );
			}
		}
		if (GUILayout.Button( "100個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.PARAM_RECOVERY, 100 );
			}
		}
		GUILayout.EndHorizontal();
		
		// アンロックアイテム
		GUILayout.BeginHorizontal();
		GUILayout.Space( BasicIndentW );
		GUILayout.Label("アンロックアイテム" );
		if (GUILayout.Button( "10個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.SP_MATCH_UNLOCK, 10 );
			}
		}
		if (GUILayout.Button( "100個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addItem( CSDEF.ITEM.CATE.SP_MATCH_UNLOCK, 100 );
			}
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space( 20 );
		
		// ガチャ券
		GUILayout.BeginHorizontal();
		GUILayout.Label("ガチャ券付与" );
		GUILayout.Space( BasicIndentW );
		if (GUILayout.Button( "10個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addTicket( 10 );
			}
		}
		if (GUILayout.Button( "100個", BasicW, BasicH )) {
			if (!_webapiBusy) {
				addTicket( 100 );
			}
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// デバッグGP全快.
	/// </summary>
	/// <returns>The heal GP full.</returns>
	private IEnumerator debugHealGpFull()
	{
		// On a non-debug build no request is sent, but the flag is still cleared so the panel does
		// not stay busy.
		if (Debug.isDebugBuild) {
			yield return WebApiManager.Request<HealGpFull>( new HealGpFull(), true, true );
		}
		// Runs after the request has been awaited, so the busy view stays up for the whole
		// request.
		_webapiBusy = false;
	}
	/// <summary>
	/// デバッグBP全快.
	/// </summary>
	/// <returns>The heal Bp full.</returns>
	private IEnumerator debugHealBpFull()
	{
		if (Debug.isDebugBuild) {
			yield return WebApiManager.Request<HealBpFull>( new HealBpFull(), true, true );
		}
		_webapiBusy = false;
	}

	/// <summary>
	/// デバッグGP全部消費.
	/// </summary>
	/// <returns>The debug consume GP full.</returns>
	private IEnumerator debugConsumeGpFull()
	{
		if (Debug.isDebugBuild) {
			yield return WebApiManager.Request<ConsumeGpFull>(new ConsumeGpFull(), true, true );
		}
		_webapiBusy = false;
	}

	/// <summary>
	/// デバッグBP全部消費.
	/// </summary>
	/// <returns>The debug consume BP full.</returns>
	private IEnumerator debugConsumeBpFull()
	{
		if (Debug.isDebugBuild) {
			yield return WebApiManager.Request<ConsumeBpFull>(new ConsumeBpFull(), true, true );
		}
		_webapiBusy = false;
	}
	
	/// <summary>
	/// RtGデバッグ勝利.
	/// </summary>
	private void RtGDebugWin()
	{
		if (Debug.isDebugBuild) {
			
			// The debug result must be set before RtGKickOff changes the scene.
			MatchDataManager.SetDebugResult (MatchDataManager.DEBUG_MATCH_RESULT.WIN);
			RtGKickOff();
		}
	}

	/// <summary>
	/// RtGデバッグ引き分け.
	/// </summary>
	private void RtGDebugDraw()
	{
		if (Debug.isDebugBuild) {
			MatchDataManager.SetDebugResult (MatchDataManager.DEBUG_MATCH_RESULT.DRAW);
			RtGKickOff ();
		}
	}

	/// <summary>
	/// RtGデバッグ負け.
	/// </summary>
	private void RtGDebugLose()
	{
		if (Debug.isDebugBuild) {
			
			MatchDataManager.SetDebugResult (MatchDataManager.DEBUG_MATCH_RESULT.LOSE);
			RtGKickOff ();
		}
	}

	/// <summary>
	/// Match簡易デバッグ設定
	/// </summary>
	/// <param name="result">試合結果.</param>
	private void SetMatchDebug( MatchDataManager.DEBUG_MATCH_RESULT result )
	{
		// RtG試合デバッグ
		MatchDataManager.SetDebugResult( result );
	}

	// リセット
	private void ResetMatchDebug()
	{
		
		MatchDataManager.ResetDebugResult ();
	}
	
	/// <summary>
	/// レートGP試合簡易デバッグ.
	/// </summary>
	private void RtGKickOff()
	{
		USnd.AudioManager.Play( SoundManager.SE_SELECT );
		
		// Sets the match type before the scene request, so MatchBefore starts as this match type
		// with a 0 argument.
		MatchDataManager.SetMatchType( CSDEF.MATCH.TYPE.CHAMP_ROAD, 0 );
		SingletonMonoBehaviour<SceneManager>.Instance.RequestScene( SceneManager.Action.Ahead, "MatchBefore" );
	}

	#region:大会キャッシュデータクリア
	private void CrearTmCache()
	{
		 // Resets both stored tournament ID/number pairs to 0 and replaces the tournament local
		 // data with a freshly constructed LocalData.
		 LocalSaveData.SaveDispPopupFinalistTmId (0);
		 LocalSaveData.SaveDispPopupFinalistTmNo (0);

		LocalSaveData.SaveLastTmId (0);
		LocalSaveData.SaveLastTmNo (0);

		TMDataManager.LocalData local = new TMDataManager.LocalData ();
		TMDataManager.SaveLocalData (local);
	}

	#endregion

	#region : 大会の状態を休憩中にする
	private void SetTmResult(){

		// Does nothing when the work data holds no tournaments.
		if (WorkData.Work.Mode.Tm.Taikais.Exists()) {

			foreach (WorkData.Mode.Tm.TaikaiWork taikaiwork in WorkData.Work.Mode.Tm.Taikais) {
				// 引数に大会ID、引数に日程
				TMDataManager.SetId(taikaiwork.TmId);
				// Days 1 to 7 inclusive are marked as entered with the result not yet shown. The
				// champion display flag is then turned off.
				for (uint DayNo = 1; DayNo <= 7; DayNo++) {
					
					TMDataManager.SaveEnterDayMatch (DayNo, true);
					TMDataManager.SaveDispDayResult(DayNo, false);
				
				}

				TMDataManager.SaveDispChamp(false);
			}
		}
	}

	#endregion

	/// <summary>
	/// GUILayoutの組み合わせであるintフィールドを用意する.
	/// </summary>
	/// <returns>指定のint値もしくは入力された値.</returns>
	/// <param name="label">表示ラベル.</param>
	/// <param name="value">指定値.</param>
	private int GUILabelAndIntField(string label, int value){
		int ret = value;
		GUILayout.BeginHorizontal();
		GUILayout.Label(label);
		string newValue = GUILayout.TextField(value.ToString());
		// TryParse writes 0 to ret on failure, so the original value is restored. For example, an
		// empty field returns the previous value instead of 0.
		if (!int.TryParse(newValue, out ret)) {
			ret = value;
		}
		GUILayout.EndHorizontal();
		return ret;
	}
	
	/// <summary>
	/// チュートリアルをスキップする(デバッグ)
	/// </summary>
	public IEnumerator doTutorialSkip()
	{
		if( Debug.isDebugBuild ){

			// Stops with a cancel sound when there is no saved player ID or the tutorial has
			// already ended. The busy flag is cleared before yield break, because the shared clear
			// at the end is not reached.
			if (String.IsNullOrEmpty (UserSaveData.LoadPlayerId ())
				|| LocalSaveData.LoadTutorialProgress () == CSDEF.TUTORIAL.PROGRESS.END) {
				USnd.AudioManager.Play( SoundManager.SE_CANCEL );
				_webapiBusy = false;
				yield break;
			}
		
			// TutorialMainの取得
			TutorialMainBaseObj targetObj = null;

			// Looks through the loaded scenes for one named "TutorialMain", then through its root
			// objects for "TutorialMainController". Both loops stop at the first match.
			for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) {
				string sceneName = UnityEngine.SceneManagement.SceneManager.GetSceneAt (i).name;

				if (sceneName == "TutorialMain") {
					foreach (GameObject obj in UnityEngine.SceneManagement.SceneManager.GetSceneAt (i).GetRootGameObjects ()) {
						if (obj.name == "TutorialMainController") {
							TutorialMainController controller = obj.GetComponent<TutorialMainController> ();
							targetObj = controller.getTutorialMainObject();
							break;
						}
					}
					break;
				}
			}

			// No tutorial scene or controller means the skip cannot continue. The same cancel path
			// runs as when no player is found.
			if(targetObj == null){
				USnd.AudioManager.Play( SoundManager.SE_CANCEL );
				_webapiBusy = false;
				yield break;

			}

			// Screen size and system memory are reported, with storage size sent as 0. The result
			// is read from the work data right after this request.
			yield return WebApiManager.Request<Ws.Net.Systems.DetectDrawPerformance>
					(new Ws.Net.Systems.DetectDrawPerformance (){ DisplayHeight = (uint)Screen.height, DisplayWidth = (uint)Screen.width, StorageSize = 0, MemorySize = (uint)SystemInfo.systemMemorySize }, true, true);


			// 描画性能の判定結果に応じてグラフィック設定を変更
			CSDEF.OPTION.GRAPHIC graphicType = CSDEF.OPTION.GRAPHIC.LOW;
			// Graphics are set to NORMAL when the result is high quality and LOW otherwise. The
			// same setting is applied to both match and card graphics.
			if (WorkData.Work.Result.Systems.DrawPerformance.IsHighQuality) {
				graphicType = CSDEF.OPTION.GRAPHIC.NORMAL;
			}
			LocalSaveData.SaveMatchGraphic( graphicType );
			LocalSaveData.SaveCardGraphic( graphicType );

			USnd.AudioManager.Play( SoundManager.SE_OK );

			LocalSaveData.SaveTeamNameLong ("ウイコレFC");

			// ユーザーの登録
			yield return StartCoroutine(targetObj.createUser ());

			targetObj.OnClickNext();
		}
		// Reached after a completed skip or on a non-debug build, and clears the busy flag in both
		// cases.
		_webapiBusy = false;
		yield break;
		
	}

	private void HideDebugDisp()
	{
		bool tEnable = false;
		Canvas tCanvas = null;
		GameObject tCanvasObj = null;

		// Disables the Canvas component on the Debug and DebugDisp canvases, skipping any canvas
		// that is missing. Nothing in this class enables them again.
		tCanvasObj = SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.Debug );
		if( tCanvasObj != null )
		{
			tCanvas = tCanvasObj.GetComponent<Canvas>();
			if( tCanvas != null ) tCanvas.enabled = tEnable;
		}

		tCanvasObj = SingletonMonoBehaviour<CanvasManager>.Instance.GetCanvas( CanvasManager.CANVAS_ID.DebugDisp );
		if( tCanvasObj != null )
		{
			tCanvas = tCanvasObj.GetComponent<Canvas>();
			if( tCanvas != null ) tCanvas.enabled = tEnable;
		}
	}

	/// <summary>
	/// サーバー時間と同期
	/// </summary>
	private void SyncTime() {
		StartCoroutine( ExecSyncTime() );
	}

	/// <summary>
	/// サーバー時間と同期
	/// </summary>
	private IEnumerator ExecSyncTime() {
		if (Debug.isDebugBuild) {
			// The request coroutine is awaited, then one more frame passes before the local clock
			// is synced.
			yield return StartCoroutine( WebApiManager.Request<Ws.Net.Systems.SyncTime>( new Ws.Net.Systems.SyncTime(), true, true ) );
			yield return 1;
			
			// Runs only after the request has completed, inside the debug-build branch.
			WTTime.SyncServerTime();
		}
		_webapiBusy = false;
	}

}
