/*
 * One selectable colour swatch. init stores the master colour id and tints the icon from its RGBA,
 * while the owning setting screen wires the button and toggles _objSelectFlame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMainColorInfo : MonoBehaviour {
    public Image		_imgColorIcon;
	public GameObject	_objSelectFlame;
	public Button		_btnSelectColor;
	
	public int			_colorId;
	
	void Start() {
	}
	
	void Update() {
	    
	}
	
	public void init(int colorId) {
		_colorId		= colorId;
		
		//パラメータセット
        Ws.MasterUniformColor mstUniformColor	= Ws.MasterData.UniformColor[_colorId];
		// Each byte channel is scaled to Unity's 0–1 range, so 128 becomes about 0.502.
		float rValue							= ((float)mstUniformColor.ColorR / 255);
		float gValue							= ((float)mstUniformColor.ColorG / 255);
		float bValue							= ((float)mstUniformColor.ColorB / 255);
		float aValue							= ((float)mstUniformColor.ColorA / 255);
        _imgColorIcon.color = new Color(rValue, gValue, bValue, aValue);
		
		//Imgを更新する為に一度非表示⇒表示にする
		_imgColorIcon.gameObject.SetActive(false);
		_imgColorIcon.gameObject.SetActive(true);
	}
}
