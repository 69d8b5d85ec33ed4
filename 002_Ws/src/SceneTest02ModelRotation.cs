/*
 * Endless scroll with a spinning model. Each scroll change wraps the content's x into ±500 by
 * shifting it 1000. It also turns the model about Y by up to 30 degrees, scaled by the horizontal
 * velocity divided by 1024.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneTest02ModelRotation : MonoBehaviour
{
	private const float	LOOP_X = 500.0f;
	private const float	UNIT_RY = 30.0f;

	private ScrollRect	scroll;

	public GameObject	model;

	void Start()
	{
		scroll = GetComponent<ScrollRect>();
	}

	/** スクロール値が変更された時の対応 */
	public void OnValueChanged( Vector2 vec)
	{

		//初期所属位置から+-500xの範囲外は遷移。これで無制限ループが可能に。
		float	posx = scroll.content.anchoredPosition.x;
		if( posx < -LOOP_X)
		{
			posx += (LOOP_X * 2.0f);
		}
		else if( posx > LOOP_X)
		{
			posx -= (LOOP_X * 2.0f);
		}

		scroll.content.anchoredPosition = new Vector2( posx, 0.0f);


		//モデルの場合はスクロール量に応じて回転させる
		if( model)
		{
			float	velx = scroll.velocity.x;
			// E.g. velocity 512 gives a rate of 0.5 and a 15-degree turn, opposite in sign to the
			// velocity.
			float	ratex = Mathf.Clamp( velx / 1024.0f, -1.0f, 1.0f);

			float	currentRY = model.transform.eulerAngles.y;
			currentRY -= ratex * UNIT_RY;
			if( currentRY < 0.0f)
			{
				currentRY += 360.0f;
			}
			else if( currentRY > 360.0f)
			{
				currentRY -= 360.0f;
			}
			
			model.transform.eulerAngles = new Vector3( 0.0f, currentRY, 0.0f);
		}
	}
}
