/*
 * Holds the RectTransform that receives one page's icons.
 */
using UnityEngine;

public class TBnxLobbyReservePage : MonoBehaviour
{
    public RectTransform content;
}
