/*
 * Caches small and middle card sprites for every card id the user owns, and offers a shared
 * sparkle value for cards. initialize starts an iTween loop that writes KiraValue, and it
 * subscribes to Work.OnUpdated. On each work update, RefreshCardCache drops cached ids the user no
 * longer holds and requests sprites for new ones through CardAgent. Other code can also read
 * sprites with GetCardFromCache or add them with SetCardToCache.
 */
using System.Collections.Generic;
using UnityEngine;
using Ws.TextureLoader;
using Ws.WorkData;
using Ws.WorkData.Common;

namespace Ws
{
	public class CardManager : SingletonMonoBehaviour<CardManager>
	{
		private const float KIRA_SEC = 0.8f;
		private const iTween.EaseType KIRA_EASE = iTween.EaseType.easeInOutQuart;
		/// <summary>
		/// Ping-pong value between 0 and 1, written by onUpdateKira.
		/// </summary>
		private float KiraValue { get; set; }

		//カードキャッシュ
		private Dictionary<uint, Sprite> _cardCacheS = new Dictionary<uint, Sprite>();
		private Dictionary<uint, Sprite> _cardCacheM = new Dictionary<uint, Sprite>();
		void Awake()
		{
			if( !this.SetupUniqueComponent() ){
				return;
			}
			this.initialize();
		}

		private void onUpdateCardWork()
		{
			this.RefreshCardCache();
		}

		/// <summary>
		/// カードキャッシュの更新
		/// </summary>
		public void RefreshCardCache()
		{
			var needAdd = new List<uint>();
			var needDel = new List<uint>();

			var nowCard = Work.User.Cards.GetKeys();

			var nowCardId = new HashSet<uint>();
			// Several entries can share a card id, and the set keeps each id once. For example,
			// two entries with card 500 and a small cache holding 500 and 700 give no additions
			// and one deletion, 700.
			foreach( var wuid in nowCard ){
				var cardId = Work.User.Cards[wuid].CardId;
				if( !nowCardId.Contains( cardId ) ){
					nowCardId.Add( Work.User.Cards[wuid].CardId );
					// Only the small cache decides what is missing, so an id already in the small
					// cache is not reloaded even if its middle sprite is absent.
					if( !this._cardCacheS.ContainsKey( cardId ) ){
						needAdd.Add( cardId );
					}
				}
			}
			// Ids to delete are collected first because a dictionary cannot be changed while its
			// keys are being enumerated.
			foreach( var cardId in this._cardCacheS.Keys ){
				if( !nowCardId.Contains( cardId ) ){
					needDel.Add( cardId );
				}
			}

			foreach( var cardId in needDel ){
				this._cardCacheS.Remove( cardId );
				this._cardCacheM.Remove( cardId );
			}

			var loadSprLambda = new System.Action<uint,CSDEF.CARD.SIZE,Dictionary<uint,Sprite>>(
				( cid, size, dic ) => {
					CardAgent.ExecSprite( ( spr ) => {
						// The sprite arrives through a callback; the ContainsKey check keeps a
						// late or repeated result from making Add throw.
						if( spr != null && !dic.ContainsKey( cid ) ){
							dic.Add( cid, spr );
						}
					}, cid, size );
				});

			foreach( var cardId in needAdd ){
				loadSprLambda( cardId, CSDEF.CARD.SIZE.SMALL, this._cardCacheS );
				loadSprLambda( cardId, CSDEF.CARD.SIZE.MIDDLE, this._cardCacheM );
			}
		}

		public void CleanAllCardCache()
		{
			var needDelS = new List<uint>();
			var needDelM = new List<uint>();
			foreach( var cardId in this._cardCacheS.Keys ){
				needDelS.Add( cardId );
			}
			foreach( var cardId in this._cardCacheM.Keys ){
				needDelM.Add( cardId );
			}

			foreach( var cardId in needDelS ){
				this._cardCacheS.Remove( cardId );
			}
			foreach( var cardId in needDelM ){
				this._cardCacheM.Remove( cardId );
			}
		}

		public Sprite GetCardFromCache( uint cardId, CSDEF.CARD.SIZE cardSize )
		{
			Sprite spr = null;
			// Sizes other than SMALL and MIDDLE return null.
			switch( cardSize ){
				case CSDEF.CARD.SIZE.SMALL:
					this._cardCacheS.TryGetValue( cardId, out spr );
					break;
				case CSDEF.CARD.SIZE.MIDDLE:
					this._cardCacheM.TryGetValue( cardId, out spr );
					break;
			}
			return spr;
		}

		public void SetCardToCache( uint cardId, CSDEF.CARD.SIZE cardSize, Sprite spr )
		{
			// Card id 0 and null sprites are ignored; an existing entry is replaced.
			if( cardId == 0 || spr == null ){
				return;
			}
			switch( cardSize ){
				case CSDEF.CARD.SIZE.SMALL:
					this._cardCacheS[cardId] = spr;
					break;
				case CSDEF.CARD.SIZE.MIDDLE:
					this._cardCacheM[cardId] = spr;
					break;
			}
		}

		public static float GetKiraValue()
		{
			float ret = 0.0f;
			// Returns 0 when no instance exists.
			if( SingletonMonoBehaviour<CardManager>.Instance != null ){
				ret = SingletonMonoBehaviour<CardManager>.Instance.KiraValue;
			}
			return ret;
		}

		private void initialize()
		{
			var hashKira = iTween.Hash(
				"from", 0.0f,
				"to", 1.0f,
				"time", KIRA_SEC,
				"easeType", CardManager.KIRA_EASE,
				"loopType", iTween.LoopType.pingPong,
				"onupdate", "onUpdateKira"
				);
			// iTween calls onUpdateKira by name each frame with the current value, sweeping from 0
			// to 1 and back, 0.8 s in each direction.
			iTween.ValueTo( this.gameObject, hashKira );

			// カード
			Work.OnUpdated += this.onUpdateCardWork;
		}

		private void onUpdateKira( float rate )
		{
			this.KiraValue = rate;
		}
	}
}
