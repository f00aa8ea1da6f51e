/*
 * Rotates a target about its z axis by a fixed step on each click, tweened with DOTween, and
 * returns to the start angle after a full turn.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickRotate : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] GameObject target;
    [SerializeField, Range(-360, 360)] float rotate;
    [SerializeField] float delay;

    int index;
    float oriRotate;
    Sequence _sequence;

    private void Start()
    {
        oriRotate = target.transform.eulerAngles.z;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // With rotate 90, index cycles 0 to 3. The angle set is absolute, oriRotate plus rotate
        // times index.
        index = (index + 1) % (int)(360 / rotate);
        _sequence?.Kill();
        _sequence = DOTween.Sequence();
        _sequence.Append(target.transform.DORotate(Vector3.forward * (rotate * index + oriRotate), delay));
    }
}
