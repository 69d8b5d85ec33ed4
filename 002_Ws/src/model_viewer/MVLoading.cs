/*
 * Animates eight loading dots. Every tenth frame the next dot is made fully opaque, and each frame
 * every dot loses 0.01 alpha. A dot therefore fades for 80 frames and is relit at about 0.2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace model_viewer
{
    public class MVLoading : MonoBehaviour
    {

        /// <summary>
        /// Update reads all eight entries by index, so the array needs at least eight.
        /// </summary>
        [SerializeField] Image[] mPoints = new Image[PointMax];

        const int PointMax = 8;

        int frame = -1;
        int index = -1;

        const float AlphaRate = 0.01f;

        const int ChangeRate = 10;

        void Start()
        {
            foreach (var point in mPoints)
            {
                point.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
        }

        void Update()
        {
            frame++;

            if (frame % ChangeRate == 0)
            {
                index++;

                index = index % PointMax;

                mPoints[index].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            for (int i = 0; i < PointMax; ++i)
            {
                mPoints[i].color = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp(mPoints[i].color.a - AlphaRate, 0.0f, 1.0f));
            }
        }
    }
}
