/*
 * Reports Google Play achievement progress computed from master data and the player's work data.
 * Report walks every achievement master id and skips ids outside the requested category. For each
 * remaining id it sends the Android achievement id from GetId and a 0–100 progress from
 * GetProgress to GooglePlayGamesManager. GetProgress chooses the current value by category: user
 * level, the matching Road to Glory stage, or the best VS stadium rank. GetProgressValue turns
 * that value into a percentage of the master's Norma.
 */
using System;
using System.Linq;
using UnityEngine;
using Ws.WorkData;
using Ws.WorkData.Mode.RoadToGlory;
using Ws.WorkData.Mode.Vs;

namespace Ws {
  public class AchievementManager {

    private static AchievementManager _Instance = null;
    
    public AchievementManager() {
    }

    /// <summary>
    /// AchievementManagerを取得
    /// </summary>
    /// <returns>AchievementManager</returns>
    public static AchievementManager GetInstance() {
      // Created on the first call and reused afterwards.
      if( _Instance == null ) {
        _Instance = new AchievementManager();
      }
      return _Instance;
    }
    
    /// <summary>
    /// 実績を報告する
    /// </summary>
    /// <param name="category">実績カテゴリ</param>
    public void Report( Constants.Achievement.CATEGORY category ) {
      //全データを参照して引数で渡ってきた該当カテゴリの実績を報告します
      foreach ( int masterId in MasterData.Achievement.GetKeys() ) {
        // CATEGORY.NONE acts as a wildcard, so every achievement is reported.
        if ( category != Constants.Achievement.CATEGORY.NONE ) {
          if( MasterData.Achievement[ masterId ].Category != (int)category ) {
            continue;
          }
        }

        string id = GetId( masterId );
        float progress = GetProgress( masterId );

        Debug.Log ( "[Achievement] id:" + masterId + ", Progress:" + progress );
        
        GooglePlayGamesManager.Instance.ReportAchievement( id, progress );
      }
    } 
    
    /// <summary>
    /// DataId
    /// </summary>
    /// <param name="id">MasterDataId</param>
    /// <returns>DataId</returns>
    private string GetId( int id )
    {
      string returnValue = string.Empty;
      returnValue = MasterData.Achievement[ id ].AndroidAchievementId;
      return returnValue;
    }

    /// <summary>
    /// 達成度
    /// </summary>
    /// <param name="id">MasterDataId</param>
    /// <returns>達成度</returns>
    private float GetProgress( int id )
    {
      float returnValue = 0.0f;
      MasterAchievement master = MasterData.Achievement[ id ];
      // Categories without a case here report 0.
      switch ( (Constants.Achievement.CATEGORY)master.Category ) {
      case Constants.Achievement.CATEGORY.LEVEL_USER://プロフィール Lv.
        returnValue = GetProgressValue ( (int)Work.User.Level, master.Norma, master.UseProgress );
        break;
      case Constants.Achievement.CATEGORY.RTG_STAGE: //ロードトゥザグローリー
        StageWork rtg = Work.Mode.RoadToGlory.Stages.Where(
          stg => { return stg.StageId == master.Norma; } ).FirstOrDefault ();
        // The query matches StageId against Norma, so the value is either Norma itself (stage
        // present) or 0, which makes this category all-or-nothing even in progress-bar mode.
        returnValue = GetProgressValue ( (int)(rtg != null ? rtg.StageId : 0 ), master.Norma, master.UseProgress );
        break;
      case Constants.Achievement.CATEGORY.VS_STAGE: //VaSスタジアム
        returnValue = GetProgressValue ( (int)Work.Mode.Vs.User.BestVsStadiumRank, master.Norma, master.UseProgress );
        break;
      }
      return returnValue;
    }

    /// <summary>
    /// 達成度計算
    /// </summary>
    /// <param name="now">達成数</param>
    /// <param name="norma">ノルマ</param>
    /// <param name="isPregress">プログレスバーならtrue</param>
    /// <returns>達成率</returns>
    private float GetProgressValue( int now, int norma, bool isPregress )
    {
      float returnValue = 0.0f;
      if ( isPregress ) { //パーセンテージで
        // Example: now 15 with norma 20 gives 75; now 30 gives 150, which the clamp below lowers
        // to 100.
        returnValue = ( ( float )now / ( float )norma ) * 100.0f;
      } else { //概念的
        // Non-progress achievements jump from 0 straight to 100 once now reaches norma.
        if ( norma <= now ) {
          returnValue = 100.0f;
        }
      }
      returnValue = Mathf.Clamp( returnValue, 0.0f, 100.0f );
      return returnValue;
    } 
  }
}
