using System;
#if ENABLE_MONO
#endif
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Ws {
    /// <summary>
    /// マスタ管理クラス
    /// </summary>
    [System.Serializable]
    public class MasterCardAppearance : MasterBase {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterCardAppearance()
        {
            MsName = "MasterCardAppearance";
        }

        #region プロパティ
        
        /// <summary>
        /// リンクPESID
        /// </summary>
		public uint PesPlayerId{ get{ return MasterData.Manager.Data.GetUint(MsName, idKey, "pes_player_id", 0);}}
 
        /// <summary>
        /// 顔アタッチパッケージ
        /// </summary>
		public string FacePkg{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "face_pkg", string.Empty);}}
 
        /// <summary>
        /// スパイクアタッチパッケージ
        /// </summary>
		public string SpikePkg{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "spike_pkg", string.Empty);}}
 
        /// <summary>
        /// スパイクID
        /// </summary>
		public string SpikeId{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "spike_id", string.Empty);}}
 
        /// <summary>
        /// フェイスエディット情報を利用する
        /// </summary>
		public bool UseEditFace{ get{ return MasterData.Manager.Data.GetBool(MsName, idKey, "use_edit_face", false);}}
 
        /// <summary>
        /// 背景モンタージュ
        /// </summary>
		public string Montage{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "montage", string.Empty);}}
 
        /// <summary>
        /// 後ろ髪形状
        /// </summary>
		public string HairShape{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_shape", string.Empty);}}
 
        /// <summary>
        /// 後ろ髪の長さ
        /// </summary>
		public string HairLength{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_length", string.Empty);}}
 
        /// <summary>
        /// 髪の種別
        /// </summary>
		public string HairKind{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_kind", string.Empty);}}
 
        /// <summary>
        /// 前髪形状
        /// </summary>
		public string HairShapeFront{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_shape_front", string.Empty);}}
 
        /// <summary>
        /// 分け目
        /// </summary>
		public int HairParting{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "hair_parting", 0);}}
 
        /// <summary>
        /// 生え際形状
        /// </summary>
		public string HairlineShape{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hairline_shape", string.Empty);}}
 
        /// <summary>
        /// 生え際
        /// </summary>
		public string Hairline{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hairline", string.Empty);}}
 
        /// <summary>
        /// 横髪形状
        /// </summary>
		public string HairShapeSide{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_shape_side", string.Empty);}}
 
        /// <summary>
        /// 横髪の刈り方
        /// </summary>
		public string HairCutting{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_cutting", string.Empty);}}
 
        /// <summary>
        /// 肌色
        /// </summary>
		public int Skin{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "skin", 0);}}
 
        /// <summary>
        /// 袖形状
        /// </summary>
		public int Sleeve{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "sleeve", 0);}}
 
        /// <summary>
        /// 背番号の色合いのコードの値を指定
        /// </summary>
		public string HairNo{ get{ return MasterData.Manager.Data.GetStr(MsName, idKey, "hair_no", string.Empty);}}
 
        /// <summary>
        /// アクセサリの有無をtrue,falseで指定
        /// </summary>
		public bool HairAcce{ get{ return MasterData.Manager.Data.GetBool(MsName, idKey, "hair_acce", false);}}
 
        /// <summary>
        /// 毛色の色指定
        /// </summary>
		public int HairR{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "hair_r", 0);}}
 
        /// <summary>
        /// 毛色の色指定
        /// </summary>
		public int HairG{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "hair_g", 0);}}
 
        /// <summary>
        /// 毛色の色指定
        /// </summary>
		public int HairB{ get{ return MasterData.Manager.Data.GetInt(MsName, idKey, "hair_b", 0);}}
        #endregion

    }
}
