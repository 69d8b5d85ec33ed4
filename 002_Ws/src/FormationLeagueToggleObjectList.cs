/*
 * Declares a component that holds one serialized table, in which each entry pairs a uint key with
 * a GameObject; closed subclasses of the generic table and pair types give that table a concrete
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Serialize;

[System.Serializable]
public class FormationLeagueToggleDictionary : TableBase<uint, GameObject, FormationLeagueToggleDictionaryPair> { }

[System.Serializable]
public class FormationLeagueToggleDictionaryPair : KeyAndValue<uint, GameObject> { }

//---------------------------------------------------------------------------------------------------
/* 리그별 진형 토글 오브젝트 List */
//---------------------------------------------------------------------------------------------------
public class FormationLeagueToggleObjectList : MonoBehaviour
{
    /// <summary>
    /// The table is assigned in the Inspector, and the component declares no methods of its own, so
    /// it only carries this data.
    /// </summary>
    [SerializeField]
    public FormationLeagueToggleDictionary _dicLeagueToggleFormation;
}
