/*
 * Keeps the review-prompt state in a serializable record saved through Ws.LocalSaveData and
 * decides whether the prompt may show. Every manager method loads the record, uses a fresh default
 * when none is saved, and writes it back after a change. IsDisp allows the prompt only when more
 * than TIME_SPAN_DAY days have passed since the review date and the running count has reached a
 * threshold chosen from the number of recorded reviews.
 */
using System;
using UnityEngine;

namespace Review
{
    [Serializable]
    public class SRLocalData
    {
        public DateTime _DateReview = DateTime.MinValue;	// レビューした or 「今後2度と表示しない」ボタンをタップした日時
        public uint _CntReview = 0; // レビューした or 「今後2度と表示しない」ボタンをタップした回数
        public uint _CntNow		= 0; // 現在まで通算用
    }

    public class SRLocalDataManager
    {
        #region インスタンス生成メソッド

        /// <summary>
        /// Created on the first call and reused afterwards; the manager holds no data of its own.
        /// </summary>
        public static SRLocalDataManager GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = new SRLocalDataManager();
            }

            return _Instance;
        }

        #endregion

        #region public メソッド

		/// <summary>
        /// レビューをした or 「今後2度と表示しない」ボタンをタップした日時 を更新する
		/// </summary>
		/// <param name="date"></param>
        public void UpdateDateReview( DateTime date )
        {
            SRLocalData local = Ws.LocalSaveData.LoadSRLocalData();
			if ( local == null )
			{
				local = new SRLocalData();
			}

			local._DateReview = date;

			Ws.LocalSaveData.SaveSRLocalData( local );
        }

		/// <summary>
        /// _CntReview を初期化する
		/// </summary>
		/// <param name="cntReview"></param>
        public void UpdateCntReview( uint cntReview )
        {
            SRLocalData local = Ws.LocalSaveData.LoadSRLocalData();
			if ( local == null )
			{
				local = new SRLocalData();
			}

			local._CntReview = cntReview;

			Ws.LocalSaveData.SaveSRLocalData( local );
        }

		/// <summary>
        /// _CntNow に指定した値を足す（現在までの通算用）
		/// </summary>
		/// <param name="cnt"></param>
		public void AddCntNow( uint cnt )
		{
			SRLocalData local = Ws.LocalSaveData.LoadSRLocalData();
			if ( local == null )
			{
				local = new SRLocalData();
			}

			local._CntNow += cnt;

			Ws.LocalSaveData.SaveSRLocalData( local );
        }

		public uint GetCntNow()
        {
            SRLocalData local = Ws.LocalSaveData.LoadSRLocalData();
			if ( local == null )
			{
				local = new SRLocalData();
			}
			return local._CntNow;
        }

		/// <summary>
        /// レビューを表示してよいかどうかを調らべる
		/// </summary>
		public bool IsDisp()
		{
			SRLocalData local = Ws.LocalSaveData.LoadSRLocalData();
			if ( local == null )
			{
				local = new SRLocalData();
			}
			Debug.Log("Review info:" + local._DateReview.ToString() + "," + local._CntReview.ToString() + ("," + local._CntNow.ToString()));
			// 期間判定
			if ( Ws.WTTime.GetNowJST() <= local._DateReview.AddDays((double)Define.TIME_SPAN_DAY) )
			{
				// 期間内
				return false;
			}

            // どの回数分かを求める
            uint typeCnt = 0;
            // Finds the first step i whose threshold 2 + 9*i exceeds the review count. With
            // _CntReview 5, i = 0 fails (threshold 2) and i = 1 stops the loop, so the threshold
            // becomes 11. If no step up to 999 qualifies, typeCnt stays 999.
            for (uint i = 0; i < 1000; i++)
            {
                typeCnt = i;

				// 回数判定
				if ( local._CntReview < GetCntValue( i ) )
				{
					// 表示
					break;
				}
			}

            // With _CntReview 0 the threshold is 2, so the prompt needs a _CntNow of at least 2.
            if (local._CntNow < GetCntValue(typeCnt))
            {
                return false;
            }

			return true;
		}

        #endregion
        #region private メソッド
		private uint GetCntValue( uint n )
		{
			return Define.CNT_A + Define.CNT_D * n;
		}

        #endregion

        #region // デバッグメニュー用
        public void ResetDateReview()
        {
            // DateTime.MinValue puts the review date far in the past, so the period check in
            // IsDisp passes.
            UpdateDateReview( DateTime.MinValue );
        }

		public void ResetAll()
        {
            Ws.LocalSaveData.SaveSRLocalData( new SRLocalData() );
        }
        #endregion

        #region private variables

        /// <summary> 唯一のインスタンス </summary>
        private static SRLocalDataManager _Instance = null;

        #endregion
    }
}
