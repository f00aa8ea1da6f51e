/*
 * One slot in MiniGame46_3. Pointer down picks up its target if nothing is already held, pointer
 * enter records it as the drop slot, and pointer up performs the swap. CheckAnswer compares Image
 * references, so a slot is correct only when it holds the exact answer object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniGame46_3Item : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
{
    [SerializeField]
    public Image target;

    [SerializeField]
    private Image answer;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (MiniGame46_3.Instance.chooseItem != null)
            return;
        MiniGame46_3.Instance.AddChoose(this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (MiniGame46_3.Instance.chooseItem == null)
            return;
        MiniGame46_3.Instance.DoChange();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // enterArea is never cleared on exit, so a release swaps with the last slot entered.
        MiniGame46_3.Instance.enterArea = this;
    }

    public bool CheckAnswer()
    {
        return target == answer;
    }
}
