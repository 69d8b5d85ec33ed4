/*
 * Extension methods on the user work record that derive current GP and BP from the last stored
 * value and its timestamp. GP recovers one point per five minutes and BP one per thirty minutes,
 * and the time to the next point is reported. A lazily created singleton mirrors the global user's
 * stored values and timestamps, refreshed by the work data's update event. It serves the cached
 * timestamp while the passed user's values still match. The file also finds a card's deck
 * category, counts owned copies and decides limit-break eligibility.
 */
using System;


using Ws;

using static Constants;

using static CSDEF;

using Card = Ws.CardUtil;

internal static class ExUserWork
{
    //----------------------
    // 用途に応じて別なので再生時間が違うが、
    // gpは5分。bpは30分。
    // ここのロジックでは、それに合わせる。
    //----------------------
    const int  GP_RECOVERY_INTERVAL_SEC = 5 * 60;  // GPは5分で1点回復
    const int  BP_RECOVERY_INTERVAL_SEC = 30 * 60; // BPは30分で1点回復
    
    
    //////////////////////////////////
    // Gp 取得系
    //////////////////////////////////
    // メモ化を邪魔しないように、別のカプセル化で補います。（書き込みが不要）
    class DateTimeCache{


    	/// <summary>
    	/// Stored GP and BP values captured at the last refresh. They are the key that decides
    	/// whether the cached timestamps belong to the user being asked about.
    	/// </summary>
    	private  uint     _gpLastValue      = 0 ;
    	private  uint     _bpLastValue      = 0 ;
    	/// <summary>
    	/// MaxValue is only the pre-refresh state; Instance runs init, which refreshes at once, so
    	/// these are filled before any lookup.
    	/// </summary>
    	private  DateTime _gpLastUpdateDt   = DateTime.MaxValue;
    	private  DateTime _bpLastUpdateDt   = DateTime.MaxValue;

        private static DateTimeCache _instance = null;
        public DateTimeCache()
        {
            
        }
        /// <summary>
        /// Created on first access. Creation subscribes to WorkData.Work.OnUpdated and copies
        /// WorkData.Work.User, so that user data must exist by then.
        /// </summary>
        public static DateTimeCache Instance
        {
            get {
                if(_instance == null)
                {
                    _instance = new DateTimeCache();
                    _instance.init();
                }
                return _instance;
            }
        }

        // キャッシュが最新か判定
        private bool   isNowUser( WorkData.User.UserWork user ){
            // Only the point values are compared, not the timestamps, so any state with equal GP
            // and BP values is treated as current.
            return _gpLastValue == user.GpLastUpdated
                &&
                   _bpLastValue == user.BpLastUpdated;
        }

        // Utilityメソッドでキャッシュ出来たらいいんだが、
        // 偏執的なほどのメモ化。
        public  DateTime CachedGpLastUpdatedDt( WorkData.User.UserWork user ) {
          
            return isNowUser( user ) 
            	 ? _gpLastUpdateDt 
            	 : user.GpLastUpdatedDt;
        }
        public  DateTime CachedBpLastUpdatedDt( WorkData.User.UserWork user ) {
          
            return isNowUser( user ) 
            	 ? _bpLastUpdateDt 
            	 : user.BpLastUpdatedDt;
        }
        //========================
        // 以下　更新機構
        //========================
        void init() {
        	// セッタが呼び出されたら作り直し。
        	WorkData.Work.OnUpdated += onUpdateUserWork;
			// Fills the cache immediately so it is valid before the first update event arrives.
			onUpdateUserWork();
        }

        // 更新時処理
        void onUpdateUserWork() {
        	
        	// Always reads the global work user; another user object with different values falls
        	// through to its own timestamp properties.
        	_gpLastValue = WorkData.Work.User.GpLastUpdated;
            _bpLastValue = WorkData.Work.User.BpLastUpdated;
            _gpLastUpdateDt = WorkData.Work.User.GpLastUpdatedDt;
            _bpLastUpdateDt = WorkData.Work.User.BpLastUpdatedDt;
        }
    }// class DateTimeCache

    ////////////////////////////////////////
    // 本体
    ////////////////////////////////////////
    public static DateTime CachedGpLastUpdatedDt( this WorkData.User.UserWork user ) {
        return DateTimeCache.Instance.CachedGpLastUpdatedDt( user );
    }
    public static DateTime CachedBpLastUpdatedDt( this WorkData.User.UserWork user ) {
        return DateTimeCache.Instance.CachedBpLastUpdatedDt( user );
    }

    // 最大値を返す
    public static uint GetMaxGp( this WorkData.User.UserWork user )
    {
        return user.GpMax;
    }
    // 最大値を返す
    public static uint GetRecoveryMaxGp( this WorkData.User.UserWork user )
    {
        // Recovery cap is twice the GP max, e.g. GpMax 10 gives 20.
        return GetMaxGp( user ) * 2;
    }
    // 現在日時時点で有効なGP値を得る
    public static uint GetNowGp( this WorkData.User.UserWork user )
    {
        DateTime checkDt = WTTime.GetNowJST();

        return GetNowGp( user, checkDt );
    }

    // 指定日時時点で有効なGP値を得る
    public static uint GetNowGp( this WorkData.User.UserWork user, DateTime checkDt )
    {
        uint gp    = user.GpLastUpdated;
        uint max   = user.GpMax;
        var diffTs = checkDt - user.CachedGpLastUpdatedDt();

        // Whole points recovered since the last update, e.g. 17 minutes is 1020 seconds, 1020 /
        // 300 = 3.4, truncated to 3. A checkDt before the timestamp gives zero or a negative
        // count, which adds nothing.
        int addPoint  = (int)(diffTs.TotalSeconds / GP_RECOVERY_INTERVAL_SEC);
        // Recovery is applied only below GpMax, with the sum passed through Util.Clamp bounded by
        // GpMax; a stored value at or above max is returned as is.
        if ( addPoint > 0 && gp < max )
        {
            gp = Util.Clamp( gp + ( uint )addPoint, max );
        }
        return gp;
    }
    // 現在日時から準備回復する時間を分で得る。最大回復量に満たない時は最大回復量になるまでの残り時間
    public static string GetNextGpTime( this WorkData.User.UserWork user )
    {
        DateTime checkDt = WTTime.GetNowJST();
        // Uses the minutes:seconds format with two digits each, e.g. 03:00.
        return GetNextGpTime( user, checkDt, "{0:D2}:{1:D2}" );
    }
   
    // 指定日時から準備回復する時間を分で得る。
    public static string GetNextGpTime( this WorkData.User.UserWork user, DateTime checkDt, string format="{0:D2}:{1:D2}" )
    {
        int min, sec;

        GetNextGpTime(user,checkDt, out min, out sec );

        return String.Format( format, min, sec );
    }
    
    // 指定日時から準備回復する時間(分,秒)を得る。
    public static void GetNextGpTime( this WorkData.User.UserWork user, DateTime checkDt, out int min, out int sec )
    {
        uint gp    = user.GetNowGp(checkDt);
        uint max   = user.GpMax;
        var diffTs = checkDt - user.CachedGpLastUpdatedDt();

        // Seconds left in the current interval, e.g. 1020 seconds elapsed leaves 1020 % 300 = 120,
        // so 180 remain, giving min 3, sec 0. An exact multiple of 300 gives a full 300.
        int nextSec=  GP_RECOVERY_INTERVAL_SEC - (int)(diffTs.TotalSeconds % GP_RECOVERY_INTERVAL_SEC);
        

        min = nextSec / 60;
        sec = nextSec % 60;
        // At or above max no point is pending, so 00:00 is reported regardless of elapsed time.
        if (nextSec < 0 || max <= gp)
        {
            min = 0;
            sec = 0;
        }
    }



    //////////////////////////////////
    // Bp 取得系
    //////////////////////////////////
    // 最大値を返す
    public static uint GetMaxBp( this WorkData.User.UserWork user )
    {
        return user.BpMax;
    }
    // 最大値を返す
    public static uint GetRecoveryMaxBp( this WorkData.User.UserWork user )
    {
        // BP cap is one below BpMax; the guard makes BpMax 0 return 0 instead of wrapping the
        // unsigned subtraction.
        return GetMaxBp(user) > 0 ? GetMaxBp(user) -1 : 0 ;
    }
    // 現在日時時点で有効なBP値を得る
    public static uint GetNowBp( this WorkData.User.UserWork user )
    {
        DateTime checkDt = WTTime.GetNowJST();

        return GetNowBp( user, checkDt );
    }

    // 指定日時時点で有効なBP値を得る
    public static uint GetNowBp( this WorkData.User.UserWork user, DateTime checkDt )
    {
        uint bp    = user.BpLastUpdated;
        uint max   = user.BpMax;
        var diffTs = checkDt - user.CachedBpLastUpdatedDt();

        // Example: 95 minutes is 5700 seconds, and 5700 / 1800 = 3.16, so 3 points are added.
        int addPoint  = (int)(diffTs.TotalSeconds / BP_RECOVERY_INTERVAL_SEC);
        if ( addPoint > 0 && bp < max )
        {
            bp = Util.Clamp( bp + ( uint )addPoint, max );
        }
        return bp;
    }
    // 現在日時時点で回復する時間を得る。最大回復量に満たない時は最大回復量になるまでの残り時間。
    public static string GetNextBpTime( this WorkData.User.UserWork user )
    {
        DateTime nowDt = WTTime.GetNowJST();

        return GetNextBpTime( user, nowDt );
    }
   
    // 現在日時から準備回復する時間を得る。
    public static string GetNextBpTime( this WorkData.User.UserWork user, DateTime checkDt )
    {
        int min, sec;

        GetNextBpTime(user,checkDt, out min, out sec );

        return String.Format( "{0:D2}:{1:D2}", min, sec );
    }
    
    // 現在日時から準備回復する時間(分,秒)を得る。
    public static void GetNextBpTime( this WorkData.User.UserWork user, DateTime checkDt, out int min, out int sec )
    {
        uint bp    = user.GetNowBp(checkDt);
        uint max   = user.BpMax;
        var diffTs = checkDt - user.CachedBpLastUpdatedDt();

        // Example: 5700 % 1800 = 300, so 1500 seconds remain, which is min 25, sec 0.
        int nextSec=  BP_RECOVERY_INTERVAL_SEC - (int)(diffTs.TotalSeconds % BP_RECOVERY_INTERVAL_SEC);
        

        min = nextSec / 60;
        sec = nextSec % 60;
        if (nextSec < 0 || max <= bp)
        {
            min = 0;
            sec = 0;
        }
    }


    //////////////////////////////////
    // カードのデッキ取得系
    //////////////////////////////////
    // カード情報から、デッキのポジションを得る(最初に見つけたものを返す)
    public static Constants.Card.CATEGORY GetCardCategoryInDeck( this WorkData.User.UserWork user, ulong userCardId )
    {
        // Starts as RESERVE, so id 0 or a card in no deck reports RESERVE. A card found in a deck
        // takes that deck's category; MAIN stops the scan, while other categories can be
        // overwritten by later decks.
        Constants.Card.CATEGORY category = Constants.Card.CATEGORY.RESERVE;

        if ( userCardId != 0 )
        {
            foreach ( var deck in user.Decks )
            {
                Constants.Card.CATEGORY inCategory = deck.GetCardCategory( userCardId );

                if ( inCategory != Constants.Card.CATEGORY.NONE )
                {
                    category = inCategory;
                    if ( inCategory == Constants.Card.CATEGORY.MAIN )
                    {
                        break;
                    }
                }
            }
        }

        return category;
    }

    //----------------------
    //  カードの所持枚数の取得
    //----------------------
    //　指定のカードを所持している枚数を返す。
    public static int GetTargetCardIdCardNum( this WorkData.User.UserWork user, uint cardId )
    {
        // Id 0 counts as no card; otherwise each owned card with exactly this CardId is counted.
        if ( cardId == 0 )
        {
            return 0;
        }
        int num = 0;

        foreach ( var card in user.Cards )
        {
            if ( cardId == card.CardId )
            {
                ++num;
            }
        }
        return num;
    }
    //　指定のカードを所持している枚数を返す。
    public static int GetLimitBreakSameCardNum( this WorkData.User.UserWork user, uint cardId )
    {

        if ( cardId == 0 )
        {
            return 0;
        }


        // The target's master row decides the matching rule below; id 0 never reaches this lookup.
        var targetMstCard = MasterData.Card[ cardId ];

        int num = 0;

        foreach ( var checkCard in user.Cards )
        {
            // IsSameCard filters first. A glory target then counts only glory cards, while a
            // non-glory target counts glory cards plus cards of its own series.
            if( ! Card.IsSameCard( cardId, checkCard.CardId ) ) continue;
 
            var checkMstCard = MasterData.Card[ checkCard.CardId ];

            
            if( targetMstCard.IsGlory )
            {
                if( checkMstCard.IsGlory ) ++num;
            }
            else
            {
                // 本来なら「栄光のカードをベースで作ることは出来ない」が念のため
                if( checkMstCard.IsGlory || targetMstCard.CardSeriesId == checkMstCard.CardSeriesId ) ++num;
            }

        }



        return num;
    }

    public static bool IsLimitBreakable( this WorkData.User.UserWork user, uint cardId )
    {
        if ( cardId == 0 )
        {
            return false;
        }

        // More than one matching owned card is required, e.g. two same-series copies return true
        // and a single copy returns false.
        int num = user.GetLimitBreakSameCardNum( cardId );

        return num > 1;
    }

    public static bool IsLimitBreakable( this WorkData.User.UserWork user, ulong userCardId )
    {
        if ( userCardId == 0 )
        {
            return false;
        }

        // Resolves the owned card by its user card id, then checks by its master card id; user
        // card id 0 returns false before the lookup.
        var card = user.Cards[ userCardId ];

        return user.IsLimitBreakable( card.CardId );
    }

}
