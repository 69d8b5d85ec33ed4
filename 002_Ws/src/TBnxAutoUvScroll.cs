/*
 * Scrolls a RawImage texture vertically by moving uvRect.y one full unit every _vSec seconds. A
 * negative _vSec scrolls the other way, and zero stops the scroll.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像.
/// </summary>
[RequireComponent (typeof(RawImage))]
public class TBnxAutoUvScroll: MonoBehaviour
{
    RawImage _img;
    [SerializeField]
    float _vSec;
    
    /// <summary>
    /// Start.
    /// </summary>
    void Start()
    {
        _img = GetComponent<RawImage>();
    }
    
    /// <summary>
    /// Update.
    /// </summary>
    void Update()
    {
        if(_img != null)
        {
            Rect r = _img.uvRect;
            if(_vSec != 0.0f)
            {
                // With _vSec 2 at 60 frames per second, y moves about 0.0083 per frame.
                float v = r.y + Time.deltaTime / _vSec;
                if(v >= 1.0f)
                {
                    // Keeps v inside -1 to 1. For example, 1.2 becomes 0.2 and -1.3 becomes -0.3.
                    v -= Mathf.FloorToInt(v);
                }
                else if(v <= -1.0f)
                {
                    v += Mathf.FloorToInt(-v);
                }
                _img.uvRect = new Rect(r.x, v, r.width, r.height);
            }
        }
    }
}
