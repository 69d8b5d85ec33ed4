/*
 * Declares a serializable table from uint keys to position GameObjects, held by a component so it
 * can be set in the inspector.
 */
using Serialize;
using UnityEngine;
[System.Serializable]
public class FormationPositionDictionary : TableBase<uint, GameObject, FormationPositionDictionaryPair>{}

[System.Serializable]
public class FormationPositionDictionaryPair : KeyAndValue<uint, GameObject>{}

public class FormationPositionObjectList : MonoBehaviour
{
	//MainからObject をぶら下げる
	public FormationPositionDictionary _dicPositionFormation;
}
