using UnityEngine;

/// <summary>
/// Gift the claw moves between platforms; GiftType is matched against MiniGame35_Platform.giftType.
/// </summary>
public class MiniGame35_Gift : MonoBehaviour
{
    public RectTransform rect;

    public MiniGame35_1.EGiftType GiftType;
}
