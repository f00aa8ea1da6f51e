/*
 * Forwards a pointer release on this object to the rate dialog's FirstUpClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ReturnPictureIndex : MonoBehaviour,IPointerUpHandler
{
    [SerializeField]
    private RateUsDialog rateUs;

    public void OnPointerUp(PointerEventData eventData)
    {
        rateUs.FirstUpClick();
    }
}
