/*
 * Rescales a UI element's width once at Start to fit the screen's aspect ratio relative to a
 * 768x1280 layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleButton : MonoBehaviour
{
    private void Start()
    {
        // リサイズ
        SetSize();
    }

    /// <summary>
    /// サイズ変更
    /// </summary>
    private void SetSize()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        if (rectTransform == null)
        {
            return;
        }
        
        Vector2 sizeDelta = rectTransform.sizeDelta;

        float width = 768f;
        float height = 1280f;
        float baseAspect = height / (float)Screen.height;
        float realAspect = width / (float)Screen.width;
        // Width is multiplied by (768/w)/(1280/h), so a 1080x1920 screen gives about 1.067 and a
        // 768x1280 screen gives 1.
        sizeDelta.x = sizeDelta.x * (realAspect / baseAspect);

        gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;
    }
}
