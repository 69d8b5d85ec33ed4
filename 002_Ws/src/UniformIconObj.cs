/*
 * Displays a team's uniform icon. SetData stores which side (home or away) is shown, the click
 * state, and per-side uniform and colour ids. UpdateObj loads the sprites for both sides in
 * parallel, skipping any side whose current sprite already matches, then sets the disabled overlay
 * and shows only the image group for the current side. A custom uniform is drawn as three layers,
 * a base plus main and sub layers tinted with master colours scaled by the button's brightness. A
 * click toggles the side and runs UpdateObj again, so the other side's already-loaded sprite just
 * becomes visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UniformIconObj : MonoBehaviour
{
	// ユニフォーム用のボタンが使用不可な際の背景用
	public GameObject buttonImageDisable;
	/// <summary>
	/// Shown and hidden together with buttonImageDisable by SetEnable.
	/// </summary>
	public GameObject buttonMaskDisable;

	public GameObject iconImageHome;
	public GameObject iconImageHomeMain;
	public GameObject iconImageHomeSub;

	public GameObject iconImageAway;
	public GameObject iconImageAwayMain;
	public GameObject iconImageAwaySub;

	/// <summary>
	/// Null until SetData runs; UpdateObj skips its work when null, but GetSide, SetSprite and
	/// OnClickButtonUniform all read it directly.
	/// </summary>
	public UniformIconObjData data;
	#region クラス
	public class UniformIconObjData
	{
		public CSDEF.UNIFORM.SIDE									side;
		public UniformIconObj.STATE									state;
		/// <summary>
		/// These defaults are replaced by SetData with the caller's own dictionary references.
		/// </summary>
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>					ids = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>					idsColorMain = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
		public Dictionary<CSDEF.UNIFORM.SIDE, uint>					idsColorSub = new Dictionary<CSDEF.UNIFORM.SIDE, uint>();
	}
	#endregion クラス
	#region ENUM
	public enum STATE
	{
		NONE,
		CLICK_ENABLE,
		CLICK_DISABLE,
		CLICK_ENABLE_TRANSPARENT,
		CLICK_DISABLE_TRANSPARENT,
	}
	#endregion ENUM

	public void SetData
	(
		CSDEF.UNIFORM.SIDE							side,
		UniformIconObj.STATE						state,
		Dictionary<CSDEF.UNIFORM.SIDE, uint>		ids,
		Dictionary<CSDEF.UNIFORM.SIDE, uint>		idsColorMain,
		Dictionary<CSDEF.UNIFORM.SIDE, uint>		idsColorSub
	)
	{
		// A fresh data object is created on every call; the dictionaries are stored by reference,
		// so later changes by the caller are seen here.
		data = new UniformIconObjData();
		data.side = side;
		data.state = state;
		data.ids = ids;
		data.idsColorMain = idsColorMain;
		data.idsColorSub = idsColorSub;
	}

	// ホームかビジターか返却
	public CSDEF.UNIFORM.SIDE GetSide()
	{
		return data.side;
	}

	public IEnumerator Init()
	{
		yield return StartCoroutine( UpdateObj() );
	}

	#region アイコン
	/// <summary>
	/// When ids is non-empty it must contain both HOME and AWAY keys, because both are indexed. A
	/// sprite is reloaded only when the image has none or its name differs from the asset name for
	/// the id.
	/// </summary>
	public IEnumerator UpdateObj()
	{
		List<Coroutine> coroutineList = new List<Coroutine>();

		// アイコンJPG 変更
		if( data != null )
		{
			if( data.ids != null )
			{
				if( data.ids.Count > 0 )
				{
					if (iconImageHome.GetComponent<Image>().sprite == null ||
						iconImageHome.GetComponent<Image>().sprite.name != Ws.TextureLoader.UniformIconAgent.getAssetName(data.ids[CSDEF.UNIFORM.SIDE.HOME] ) )
					{
						// A uniform counts as custom only when the master table has the id and
						// flags it custom; it then needs three layers, otherwise one plain sprite.
						if( Ws.MasterData.Uniform.GetKeys().Contains( (int)data.ids[ CSDEF.UNIFORM.SIDE.HOME ] ) &&
							Ws.MasterData.Uniform[ data.ids[ CSDEF.UNIFORM.SIDE.HOME ] ].IsCustomUniform )
						{
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.HOME, Ws.TextureLoader.UniformIconAgent.CUSTOM.BASE ) ) );
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.HOME, Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN ) ) );
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.HOME, Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB ) ) );
						}
						else
						{
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.HOME, Ws.TextureLoader.UniformIconAgent.CUSTOM.NONE ) ) );
						}
					}
				}
			}
		}

		if( data != null )
		{
			if( data.ids != null )
			{
				if( data.ids.Count > 0 )
				{

					if( iconImageAway.GetComponent<Image>().sprite == null ||
						iconImageAway.GetComponent<Image>().sprite.name != Ws.TextureLoader.UniformIconAgent.getAssetName( data.ids[ CSDEF.UNIFORM.SIDE.AWAY ] ) )
					{
						if( Ws.MasterData.Uniform.GetKeys().Contains( (int)data.ids[ CSDEF.UNIFORM.SIDE.AWAY ] ) &&
							Ws.MasterData.Uniform[ data.ids[ CSDEF.UNIFORM.SIDE.AWAY ] ].IsCustomUniform )
						{
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.AWAY, Ws.TextureLoader.UniformIconAgent.CUSTOM.BASE ) ) );
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.AWAY, Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN ) ) );
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.AWAY, Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB ) ) );
						}
						else
						{
							coroutineList.Add( StartCoroutine( SetSprite( CSDEF.UNIFORM.SIDE.AWAY, Ws.TextureLoader.UniformIconAgent.CUSTOM.NONE ) ) );
						}
					}
				}
			}
		}

		// All loads were started before this loop, so they run concurrently; the loop just waits
		// for each one to finish.
		if( coroutineList.Count > 0 )
		{
			foreach (Coroutine coroutine in coroutineList)
			{
				yield return coroutine;
			}
		}

		// Yielding a plain number makes Unity wait a single frame.
		yield return 10;

		// ボタンの選択状態 変更
		if( data != null )
		{
			// Only CLICK_ENABLE hides the disabled overlays; NONE and both transparent states show
			// them.
			switch( data.state )
			{
				case UniformIconObj.STATE.CLICK_ENABLE:
				{
					SetEnable( true );
					break;
				}
				default:
				{
					SetEnable( false );
					break;
				}
			}
		}

		// ユニフォームの置き換え
		if( data != null )
		{
			// Only the current side's images are shown, and the main and sub layers only for a
			// CUSTOM type. A type outside the three listed leaves that side's images as they were.
			switch( data.side )
			{
				case CSDEF.UNIFORM.SIDE.HOME:
				{
					switch( Ws.TextureLoader.UniformIconAgent.GetType( data.ids[ CSDEF.UNIFORM.SIDE.HOME ] ) )
					{
						case Ws.TextureLoader.UniformIconAgent.TYPE.SPECIAL:
						case Ws.TextureLoader.UniformIconAgent.TYPE.DEFAULT:
							{
								iconImageHome.SetActive( true );
								iconImageHomeMain.SetActive( false );
								iconImageHomeSub.SetActive( false );
								break;
							}
						case Ws.TextureLoader.UniformIconAgent.TYPE.CUSTOM:
							{
								iconImageHome.SetActive( true );
								iconImageHomeMain.SetActive( true );
								iconImageHomeSub.SetActive( true );
								break;
							}
					}
					iconImageAway.SetActive( false );
					iconImageAwayMain.SetActive( false );
					iconImageAwaySub.SetActive( false );
					break;
				}
				case CSDEF.UNIFORM.SIDE.AWAY:
				{
					iconImageHome.SetActive( false );
					iconImageHomeMain.SetActive( false );
					iconImageHomeSub.SetActive( false );

					switch( Ws.TextureLoader.UniformIconAgent.GetType( data.ids[ CSDEF.UNIFORM.SIDE.AWAY ] ) )
					{
						case Ws.TextureLoader.UniformIconAgent.TYPE.SPECIAL:
						case Ws.TextureLoader.UniformIconAgent.TYPE.DEFAULT:
							{
								iconImageAway.SetActive( true );
								iconImageAwayMain.SetActive( false );
								iconImageAwaySub.SetActive( false );
								break;
							}
						case Ws.TextureLoader.UniformIconAgent.TYPE.CUSTOM:
							{
								iconImageAway.SetActive( true );
								iconImageAwayMain.SetActive( true );
								iconImageAwaySub.SetActive( true );
								break;
							}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Passing true hides both overlays, and false shows them.
	/// </summary>
	private void SetEnable( bool flag )
	{
		// とりあえず、元々あったセレケト部分に背景的なものを入れているので、その対応のコードに一旦変更しておく
		buttonImageDisable.SetActive( flag ? false : true );
		buttonMaskDisable.SetActive( flag ? false : true );
	}

	public void OnClickButtonUniform()
	{
		// サウンド --------------------------------------------------------------------------------------
		USnd.AudioManager.Play( Ws.SoundManager.SE_SWITCH, -1 );

		// Home, Away 切り替え
		switch (data.side)
		{
			case CSDEF.UNIFORM.SIDE.HOME:
			{
				data.side = CSDEF.UNIFORM.SIDE.AWAY;
				break;
			}
			case CSDEF.UNIFORM.SIDE.AWAY:
			{
				data.side = CSDEF.UNIFORM.SIDE.HOME;
				break;
			}
		}

		StartCoroutine( UpdateObj() );
	}
	#endregion アイコン

	// ユニフォームアイコン
	public IEnumerator SetSprite( CSDEF.UNIFORM.SIDE side, Ws.TextureLoader.UniformIconAgent.CUSTOM custom = Ws.TextureLoader.UniformIconAgent.CUSTOM.NONE )
	{
		Sprite loadTexture = null;
		var isLoadEnd = false;
		// The loader reports back through a callback, and the coroutine polls the flag until it
		// fires; a null sprite leaves the images untouched.
		Ws.TextureLoader.UniformIconAgent.ExecSprite( tex =>
		{
			loadTexture = tex;
			isLoadEnd = true;
		}, data.ids[ side ], custom );
		yield return new WaitWhile( () => !isLoadEnd );
		if( loadTexture != null)
		{
			// Tints are scaled by this rate but alpha is not. For example, ColorR 200 with a rate
			// of 1 gives 200/255 ≈ 0.784, and with a rate of 0.5 gives ≈ 0.392.
			var colorRate = GetEnableColorRate();
			switch( side )
			{
				case CSDEF.UNIFORM.SIDE.HOME:
				{
					switch( custom )
					{
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.NONE:
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.BASE:
						{
							// The base layer and the plain non-custom sprite share the main image,
							// with no tint applied.
							iconImageHome.GetComponent<Image>().sprite = loadTexture;
							break;
						}
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN:
						{
							iconImageHomeMain.GetComponent<Image>().sprite = loadTexture;
							iconImageHomeMain.GetComponent<Image>().color = new Color( (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorR / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorG / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorB / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorA / 255f );
							break;
						}
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB:
						{
							iconImageHomeSub.GetComponent<Image>().sprite = loadTexture;
							iconImageHomeSub.GetComponent<Image>().color = new Color( (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorR / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorG / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorB / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorA / 255f );
							break;
						}
					}
					break;
				}
				case CSDEF.UNIFORM.SIDE.AWAY:
				{
					switch( custom )
					{
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.NONE:
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.BASE:
						{
							iconImageAway.GetComponent<Image>().sprite = loadTexture;
							break;
						}
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.MAIN:
						{
							iconImageAwayMain.GetComponent<Image>().sprite = loadTexture;
							iconImageAwayMain.GetComponent<Image>().color = new Color( (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorR / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorG / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorB / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorMain[ side ] ].ColorA / 255f );
							break;
						}
						case Ws.TextureLoader.UniformIconAgent.CUSTOM.SUB:
						{
							iconImageAwaySub.GetComponent<Image>().sprite = loadTexture;
							iconImageAwaySub.GetComponent<Image>().color = new Color( (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorR / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorG / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorB / 255f * colorRate, (float)Ws.MasterData.UniformColor[ data.idsColorSub[ side ] ].ColorA / 255f );
							break;
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reads the red channel of the image on the first ButtonAction found in this object's
	/// children, so a dimmed button also darkens the uniform colours.
	/// </summary>
	private float GetEnableColorRate()
	{
		ButtonAction buttonAction = gameObject.GetComponentInChildren<ButtonAction>();
		return buttonAction.transform.gameObject.GetComponent<Image>().color.r;
	}
}
