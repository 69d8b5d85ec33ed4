/*
 * Exposes the label of its Text component as a string property.
 */
using UnityEngine;
using UnityEngine.UI;


public class PreferredCampaign : MonoBehaviour {

    [SerializeField]
    Text _textObj;

    public string Text{
        get {
            return _textObj.text;
        }
        set {
            _textObj.text = value;
        }
    }
}
