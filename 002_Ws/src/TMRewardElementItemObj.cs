/*
 * Fills one reward cell, with the serialized type choosing which texts are set. LARGE and SMALL
 * set the reward name. MIDDLE_COIN sets the raw count and the title, and MIDDLE_EP sets the reward
 * name and the title. Every non-NONE type then waits for the icon coroutine and applies the
 * sprite. NONE and unknown types set nothing. When isGet is true, the whole cell hierarchy is
 * darkened afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ws;

public class TMRewardElementItemObj : TMObj
{
    public enum TYPE
    {
        NONE = 0,
        LARGE,
        SMALL,
        MIDDLE_COIN,
        MIDDLE_EP,
    }

    /// <summary>
    /// Set in the inspector per prefab; Init never changes it.
    /// </summary>
    public TYPE type;

    public Image imageIcon;
    public Text textName;
    public Text textTitle;

    /// <summary>
    /// The defaults let TMRewardElementMainObj pass only the reward, so its cells get no title and
    /// are never dimmed.
    /// </summary>
    public IEnumerator Init(TMDataManager.Reward reward , string title = "" , bool isGet = false )
    {
        WSCCommon Common = new WSCCommon();

        Sprite sprite = null;
        switch (type)
        {
            case TYPE.LARGE:
            case TYPE.SMALL:
                textName.text = Common.GetRewardName(reward.category1, reward.category2, reward.category3, reward.num , 0);
                yield return StartCoroutine(Common.GetRewardIcon(this.gameObject, reward.category1, reward.category2, reward.category3,
                        (Sprite tex) =>
                        {
                            sprite = tex;
                        }
                    ));
                // The sprite is set only after the icon coroutine completes, and stays null unless
                // the callback ran.
                imageIcon.sprite = sprite;

                break;

            case TYPE.MIDDLE_COIN:
                // Coin cells show only the number, with no reward name.
                textName.text = reward.num.ToString();
                textTitle.text = title;

                yield return StartCoroutine(Common.GetRewardIcon(this.gameObject, reward.category1, reward.category2, reward.category3,
                        (Sprite tex) =>
                        {
                            sprite = tex;
                        }
                    ));
                imageIcon.sprite = sprite;

                break;

            case TYPE.MIDDLE_EP:
                textName.text = Common.GetRewardName(reward.category1, reward.category2, reward.category3, reward.num, 0);
                textTitle.text = title;

                yield return StartCoroutine(Common.GetRewardIcon(this.gameObject, reward.category1, reward.category2, reward.category3,
                        (Sprite tex) =>
                        {
                            sprite = tex;
                        }
                    ));
                imageIcon.sprite = sprite;

                break;

            default:
                break;
        }

        if (isGet)
        {
            // A value of 0.5 halves the red, green and blue of every Image and Text below this
            // object and leaves alpha unchanged. Calling Init twice with isGet would compound the
            // effect to 0.25.
            SetChildBrightness(this.gameObject, 0.5f);
        }
    }
    
    //見た目変える一式
    void SetChildBrightness(GameObject parent, float value)
    {
        // Recurses depth-first through all descendants, changing the Image and Text components on
        // each object it visits.
        if (parent == null)
        { return; }

        Image image = parent.gameObject.GetComponent<Image>();
        if (image != null)
        {
            // Each channel is multiplied and capped only at 1. Example: red 0.8 times 0.5 gives
            // 0.4; with a value of 2, 0.8 would become 1.6 and be capped at 1.
            image.color = new Color(
                image.color.r * value > 1 ? 1 : image.color.r * value,
                image.color.g * value > 1 ? 1 : image.color.g * value,
                image.color.b * value > 1 ? 1 : image.color.b * value,
                image.color.a);
        }
        Text textImage = parent.gameObject.GetComponent<Text>();
        if (textImage != null)
        {
            textImage.color = new Color(
                textImage.color.r * value > 1 ? 1 : textImage.color.r * value,
                textImage.color.g * value > 1 ? 1 : textImage.color.g * value,
                textImage.color.b * value > 1 ? 1 : textImage.color.b * value,
                textImage.color.a);
        }

        foreach (Transform child in parent.transform)
        {
            SetChildBrightness(child.gameObject, value);
        }
    }
}
