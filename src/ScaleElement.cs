/*
 * Turns an item into a zoomable preview. Choosing it toggles showImage between scale 0 and
 * maxScale at the world origin, and unchoosing shrinks it back to the saved item position. The
 * empty drag overrides turn off dragging. A full-screen close button sends a click with a null
 * event back through OnPointerClick.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScaleElement : Element {
    [SerializeField] private float maxScale;
    [SerializeField] private Image showImage;
    [SerializeField] private Button closeButton;
    private float itemScale;
    private Vector3 itemPos;

    protected override void Awake () {
        base.Awake ();
        // Sized to the screen in pixels so a tap anywhere reaches the button.
        closeButton.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Screen.width, Screen.height);
        // A null event is fine because OnPointerClick never reads eventData.
        closeButton.onClick.AddListener (() => OnPointerClick (null));
    }

    private void OnDestroy () {
        closeButton.onClick.RemoveAllListeners ();
    }

    public override void OnPointerClick (PointerEventData eventData) {
        if (isDragging) {
            return;
        }
        if (elementType == ElementType.Affected) {
            StageBase.Instance.CombineElements (this);

        } else if (isCollectible && !isCollected) {
            isCollected = true;
            isCollectible = false;
            CollectItem ();
        } else if (isCollected) {
            StageBase.Instance.ChooseItem (this);
        }
    }

    public override void OnBeginDrag (PointerEventData eventData) {

    }

    public override void OnDrag (PointerEventData eventData) {

    }

    public override void OnEndDrag (PointerEventData eventData) {

    }

    public override void ChooseItem () {
        chooseItemScale = rectTransform.localScale.x;
        // Scale and position are saved only while the preview is not already at maxScale, so
        // closing returns to the spot the first open started from.
        if (!Mathf.Approximately (showImage.transform.localScale.x, maxScale)) {
            itemScale = rectTransform.localScale.x;
            itemPos = rectTransform.position;
        }

        float toScale = showImage.transform.localScale.x;
        Vector3 toPos = Vector3.zero;
        // Example: with maxScale 3, a preview at 0 grows to 3 at the origin; choosing again at 3
        // shrinks it to 0 at itemPos.
        if (Mathf.Approximately (toScale, maxScale)) {
            toScale = 0;
            toPos = itemPos;
        } else {
            toScale = maxScale;
        }

        chooseSequene.Kill ();
        chooseSequene = DOTween.Sequence ();
        chooseSequene.Append (showImage.transform.DOScale (toScale, 0.5f));
        chooseSequene.Join (showImage.transform.DOMove (toPos, 0.5f));

    }

    public override void UnChooseItem () {

        chooseSequene.Kill ();
        chooseSequene = DOTween.Sequence ();
        // Unlike the toggle in ChooseItem, this always shrinks, even when the preview is already
        // closed.
        chooseSequene.Append (showImage.transform.DOScale (Vector3.zero, 0.5f));
        chooseSequene.Join (showImage.transform.DOMove (itemPos, 0.5f));
    }
}
