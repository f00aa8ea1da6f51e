using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tile that can be dragged and swapped through MiniGame_Drag, and rotated in fixed steps by
/// clicking.
/// </summary>
public class MiniGame_DragItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] public Image target;
    [SerializeField] private Image answer;
    [SerializeField, Range(-360, 360)] private float rotate = 0;

    [SerializeField] private int rotateIndex = 0;
    
    public int RotateIndex
    {
        get => rotateIndex;
        set => rotateIndex = value;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only one tile can be picked up at a time, and an empty slot has none to pick up.
        if (MiniGame_Drag.Instance.chooseItem != null || target == null)
        {
            return;
        }
        MiniGame_Drag.Instance.AddChoose(this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (MiniGame_Drag.Instance.chooseItem == null)
        {
            return;
        }
        MiniGame_Drag.Instance.DoChange();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MiniGame_Drag.Instance.enterArea = this;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MiniGame_Drag.Instance.enterArea == this)
        {
            MiniGame_Drag.Instance.enterArea = null;
        }
    }

    public bool CheckAnswer()
    {
        // Correct only when the matching image is in place and the tile is back at its unrotated
        // step.
        return target == answer && rotateIndex == 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A rotate of 0 makes the tile non-rotatable. It also avoids dividing by zero below. An
        // empty slot has no image to turn.
        if (rotate == 0 || target == null)
        {
            return;
        }

        // The step count is 360/rotate, truncated. At 90 the index cycles 0→1→2→3→0. At 45 there
        // are 8 steps.
        rotateIndex = (rotateIndex + 1) % (int) (360 / rotate);
        target.rectTransform.DORotate(Vector3.forward * rotate* rotateIndex, 0.3f,RotateMode.Fast);
        MiniGame_Drag.Instance.CheckSucceed();
    }

    public void  ResetPos()
    {
        if (target != null) target.transform.localPosition = Vector3.zero;
    }
}
