/*
 * Serializable skill entry holding its ID and name, plus a rank and category taken from the
 * special-skill definitions.
 */
using UnityEngine;
using System;
using SPSKILL = CSDEF.SPSKILL;

namespace match.data
{
    /// <summary>
    /// スキルデータ.
    /// </summary>
    [Serializable]
    internal struct MatchSkillData
    {
        public SkillID ID;
        public string SkillName;
        public SPSKILL.RANK Rank;
        public SPSKILL.CATEGORY Category;
    }
}
