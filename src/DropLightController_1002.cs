/*
 * Drives a lamp shown as an on image and an off image, plus fluorescent objects (a canvas group, a
 * clock image and a password-input image) that take part only once the fluorescence trigger has
 * fired. Three public flags hold the state: lamp lit, fluorescence active, and jigsaw level
 * passed. Start syncs the images to those flags and wires the trigger callback and the lamp
 * button. Each button click then toggles the lamp, taking a separate branch when the jigsaw flag
 * is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关灯物体
/// </summary>
public class DropLightController_1002 : MonoBehaviour
{
    /// <summary>
    /// 开灯图片
    /// </summary>
    public Image DropLightOn;
    /// <summary>
    /// 关灯图片
    /// </summary>
    public Image DropLightOff;
    /// <summary>
    /// 荧光出现物体
    /// </summary>
    public CanvasGroup DropFluorescence;

    [SerializeField]
    Image fluorescenceClock;
    [SerializeField]
    Image fluorescencePasswordInput;

    [SerializeField]
    Button LightActiveTrigger;

    [SerializeField]
    FluorescenceTrigger fluorescenceTrigger;

    /// <summary>
    /// 灯是否开启
    /// </summary>
    public bool isDropLightOpen;
    /// <summary>
    /// 荧光是否出现
    /// </summary>
    public bool isUsedBrush;
    /// <summary>
    /// 是否通过了拼图关卡
    /// </summary>
    public bool isPassedJigsawLevel;

    /// <summary>
    /// Fluorescent objects are shown from isUsedBrush alone, not from the lamp state, so a lamp
    /// that starts off with that flag set still shows them until the first toggle.
    /// </summary>
    void Start()
    {
        //根据灯的状态刷新图片的状态
        this.DropLightOn.gameObject.SetActive(isDropLightOpen);
        this.DropLightOff.gameObject.SetActive(!isDropLightOpen);

        //如果荧光已激活，根据灯的状态刷新图片的状态
        this.DropFluorescence.gameObject.SetActive(isUsedBrush);
        this.fluorescenceClock.gameObject.SetActive(isUsedBrush);
        this.fluorescencePasswordInput.gameObject.SetActive(isUsedBrush);

        //荧光激活，操控灯是否显示荧光物体
        this.fluorescenceTrigger.callBack = OnFluorescenceTriggerActive;

        LightActiveTrigger.onClick.AddListener(OnLightActiveTriggerClick);
    }

    /// <summary>
    /// 荧光激活，操控灯是否显示荧光物体
    /// </summary>
    void OnFluorescenceTriggerActive()
    {
        // The flag must be set before OpenDropLight, which activates the fluorescent objects only
        // when it is true; their alphas are zeroed first so they appear transparent rather than at
        // full opacity.
        isUsedBrush = true;

        //先把荧光消失，透明度为 0, 相当于把荧光和灯完全关闭
        UnityUtil.SetAlpha(DropLightOn, 0);
        this.DropFluorescence.alpha = 0;
        UnityUtil.SetAlpha(this.fluorescenceClock, 0);
        UnityUtil.SetAlpha(this.fluorescencePasswordInput, 0);

        //开灯启动荧光
        this.OpenDropLight();

        // Two sequences run together: the lamp and fluorescence group fade in over 2 s with
        // OutSine, and tweenerB, inserted at 0.4 s, fades the clock and password image over 2 s
        // with InSine, so everything is opaque by 2.4 s.
        Sequence tweenerB = DOTween.Sequence();
        tweenerB.Append(this.fluorescenceClock.DOFade(1, 2f).SetEase(Ease.InSine));
        tweenerB.Join(this.fluorescencePasswordInput.DOFade(1, 2f).SetEase(Ease.InSine));

        Sequence tweener = DOTween.Sequence();
        tweener.Append(this.DropFluorescence.DOFade(1, 2f).SetEase(Ease.OutSine));
        tweener.Join(this.DropLightOn.DOFade(1, 2f).SetEase(Ease.OutSine));
        tweener.Insert(0.4f, tweenerB);

        this.fluorescenceTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// 如果荧光已激活，开灯显示荧光
    /// 若荧光未激活显示开灯
    /// </summary>
    void OpenDropLight()
    {
        //开灯时显示开灯图片
        this.DropLightOn.gameObject.SetActive(true);
        //开灯时隐藏关灯图片
        this.DropLightOff.gameObject.SetActive(false);

        // Before the fluorescence trigger fires, opening the lamp swaps only the lamp images.
        if (this.isUsedBrush)
        {
            //荧光开时：灯图
            this.DropFluorescence.gameObject.SetActive(true);
            this.fluorescenceClock.gameObject.SetActive(true);
            this.fluorescencePasswordInput.gameObject.SetActive(true);
        }

        this.isDropLightOpen = true;
    }

    /// <summary>
    /// 关灯，同时隐藏荧光物体
    /// </summary>
    void CloseDropLight()
    {
        //关灯时隐藏开灯图片
        this.DropLightOn.gameObject.SetActive(false);
        //关灯时显示关灯图片
        this.DropLightOff.gameObject.SetActive(true);

        //关闭荧光物体
        this.DropFluorescence.gameObject.SetActive(false);
        this.fluorescenceClock.gameObject.SetActive(false);
        this.fluorescencePasswordInput.gameObject.SetActive(false);

        this.isDropLightOpen = false;
    }

    /// <summary>
    /// 拼图关卡通过，初始状态开，用完点击则关灯，
    /// 初始状态关，用完开灯
    /// </summary>
    void OnPassedJigsawLevel()
    {
        // This branch switches the fluorescence group and clock without checking isUsedBrush, and
        // leaves fluorescencePasswordInput as it is, unlike OpenDropLight and CloseDropLight.
        if (this.isDropLightOpen)
        {
            //关灯时隐藏开灯图片
            this.DropLightOn.gameObject.SetActive(false);
            //关灯时显示关灯图片
            this.DropLightOff.gameObject.SetActive(true);

            //关闭荧光物体
            this.DropFluorescence.gameObject.SetActive(false);
            this.fluorescenceClock.gameObject.SetActive(false);

            this.isDropLightOpen = false;
        }
        else
        {
            //开灯时显示开灯图片
            this.DropLightOn.gameObject.SetActive(true);
            //开灯时隐藏关灯图片
            this.DropLightOff.gameObject.SetActive(false);

            //荧光开时：显示开灯图
            this.DropFluorescence.gameObject.SetActive(true);
            this.fluorescenceClock.gameObject.SetActive(true);

            this.isDropLightOpen = true;
        }
    }

    /// <summary>
    /// The jigsaw flag takes precedence over the normal toggle; without it, clicks do nothing until
    /// fluorescence is active, after which each click flips the lamp.
    /// </summary>
    void OnLightActiveTriggerClick()
    {
        if (isPassedJigsawLevel)
        {
            OnPassedJigsawLevel();
            return;
        }

        if (isUsedBrush == false)
            return;

        if (this.isDropLightOpen)
            this.CloseDropLight();
        else this.OpenDropLight();
    }

    void OnDestroy()
    {
        LightActiveTrigger.onClick.RemoveAllListeners();
    }
}
