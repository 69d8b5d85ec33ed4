/*
 * Makes the attached text blink by looping its alpha between 0 and 1 in half-second ping-pong
 * tweens, keeping its RGB values.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EPRewareLotteryMessage : MonoBehaviour
{
    private Text _message;


    void Start()
    {
        this._message = GetComponent<Text>();

        // フェードアニメーション
        var p = iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "onUpdateAlpha",
                                 "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeOutQuart);
        iTween.ValueTo(this.gameObject, p);
    }

    void onUpdateAlpha(float rate)
    {
        var c = new Color(this._message.color.r, this._message.color.g, this._message.color.b, rate);
        this._message.color = c;
    }
}
