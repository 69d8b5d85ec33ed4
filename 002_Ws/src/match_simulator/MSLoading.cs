/*
 * Animates eight loading dots. Every 10 frames the next dot, cycling from 0 to 7, jumps to full
 * alpha, and every frame all dots fade by 0.01, so a lit dot fades out over 100 frames.
 */
namespace match_simulator
{
	using UnityEngine;
	using UnityEngine.UI;

	public class MSLoading : MonoBehaviour
	{
		private const int PointMax = 8;
		private const float AlphaRate = 0.01f;
		private const int ChangeRate = 10;

		[SerializeField]
		private Image[] mPoints = new Image[PointMax];

		private int frame = -1;
		private int index = -1;

		private void Start()
		{
			foreach ( Image point in mPoints )
			{
				point.color = new Color(1f,1f,1f,0.5f);
			}
		}

		private void Update()
		{
			++frame;

			if ( frame % ChangeRate == 0 )
			{
				++index;
				index = index % PointMax;

				mPoints[index].color = new Color(1f,1f,1f,1f);
			}

			for ( int i = 0; i < PointMax; ++i )
			{
				mPoints[i].color = new Color(1f,1f,1f,Mathf.Clamp(mPoints[i].color.a - AlphaRate,0f,1f));
			}	
		}
	}
}
