/*
 * Shows and hides a panel that has no interaction of its own. The trigger button grows the view
 * out of the button to the position and scale recorded in Awake, and the close button shrinks it
 * back into the button. Both animations share showAnimSeq and kill the running one first, so
 * repeated clicks restart cleanly. The panel is deactivated only once the close animation
 * completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrabstickShield : MonoBehaviour
{
    [SerializeField] private Button triggerBtn;
    [SerializeField] private Image panel;
    [SerializeField] private CanvasGroup viewCanvasGroup;
    [SerializeField] private RectTransform viewRect;
    [SerializeField] private Button closeBtn;
    #region 面板动画用变量
    Sequence showAnimSeq;
    Vector3 origViewPos;
    Vector3 origViewScale;
    #endregion 

    private void Awake()
    {
        AddButtonEvt();
        // Captured before the panel is hidden; these are the targets the open animation returns
        // to.
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;
        panel.gameObject.SetActive(false);
    }

    public void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    /// <summary>
    /// 打开界面动画
    /// </summary>
    private void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");
        // A scale of Vector3.forward zeroes x and y, collapsing the view to a point at the trigger
        // button.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;
        panel.gameObject.SetActive(true);
        panel.raycastTarget = true;
        panel.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        // The backdrop fades to 0.65 alpha while the view fades fully in, all over 0.5 s.
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// 关闭界面动画
    /// </summary>
    private void ClosePanelAnim()
    {
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        // If a new open kills this sequence first, this callback never runs, so the reopened panel
        // stays active.
        showAnimSeq.OnComplete(() => { panel.raycastTarget = false;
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
