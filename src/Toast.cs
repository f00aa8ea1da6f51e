/*
 * Short message dialog that starts one view height up, slides to y 0, and waits for the context's
 * Delay. It then closes itself by sliding back up.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Toast : DialogBase<ToastContext>
{
    [SerializeField]
    private Text messageText;

    private float viewSizeY;
    private Vector3 viewPos;

    public override DialogType DialogType
    {
        get { return DialogType.Toast; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        this.messageText.text = this.dialogContext.ShowMessage;

        this.viewSizeY = this.viewRectTransform.sizeDelta.y;
        this.viewPos = this.viewRectTransform.anchoredPosition;

        // The original x is kept, but y becomes the view height. The open tween ends at y 0 rather
        // than at the saved y.
        this.viewRectTransform.anchoredPosition = new Vector3(this.viewPos.x, this.viewSizeY);
    }

    protected override void DoOpenAction()
    {
        this.tweener = DOTween.Sequence();

        this.tweener
            .Append(this.viewRectTransform.DOAnchorPosY(0f, 0.35f))
            .AppendInterval(this.dialogContext.Delay)
            .AppendCallback(delegate
            {
                this.Close();
            }
            ).SetUpdate(true);
    }

    protected override void DoCloseAction()
    {
        this.tweener = DOTween.Sequence();

        this.tweener
            .Append(this.viewRectTransform.DOAnchorPosY(this.viewSizeY, 0.35f))
            .OnComplete(DidClose).SetUpdate(true);
    }

    protected override void WillClose()
    {
        if (this.tweener != null)
        {
            // Kill(false) stops the sequence without completing it, so a pending Close callback
            // does not run.
            this.tweener.Kill(false);
        }
        this.tweener = null;
        base.WillClose();
    }
}
