/*
 * Each click on a buckle hides its trigger area, rotates the target to rotateAngle degrees about z
 * over 0.3 s and counts one unlock on the tuning fork, which opens its board at two.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Level87_buckle : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Level87_TuningFork _fork;
    [SerializeField] private Transform trans;
    [SerializeField] private GameObject triggerArea;
    [SerializeField] private float rotateAngle = 0f;

    private Sequence sequence;

    public void OnPointerClick(PointerEventData eventData)
    {
        this.triggerArea.gameObject.SetActive(false);
        this.sequence?.Kill();
        this.sequence = DOTween.Sequence();
        this.sequence.Append(this.trans.DORotate(Vector3.forward * rotateAngle, 0.3f));
        this._fork.UnlockBuckle();
    }
}
