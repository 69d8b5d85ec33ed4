/*
 * Once the label's TextReplace key resolves to non-empty text, widens the layout group's spacing
 * by the text length and requests a layout rebuild. Update retries each frame until then, and
 * afterwards does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAndHorizontalLineObj : MonoBehaviour {

	[SerializeField]
	private HorizontalLayoutGroup _layoutGroup = null;
	[SerializeField]
	private Text _labelText = null;
	private bool _setting = false;

	private void Update(){
		if( !_setting && _labelText != null ){
			TextReplace replace = _labelText.GetComponent< TextReplace >();
			if( replace == null || string.IsNullOrEmpty( replace.TextKey ) ){
				return;
			}
			string setText = Ws.TextResources.GetText( replace.TextKey );
			if( string.IsNullOrEmpty( setText ) || setText.Length == 0 ){
				return;
			}
			int length = setText.Length;
			// Spacing is five units per character plus five, so a 4-character label gives a
			// spacing of 25.
			_layoutGroup.spacing = ( length * 5 ) + 5;
			LayoutRebuilder.MarkLayoutForRebuild( GetComponent< RectTransform >() );
			_setting = true;
		}
	}

}
