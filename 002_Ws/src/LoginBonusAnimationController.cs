/*
 * Animates the attached Image with iTween. The image starts fully transparent, then after delay1
 * its alpha fades from 0 to 1 over delay3 while its x scale is punched. From the start it also
 * moves along y toward bounds in a ping-pong loop.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LoginBonusAnimationController : MonoBehaviour {

    private Image _color;
    private float delay1 = 2.4f;    //  アニメーションスタートのディレイ
    private float delay2 = 0.375f;  //  白フェードイン フェードスピード
    private float delay3 = 1.25f;   //  白フェードイン文字表示速度
    private float delay4 = 0.4f;    //  白フェードイン 文字表示スピード
    private float bounds = 13f;     //  白フェードイン 文字が動く範囲
    private float punchScaleX = 1.5f;//  白フェードイン 文字が変化するスケール数値

    // Use this for initialization
    void Start ()
    {
        _color = this.GetComponent<Image>();
        _color.color = new Color(_color.color.r, _color.color.g, _color.color.b, 0f);

        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", delay3, "delay", delay1, "onupdate", "onUpdateAlpha"));
        iTween.PunchScale(this.gameObject, iTween.Hash("x", punchScaleX, "time", delay3, "delay", delay1));
        iTween.MoveTo(this.gameObject, iTween.Hash("y", bounds, "time", delay4, "loopType", "pingPong"));

    }

    /// <summary>
    /// Called by name from the ValueTo tween on each update. It keeps the RGB values and replaces
    /// only the alpha.
    /// </summary>
    void onUpdateAlpha(float alpha)
    {
        _color.color = new Color(_color.color.r, _color.color.g, _color.color.b, alpha);
    }

}
