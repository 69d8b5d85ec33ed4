/*
 * Describes which stadium to build: its ID, day or night, optional billboard texture and pitch
 * material names, and two audience entries.
 */
using System;
using UnityEngine;

namespace model3d
{
    /// <summary>
    /// スタジアムモデルコンフィグ
    /// </summary>
    [CreateAssetMenu(fileName = "new - StadiumModelConfig", menuName = "Wscs/Model3D/設定/スタジアムモデル")]
    sealed class StadiumModelConfig : Model3DConfig
    {
        public string StadiumID;        // スタジアムのID
        public CSDEF.MATCH3D.PERIOD_OF_TIME PeriodOfTime;       // 昼夜
        public string BillboardTexture;     // 電光掲示板の画像
        public string PitchMaterial;        // 芝生のマテリアル
        public StadiumAudienceConfig[] Audience;    // 観客

        /// <summary>
        /// These defaults also fill a fresh CreateInstance, which StadiumModel uses when given no
        /// config: stadium st029 by day, no billboard or pitch override, and two empty audience
        /// entries.
        /// </summary>
        StadiumModelConfig()
        {
            StadiumID = "st029";
            PeriodOfTime = CSDEF.MATCH3D.PERIOD_OF_TIME.DAY;
            BillboardTexture = String.Empty;
            PitchMaterial = String.Empty;
            Audience = new StadiumAudienceConfig[2];
            Audience[0].Volume = 0;
            Audience[0].Kind = String.Empty;
            Audience[1].Volume = 0;
            Audience[1].Kind = String.Empty;
        }
    }
}
