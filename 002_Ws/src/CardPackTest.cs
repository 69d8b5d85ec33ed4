/*
 * Looks up which card pack holds a card id and shows that card's sprite from the pack's asset
 * bundle. Start builds the card-to-pack dictionary once, from numbered text resources. Each button
 * click starts a coroutine that looks up the pack and loads the sprite into imageField. The busy
 * flag lets only one load run at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class CardPackTest : MonoBehaviour {
	[SerializeField]
	InputField	numField;
	[SerializeField]
	Image	imageField;

	int		imageId = 0;

	///「カードID」と「カードPackID」
	Dictionary<int, int>	packDic = new Dictionary<int, int>();
	bool	busy = false;

	///カードPackのバンドルを読んで辞書にエントリ
	///packIdは1から順に読んでいきます。存在しなければfalseを返す
	private bool entryPack(int packId)
	{
		// Pack ids are zero-padded to four digits, e.g. packId 7 gives "cardpack_id_list_0007".
		string	name = string.Format( "cardpack_id_list_{0:d4}", packId );
		Debug.Log( name );
		TextAsset	text = Resources.Load( name ) as TextAsset;
		// A missing resource is how the caller knows the numbered packs have ended.
		if( text == null ) {
			return false;
		}
		string[]	num = text.text.Split( new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries );
		Debug.Log( num.Length.ToString() );

		foreach( string n in num ) {
			int	ni = 0;
			// Lines that do not parse, and ids of zero or below, are skipped. Dictionary.Add
			// throws if a card id already appeared in this or an earlier pack.
			if( int.TryParse( n, out ni ) && ni > 0 ) {
				packDic.Add( ni, packId );
			}
		}
		return true;
	}

	///cardIdが所属するpackIdを返す
	private int getPackId(int cardId)
	{
		if( !packDic.ContainsKey( cardId ) ) {
			return -1;
		}
		return packDic[cardId];
	}

	///CardPackバンドルから情報を読み込んで辞書を作るタスク読み込み処理
	private void setupCardPackDic()
	{
		// Stops at the first missing pack, so packs after a gap in the numbering are never read.
		for( int i = 1; i < 1000; i++ ) {
			if( !entryPack( i ) ) {
				//エントリ結果がfalseなら読み込み失敗をしたら終了
				break;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		setupCardPackDic();
	}

	public void OnButtonClicked()
	{
		int		cardId = 0;
		// Only positive ids that differ from the card already shown start a load.
		if( int.TryParse( numField.text, out cardId ) && cardId > 0 ) {
			if( imageId != cardId ) {
				StartCoroutine( changeImage(cardId) );
			}
		}
	}

	///引数のカードIDをパックデータから抽出してスプライトを読み込んで表示
	private IEnumerator changeImage(int cardId)
	{
		// A click during a load is dropped here, not queued.
		if( busy ) {
			Debug.Log( "Now busy" );
			yield break;
		}
		int		packId = getPackId( cardId );
		if( packId < 0 ) {
			Debug.Log( "Card not packing: " + cardId );
			yield break;
		}
		busy = true;

		// E.g. card 123 in pack 2 loads asset "00123_s" from bundle "packdata/card/cardpack_0002".
		string		bundle = string.Format( "packdata/card/cardpack_{0:d4}", packId );
		string		asset  = string.Format( "{0:d5}_s", cardId );

		Debug.Log( "Bundle: " + bundle + ", Assets: " + asset );

		AssetBundleLoadAssetOperation i = AsBundleManager.LoadAssetAsync( bundle, asset, typeof(Sprite) );
		if( i == null ) {
			Debug.Log( "Async is null" );
			busy = false;
			yield break;
		}
		Debug.Log( "Load async start" );
		yield return StartCoroutine(i);
		Debug.Log( "Load async end" );

		Sprite	spr = i.GetAssetSprite();

		imageField.sprite = spr;

		//表示用じゃあないので解放します
		AsBundleManager.UnloadAssetBundle( bundle );
		// imageId is set only after a successful load, so a failed lookup can be retried with the
		// same id.
		imageId = cardId;
		busy = false;
	}
}
