/*
 * Shows a rarity star as the slider moves. The slider value is rounded, clamped by Ws.Util.Clamp
 * to 0..maxValue as uint, and passed on with the toggle's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuaririaRarityStarTest : MonoBehaviour
{
    [SerializeField] private RarityStar _star;
    [SerializeField] private Slider _slider;
    [SerializeField] private Toggle _toggle;

    private void updateStar()
    {
        uint disp = Ws.Util.Clamp((uint)Mathf.RoundToInt( _slider.value), 0u, (uint)_slider.maxValue);
        _star.SetDirectRarity(disp, _toggle.isOn);
    }

    public void OnValueChanged()
    {
        updateStar();
    }
}
