/*
 * Shows a paper in a popup that grows out of its trigger button and shrinks back into it, using
 * one killable tween sequence for both directions. An optional FluorescenceTrigger callback
 * replaces that flow. It hides the trigger button, activates scaleElement and simulates a click on
 * it, and makes the view transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ShowPaper : MonoBehaviour
{
    [SerializeField] private Button triggerBtn;
    [SerializeField] private Image panel;
    [SerializeField] private CanvasGroup viewCanvasGroup;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private Button closeBtn;
    [SerializeField] private ScaleElement scaleElement;
    [SerializeField] private FluorescenceTrigger trigger;

    private Sequence showAnimSeq;
    private Vector3 origViewPos;
    private Vector3 origViewScale;

    private void Awake()
    {
        AddButtonEvt();
        if (trigger != null)
        {
            // Wired only when a trigger is assigned, so without one the paper works as a plain
            // popup.
            trigger.callBack = OnTrigger;
        }
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    private void OnTrigger()
    {
        triggerBtn.gameObject.SetActive(false);
        scaleElement.gameObject.SetActive(true);
        // The null event data means scaleElement's click handler must not depend on the pointer
        // event.
        scaleElement.OnPointerClick(null);
        // Sets alpha directly, without a tween.
        viewCanvasGroup.alpha = 0;
    }

    private void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");
        // Vector3.forward is (0,0,1), which collapses the view in x and y before it grows to the
        // captured scale.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;
        panel.gameObject.SetActive(true);
        panel.raycastTarget = true;
        panel.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        // Stops a running close tween before the open tween starts.
        showAnimSeq.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// Without a closing flag, each close click restarts this tween from the view's current state.
    /// </summary>
    private void ClosePanelAnim()
    {
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        showAnimSeq.OnComplete(() =>
        {
            // Raycasts are turned off only when the fade ends, so the panel keeps catching clicks
            // during the close.
            panel.raycastTarget = false;
            panel.gameObject.SetActive(false);
        });
    }

    private void AddButtonEvt()
    {
        triggerBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    private void RemoveButtonEvt()
    {
        triggerBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OnCloseBtnClicked()
    {
        ClosePanelAnim();
    }

    private void OnDestroy()
    {
        RemoveButtonEvt();
    }

}
