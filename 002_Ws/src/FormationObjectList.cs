/*
 * Declares a serializable table from uint keys to GameObjects, held by a component so it can be
 * set in the inspector.
 */
using Serialize;
using UnityEngine;
[System.Serializable]
public class FormationDictionary : TableBase<uint, GameObject, FormationDictionaryPair>{}

[System.Serializable]
public class FormationDictionaryPair : KeyAndValue<uint, GameObject>{}
public class FormationObjectList : MonoBehaviour
{
	//MainからObject をぶら下げる
	public FormationDictionary _dicFormation;

}
