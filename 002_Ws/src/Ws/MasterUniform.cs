/*
 * Handle onto one MasterUniform row: a package id, team id, tournament name, keeper flag, shirt
 * number, name, assembly file names for outfield and GK, and custom uniform and socks flags. Only
 * UniformName is read with GetStrByStringMaster; the other strings, including the assembly file
 * names, come back raw from GetStr.
 */
using System;
using UnityEngine;

namespace Ws
{
    ///<summary>
    /// カラム
    /// id(int)	ID
    /// uniform_package_id(string)	ユニフォームパッケージID
    /// pes_team_id(uint)	PESチームID
    /// tournament_name(string)	大会名(内部用)
    /// is_keeper(bool)	GKフラグ
    /// uniform_no(uint)	背番号
    /// uniform_name(string)	ネーム
    /// is_custom_uniform(bool)	ユニフォームか
    ///is_custom_socks(bool)	ストッキングか
    ///</summary>
    [Serializable]
    public class MasterUniform : MasterBase
    {
        /// <summary>
        /// The parameterless constructor is needed by the accessor's new() constraint.
        /// </summary>
        public MasterUniform()
        {
            // This name equals the class name, so the accessor's enumeration and the column reads
            // target the same table.
            MsName = "MasterUniform";
        }

        ///<summary>ユニフォームパッケージID</summary>
        public string UniformPackageId => MasterData.Manager.Data.GetStr(MsName, idKey, "uniform_package_id");

        ///<summary>PESチームID</summary>
        public uint PesTeamId => MasterData.Manager.Data.GetUint(MsName, idKey, "pes_team_id");

        ///<summary>大会名(内部用)</summary>
        public string TournamentName => MasterData.Manager.Data.GetStr(MsName, idKey, "tournament_name");

        ///<summary>GKフラグ</summary>
        public bool IsKeeper => MasterData.Manager.Data.GetBool(MsName, idKey, "is_keeper");

        ///<summary>背番号</summary>
        public uint UniformNo => MasterData.Manager.Data.GetUint(MsName, idKey, "uniform_no");

        ///<summary>ネーム</summary>
        public string UniformName => MasterData.Manager.Data.GetStrByStringMaster(MsName, idKey, "uniform_name");

        ///<summary>ユニフォームか</summary>
        public bool IsCustomUniform => MasterData.Manager.Data.GetBool(MsName, idKey, "is_custom_uniform");

        ///<summary>組み立てファイル</summary>
        public string AssemblyFile => MasterData.Manager.Data.GetStr(MsName, idKey, "assembly_file");

        ///<summary>組み立てファイル(GK)</summary>
        public string AssemblyFileGk => MasterData.Manager.Data.GetStr(MsName, idKey, "assembly_file_gk");

        ///<summary>ストッキングか</summary>
        public bool IsCustomSocks => MasterData.Manager.Data.GetBool(MsName, idKey, "is_custom_socks");

    }
}
