/*
 * Shows the slider's value as text with four decimals, both at start and whenever its change
 * handler calls OnUpdateGaugeSecChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class EPRewardLotterySetting : MonoBehaviour
{
    [SerializeField]
    private Slider _gaugeSecBar;

    [SerializeField]
    private Text _gaugeSecText;


    void Start()
    {
        updateGaugeSec();
    }

    /// <summary>
    /// ゲージ秒数変更時（OnValueChangedの呼び出しから）
    /// </summary>
    public void OnUpdateGaugeSecChanged()
    {
        updateGaugeSec();
    }
    private void updateGaugeSec()
    {
        float gaugeSec = this._gaugeSecBar.value;
        {
            this._gaugeSecText.text = gaugeSec.ToString("F4");
        }
    }
}
