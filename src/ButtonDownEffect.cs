using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Presses on selfButton make this transform dip and spring back to originalScale.
/// </summary>
public class ButtonDownEffect : MonoBehaviour
{
    protected Vector3 originalScale;
    protected Button selfButton;
    private Sequence downSeq;

    private void Awake()
    {
        originalScale = transform.localScale;
        selfButton = GetComponent<Button>();
    }

    /// <summary>
    /// Hooked in Start so a subclass's Awake can pick another button.
    /// </summary>
    private void Start()
    {
        selfButton.onClick.AddListener(OnButtonDown);
    }

    private void OnDestroy()
    {
        if (selfButton != null)
        {
            selfButton.onClick.RemoveListener(OnButtonDown);
        }
        downSeq?.Kill();
    }

    private void OnButtonDown()
    {
        downSeq?.Kill();
        downSeq = DOTween.Sequence();
        downSeq.Append(transform.DOScale(originalScale * 0.9f, 0.1f));
        downSeq.Append(transform.DOScale(originalScale, 0.1f));
    }
}
