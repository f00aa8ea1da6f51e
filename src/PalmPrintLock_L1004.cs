/*
 * Drives a palm-print door lock. When the fluorescence trigger fires, the print is marked as
 * obtained and a tape fade-in plus a green hand pulse play before stage1004.Win() is called.
 * Clicking the print button before that plays a red hand flash instead. Both paths share
 * palmPrintAnimSeq, and each new run kills the previous one without completing it.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 手印门锁
/// </summary>
public class PalmPrintLock_L1004 : MonoBehaviour
{
    [SerializeField]
    private FluorescenceTrigger trigger;
    [SerializeField]
    private Button palmPrintBtn;
    [SerializeField]
    private Image handColorImage;
    [SerializeField]
    private Image tapeWithHand;
    [SerializeField]
    private Sprite greenHandSprite;
    [SerializeField]
    private Sprite redHandSprite;

    [SerializeField]
    private stage1004 stage1004 = null;

    private bool isInTriggering = false;
    private bool isGetPalmPrint = false;
    private bool isDoPalmPrintClickAnim = false;
    private Sequence palmPrintAnimSeq;

    // Start is called before the first frame update
    void Start()
    {
        // isGetPalmPrint is still false here, so the trigger starts inactive.
        trigger.gameObject.SetActive(isGetPalmPrint);
        trigger.callBack = OnTrigger;

        palmPrintBtn.onClick.AddListener(OnPalmPrintClick);
    }

    /// <summary>
    /// 触发
    /// </summary>
    private void OnTrigger()
    {
        // isInTriggering makes OnPalmPrintClick skip its next call once. isGetPalmPrint is set
        // before DoHandColorAnim runs, so it picks the green sprite and blocks later red flashes.
        isInTriggering = true;
        isGetPalmPrint = true;

        palmPrintAnimSeq?.Kill(false);
        palmPrintAnimSeq = DOTween.Sequence();
        palmPrintAnimSeq.Append(tapeWithHand.DOFade(1f, 0.45f));
        palmPrintAnimSeq.Append(DoHandColorAnim());
        palmPrintAnimSeq.OnComplete(() => 
        {
            stage1004.Win();
        });
    }

    /// <summary>
    /// 手印颜色动画
    /// </summary>
    /// <returns></returns>
    private Sequence DoHandColorAnim()
    {
        // Green is five 0.45-second fades ending opaque, 2.25 seconds in all. Red is three fades
        // then a 0.65-second fade to zero, 2.0 seconds in all.
        handColorImage.sprite = isGetPalmPrint ? greenHandSprite : redHandSprite;

        Sequence seq = DOTween.Sequence();
        seq.Append(handColorImage.DOFade(1f, 0.45f));
        seq.Append(handColorImage.DOFade(0.3f, 0.45f));
        seq.Append(handColorImage.DOFade(1f, 0.45f));
        if (isGetPalmPrint)
        {
            seq.Append(handColorImage.DOFade(0.3f, 0.45f));
            seq.Append(handColorImage.DOFade(1f, 0.45f));
        }
        else
        {
            seq.Append(handColorImage.DOFade(0f, 0.65f));
        }
        return seq;
    }

    /// <summary>
    /// 当手印按钮点击时
    /// </summary>
    private void OnPalmPrintClick()
    {
        if (isInTriggering)
        {
            isInTriggering = false;
            return;
        }

        // isDoPalmPrintClickAnim blocks restarting the red flash until the running one completes.
        if (isGetPalmPrint || isDoPalmPrintClickAnim) return;

        isDoPalmPrintClickAnim = true;

        palmPrintAnimSeq?.Kill(false);
        palmPrintAnimSeq = DOTween.Sequence();
        palmPrintAnimSeq.Append(DoHandColorAnim());
        palmPrintAnimSeq.OnComplete(()=> isDoPalmPrintClickAnim = false);
    }

    private void OnDestroy()
    {
        palmPrintBtn.onClick.RemoveAllListeners();
    }
}
