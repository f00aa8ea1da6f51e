/*
 * Opens a close-up view by growing it out of its click button: over 0.4 s it fades in, moves to
 * its resting place and scales up, all at once. Closing plays the same steps in reverse and hides
 * the view when they end. Both directions share one sequence field.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Close-up view that grows out of its click button and shrinks back into it on close (0.4 s).
/// </summary>
public class ClickScaleAnim : MonoBehaviour
{
    [SerializeField] private Button clickBtn;
    [SerializeField] private Button closeBtn;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private CanvasGroup viewCanvasGroup;

    private Sequence showAnimSeq;
    private Vector3 origViewPos;
    private Vector3 origViewScale;

    /// <summary>
    /// The view's position and scale are read before it is hidden, so its layout at Awake is where
    /// every open animation ends.
    /// </summary>
    private void Awake()
    {
        clickBtn.onClick.AddListener(OnClicked);
        closeBtn.onClick.AddListener(OnCloseClicked);
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        viewRect.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        clickBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OnClicked()
    {
        SoundHelper.PlaySound("small_game_show");
        // Vector3.forward is (0, 0, 1): zero x and y scale make the view start as a point at the
        // button, while z stays 1.
        viewRect.localScale = Vector3.forward;
        viewRect.position = clickBtn.transform.position;
        viewCanvasGroup.alpha = 0;
        viewRect.gameObject.SetActive(true);
        // Killing the running sequence stops a close still in progress, so its OnComplete cannot
        // hide the view that is opening.
        showAnimSeq?.Kill();
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(viewCanvasGroup.DOFade(1, 0.4f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.4f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.4f));
    }

    public void OnCloseClicked()
    {
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq?.Kill();
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(viewCanvasGroup.DOFade(0, 0.4f));
        showAnimSeq.Join(viewRect.DOMove(clickBtn.transform.position, 0.4f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.4f));
        // The view stays active while it shrinks and is deactivated only once the close finishes.
        showAnimSeq.OnComplete(() => viewRect.gameObject.SetActive(false));
    }

    /// <summary>
    /// The click button no longer opens the view.
    /// </summary>
    public void RemoveButtonClicked()
    {
        // Only the open handler is removed; the close button keeps working.
        clickBtn.onClick.RemoveListener(OnClicked);
    }
}
