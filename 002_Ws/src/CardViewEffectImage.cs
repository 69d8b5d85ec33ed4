/*
 * Each frame, sets the Image on this object to white with alpha taken from
 * Ws.CardManager.GetKiraValue().
 */
using UnityEngine;
using UnityEngine.UI;

public class CardViewEffectImage : MonoBehaviour {

    void Update() {
        Image image = GetComponent<Image>();
        if (image != null) {
            float amp = Ws.CardManager.GetKiraValue();
            image.color = new Color(1f, 1f, 1f, amp);
        }
    }
}
