/*
 * One uniform-or-socks entry. initUniform or initSocks stores the id and shows only the matching
 * base object, while the owner reads the ids, icons, frame and button.
 */
using UnityEngine;
using UnityEngine.UI;
using Ws;

public class TutorialMainUniSocksInfo : MonoBehaviour {
    public GameObject	_objUniformBase;
	public GameObject	_objSocksBase;
    public Image		_imgUniSocksIconMain;
	public Image		_imgUniSocksIconSub;
	public GameObject	_objSelectFlame;
	public Button		_btnSelectUniSocks;
	
	public int			_uniformId;
	public int			_socksId;
	
	void Start() {
	}
	
	void Update() {
	    
	}
	
	public void initUniform(int uniformId) {
		_uniformId	= uniformId;
		
		_objUniformBase.SetActive(true);
		_objSocksBase.SetActive(false);
	}

	public void initSocks(int socksId) {
		_socksId	= socksId;
		
		_objUniformBase.SetActive(false);
		_objSocksBase.SetActive(true);
	}
}
