/*
 * Holds a platform's rect, the gift it currently carries and the gift type it must end with.
 */
using UnityEngine;

public class MiniGame35_Platform : MonoBehaviour
{
    public RectTransform rect;

    public MiniGame35_Gift Gift;

    public MiniGame35_1.EGiftType giftType;
}
