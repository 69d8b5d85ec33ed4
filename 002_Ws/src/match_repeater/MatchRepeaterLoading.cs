/*
 * Loading overlay: a background image whose visibility, color and size can be set, plus eight
 * point images. Every ten frames the next point lights fully, while all points fade by 0.01 alpha
 * per frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace match_repeater
{
	public class MatchRepeaterLoading : MonoBehaviour
	{
		const int PointMax = 8;
		const float AlphaRate = 0.01f;
		const int ChangeRate = 10;
		[SerializeField]
		Image mBG;
		[SerializeField]
		Image[] mPoints = new Image[PointMax];
		public bool BgEnable
		{
			get
			{
				return mBG.enabled;
			}
			set
			{
				mBG.enabled = value;
			}
		}
		public Color BgColor
		{
			get
			{
				return mBG.color;
			}
			set
			{
				mBG.color = value;
			}
		}

		public Vector2 BgSize
		{
			get
			{
				return mBG.GetComponent<RectTransform>().sizeDelta;
			}
			set
			{
				mBG.GetComponent<RectTransform>().sizeDelta = value;
			}
		}
		int frame = -1;
		int index = -1;
		void Start()
		{
			foreach (var point in mPoints)
			{
				point.color = new Color(1, 1, 1, 0.5f);
			}
		}

		void Update()
		{
			// frame starts at -1, so the first Update lights point 0; index wraps back to 0 after
			// point 7.
			frame++;
			if ((frame % ChangeRate) == 0)
			{
				index++;
				index = index % PointMax;
				mPoints[index].color = new Color(1, 1, 1, 1);
			}
			for (var i = 0; i < PointMax; i++)
			{
				// A fully lit point takes 100 frames to fade out, so several stay partly visible
				// behind the newest one.
				mPoints[i].color = new Color(1, 1, 1, Mathf.Clamp(mPoints[i].color.a - AlphaRate, 0f, 1f));
			}
		}
	}
}
