/*
 * Shows a text label whose background image is visible only while the text is non-empty; Start
 * applies the same rule to the inspector text.
 */
using UnityEngine;
using UnityEngine.UI;


public class PreferredBadge : MonoBehaviour {

    [SerializeField]
    Image _image;
    [SerializeField]
    Text _text;


    public string Text {
        get {
            return _text.text;
        }
        set {
            _text.text = value;
            _image.enabled = !string.IsNullOrEmpty(value);
        }
    }

    private void Start() {
        _image.enabled = !string.IsNullOrEmpty(_text.text);
    }
}
