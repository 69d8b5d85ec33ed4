using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// color_r(uint)	R
    /// color_g(uint)	G
    /// color_b(uint)	B
    /// color_a(uint)	A
    /// font_color_r(uint)	フォントR
    /// font_color_g(uint)	フォントG
    /// font_color_b(uint)	フォントB
    ///font_color_a(uint)	フォントA
    ///</summary>
    [Serializable]
    public class MasterUniformColor : MasterBase
    {
        /// <summary>
        /// Uniform colour record storing fill and font RGBA as separate uint columns.
        /// </summary>
        public MasterUniformColor()
        {
            // Table name matches the class name, as MasterDataAccessor enumeration requires.
            MsName = "MasterUniformColor";
        }

        ///<summary>R</summary>
        public uint ColorR => MasterData.Manager.Data.GetUint(MsName, idKey, "color_r");

        ///<summary>G</summary>
        public uint ColorG => MasterData.Manager.Data.GetUint(MsName, idKey, "color_g");

        ///<summary>B</summary>
        public uint ColorB => MasterData.Manager.Data.GetUint(MsName, idKey, "color_b");

        ///<summary>A</summary>
        public uint ColorA => MasterData.Manager.Data.GetUint(MsName, idKey, "color_a");

        ///<summary>フォントR</summary>
        public uint FontColorR => MasterData.Manager.Data.GetUint(MsName, idKey, "font_color_r");

        ///<summary>フォントG</summary>
        public uint FontColorG => MasterData.Manager.Data.GetUint(MsName, idKey, "font_color_g");

        ///<summary>フォントB</summary>
        public uint FontColorB => MasterData.Manager.Data.GetUint(MsName, idKey, "font_color_b");

        ///<summary>フォントA</summary>
        public uint FontColorA => MasterData.Manager.Data.GetUint(MsName, idKey, "font_color_a");

    }
}
