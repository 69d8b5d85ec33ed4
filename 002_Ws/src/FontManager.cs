/*
 * Sets the font of UI Text components to the font listed for the saved language, loaded from
 * Resources and cached in static fields. ReplaceFont applies it to every Text object Unity has
 * loaded, and ReplaceTargetObject applies it to one object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontManager : MonoBehaviour {

	static private string useFont = "Arial" ;//default.

	static private Font font = null ;

	/// <summary>
	/// Indexed by the saved language value cast to int, so that value must lie in 0..5; entries 0
	/// and 1 name the same font.
	/// </summary>
	static private string[] baseFont = new string[]{"T3NOWGB_002",
													"T3NOWGB_002",
													"DINNextLTPro-Regular",
													"FOTK-YDGothic140",
													"DFGB_H7" ,
													"DFT_B7" } ;

	void Start () {
	
	}
	
	public static bool ReplaceFont(){

		return replaceFont( baseFont[(int)Ws.LocalSaveData.LoadLanguage() ] ) ;
	}


	public static bool ReplaceTargetObject( GameObject textObject ){
		
		string baseFontStr = baseFont[(int)Ws.LocalSaveData.LoadLanguage() ] ;

		// A cached font whose name differs from the current language's font is unloaded, so only
		// one font stays cached.
		if( font != null && !baseFontStr.Equals( useFont ) ){
			Resources.UnloadAsset(font) ;
			font = null ;
		}

		// The font is loaded before the target is checked, so a null or Text-less object still
		// refreshes the cache; if loading fails, entry 1 is tried next.
		if( font == null ){
			font = loadFont( baseFontStr ) ;

			if( font == null ){
				baseFontStr = baseFont[1] ;
				font = loadFont( baseFontStr ) ;
				if( font == null ){
					return false;
				}
			}
		}


		if( textObject == null ){
			return false;
		}

		Text textComponent = textObject.GetComponent<Text>() ;
		if( textComponent == null ){
			return false;
		}

		textComponent.font = font ;

		return true;
	}

	static private bool replaceFont( string fontName ){

		if( ! fontName.Equals( useFont ) ){
			font = loadFont( fontName ) ;
		}


		if( font == null ){
			return false;
		}

		Text[] texts = Resources.FindObjectsOfTypeAll(typeof(Text)) as Text[];
		foreach (Text text in texts)
		{
			text.font = font ;
		}
		
		return true;
	}

	static private Font loadFont( string fontName ){
		Font loadFont = null ;

		// Only "Arial" comes from Unity's built-in resources, and useFont changes only when
		// loading succeeds.
		if( fontName.Equals( "Arial" ) ){
			loadFont = Resources.GetBuiltinResource(typeof(Font), fontName + ".ttf") as Font ;
		}
		else{
			loadFont = Resources.Load<Font>("Font/"+fontName);
		}

		if( loadFont == null ){
			Debug.LogError( "Font [ " + fontName + " ] is not found." ) ;
		}
		else{
			useFont = fontName ;
		}

		return loadFont ;
	}

}
