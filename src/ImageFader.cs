using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that toggles two image groups between fadeInValue and fadeOutValue. Odd clicks use
/// delayTime_oddTrigger and even clicks use delayTime_unOddTrigger.
/// </summary>
public class ImageFader : MonoBehaviour
{
    [SerializeField] private Button triggerBtn;
    [SerializeField] private List<Image> fadeInImgList;
    [SerializeField] private List<Image> fadeOutImgList;
    
    public float animTime = 0.35f;
    public float fadeInValue = 1;

    /// <summary>
    /// 最大点击次数，为 -1 时无限次触发，0 时禁用
    /// </summary>
    public int maxTriggerTimes;
    public float delayTime_oddTrigger;
    public float delayTime_unOddTrigger;
    public float fadeOutValue;
    public bool initOnAwake;

    private int curTriggerTimes;
    private bool isOddNumTrigger;
    private Sequence fadeAnimSeq;

    private void Awake()
    {
        if (initOnAwake && !CollectionHelper.IsNullOrEmpty(fadeInImgList))
        {
            foreach (var item in fadeInImgList)
            {
                UnityUtil.SetAlpha(item, fadeInValue);
            }
        }

        if (initOnAwake && !CollectionHelper.IsNullOrEmpty(fadeOutImgList))
        {
            foreach (var item in fadeOutImgList)
            {
                UnityUtil.SetAlpha(item, fadeOutValue);
            }
        }
        
        triggerBtn.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        // The check runs before counting, so with maxTriggerTimes 2 the first two clicks animate.
        if ((maxTriggerTimes != -1 && curTriggerTimes >= maxTriggerTimes) || maxTriggerTimes == 0)
            return;

        // The flag starts false, so the first click is odd and fades to fadeInValue.
        isOddNumTrigger = !isOddNumTrigger;
        curTriggerTimes++;
        // Killing the previous sequence lets a fast re-click reverse mid-fade without two tweens
        // fighting.
        fadeAnimSeq?.Kill();
        fadeAnimSeq = DOTween.Sequence();
        float delayTime = isOddNumTrigger ? delayTime_oddTrigger : delayTime_unOddTrigger;
        // A delay on the whole sequence: Join after AppendInterval would insert at the interval's
        // start, so the fades would not wait.
        fadeAnimSeq.SetDelay(delayTime);
        if (!CollectionHelper.IsNullOrEmpty(fadeInImgList))
        {
            float fadeInValue = isOddNumTrigger ? this.fadeInValue : fadeOutValue;
            foreach (var item in fadeInImgList)
            {
                fadeAnimSeq.Join(item.DOFade(fadeInValue, animTime));
            }
        }
        
        if (!CollectionHelper.IsNullOrEmpty(fadeOutImgList))
        {
            // The opposite of the first list, so the two lists swap on each click.
            float fadeOut = isOddNumTrigger ? fadeOutValue : fadeInValue;
            foreach (var item in fadeOutImgList)
            {
                fadeAnimSeq.Join(item.DOFade(fadeOut, animTime));
            }
        }
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
