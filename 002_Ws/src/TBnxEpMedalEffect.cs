/*
 * Animates a flash image with iTween. Disp fades the image in and scales it from 0 to 1 while it
 * spins one full turn every ROTATE_ROUND_SEC seconds in a loop, and Erase fades and shrinks it
 * back. The optional Disp callback fires when the scale tween completes. When Erase completes,
 * Clear stops all tweens and resets the image to hidden, transparent and zero scale, which also
 * sets IsActive false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TBnxEpMedalEffect : MonoBehaviour
{
    private const float CHANGE_SCALE_SEC = 0.2f;
    private const float CHANGE_ALPHA_SEC = 0.19f;
    private const float ROTATE_ROUND_SEC = 4.0f;

    private Image _icon = null;
    private RectTransform _rect = null;

    private Action _callback = null;

    public bool IsActive { get; private set; }

    private void Awake()
    {
        _icon = GetComponent<Image>();
        _rect = transform as RectTransform;

        // The image starts hidden, so it stays invisible until Disp is called.
        init();
    }

    public void Clear()
    {
        iTween.Stop(gameObject);
        init();
    }

    public void Disp(Action callback = null)
    {
        // Stops any tweens left from an earlier Disp or Erase before new ones start.
        Clear();

        IsActive = true;
        _callback = callback;

        _icon.enabled = true;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", CHANGE_ALPHA_SEC, "onupdate", "onUpdateAlpha"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", CHANGE_SCALE_SEC, "onupdate", "onUpdateScale",
            "oncomplete", "onCompleteDisp"));
        // The rotation keeps looping through Erase and stops only when Clear calls iTween.Stop.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", ROTATE_ROUND_SEC, "onupdate", "onUpdateRot",
            "loopType", iTween.LoopType.loop));
    }

    public void Erase()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", CHANGE_ALPHA_SEC, "onupdate", "onUpdateAlpha"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", CHANGE_SCALE_SEC, "onupdate", "onUpdateScale",
            "oncomplete", "onCompleteErase"));
    }

    private void init()
    {
        _icon.enabled = false;
        _icon.color = Color.clear;

        _rect.localScale = Vector3.zero;

        _callback = null;

        IsActive = false;
    }

    private void onUpdateAlpha(float rate)
    {
        _icon.color = new Color(1.0f, 1.0f, 1.0f, rate);
    }

    private void onUpdateScale(float rate)
    {
        _rect.localScale = new Vector3(rate, rate, 1.0f);
    }
    private void onUpdateRot(float rate)
    {
        // For example, rate 0.25 gives a z angle of -90 degrees.
        float z = rate * -360.0f;
        _rect.localEulerAngles = new Vector3(0, 0, z);
    }

    private void onCompleteDisp()
    {
        if (_callback != null)
        {
            _callback();
            // Cleared after the call so it runs at most once per Disp.
            _callback = null;
        }
    }

    private void onCompleteErase()
    {
        Clear();
    }
}
