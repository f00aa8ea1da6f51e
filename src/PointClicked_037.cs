/*
 * Hold-to-tune button for the Radio: pressing starts continuous tuning in its direction and
 * releasing stops it. Enter and exit act only while the pointer is held, so dragging off pauses
 * tuning and dragging back on resumes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PointClicked_037 : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Type_37 type;
    [SerializeField]
    private Radio radio;

    private bool isDown;
    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        radio.ChangeFrequencyRang(type, true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        radio.ChangeFrequencyRang(type, false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!isDown)
        {
            return;
        }
        radio.ChangeFrequencyRang(type, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isDown)
        {
            return;
        }
        radio.ChangeFrequencyRang(type, false);
    }

}
