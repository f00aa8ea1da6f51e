/*
 * Ends a drag: if this object's parent finishes within 30 local units of `endTransform` on the x
 * axis, `endShow` is revealed and the stage is won. The base drag-end handling runs either way.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Element_079 : Escape.Core.Element
{
    [SerializeField]
    Transform endTransform;
    [SerializeField]
    Transform endShow;

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Example: endTransform at x 200 and the parent at x 175 are 25 apart, which is within 30,
        // so the stage is won.
        if (Mathf.Abs(endTransform.localPosition.x - this.transform.parent.localPosition.x) <= 30)
        {
            endShow.gameObject.SetActive(true);
            Escape.Core.StageBase.Instance.Win();
        }

        base.OnEndDrag(eventData);
    }
}
