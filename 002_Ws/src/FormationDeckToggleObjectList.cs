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
public class FormationDeckToggleDictionary : TableBase<uint, GameObject, FormationDeckToggleDictionaryPair> { }

[System.Serializable]
public class FormationDeckToggleDictionaryPair : KeyAndValue<uint, GameObject> { }

//---------------------------------------------------------------------------------------------------
/* 대표덱 종류에 따른 토글 오브젝트 List */
//---------------------------------------------------------------------------------------------------
public class FormationDeckToggleObjectList : MonoBehaviour
{
    /// <summary>
    /// The table is filled in the Inspector, and the component declares no methods, so it only
    /// carries this data.
    /// </summary>
    [SerializeField]
    public FormationDeckToggleDictionary _dicDeckToggleFormation; 
}
