/*
 * Activates only the entry of _objectList whose index equals Value and deactivates all the others.
 * A value of -1, or any index out of range, hides every entry, and null entries are skipped. The
 * state is applied again on Start.
 */
using UnityEngine;

public class ObjectSelecter : MonoBehaviour {
	[SerializeField] GameObject[] _objectList = new GameObject[0];

	/// <summary>
	/// Starting at -1 means every listed object is hidden until a value is assigned.
	/// </summary>
	int _value = -1;

	public int Value { // 表示を変更するセット関数
		get{ return _value; }
		set{
			_value = value;
			updateValue();
		}
	}

	private void updateValue(){
		for(int i = 0; i < _objectList.Length; i++ ){ // 管理対象分ループ
			GameObject go = _objectList[i];
			if( go != null ){ // インスペクタ上でリストにNullが入っているとエラーになるので修正
				go.SetActive( i == _value ); // 指定値と同じであればActiveを有効化する
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		updateValue(); // スタート時点で一旦初期化する
	}
}
