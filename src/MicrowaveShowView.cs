/*
 * Runs a microwave close-up view that grows out of the trigger button when opened. When the
 * fluorescence trigger for the jar or the bread fires, that item is selected for baking and the
 * other trigger is hidden. Launch works only with the door closed and plays a 3.3-second light
 * pulse; at 1.6 seconds the item cross-fades into its baked image and a collect button appears.
 * Collecting reveals the key or toast element, clears the selection and restores any uncollected
 * trigger. The shared flags isMicrowaveDoorOpen and isMicrowaveWorking gate the door and launch
 * buttons.
 */
using DG.Tweening;
using DG;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 微波炉界面
/// </summary>
public class MicrowaveShowView : MonoBehaviour
{
    #region 界面与交互

    [SerializeField]
    [Header("Panel")]
    private CanvasGroup selfCanvasGroup = null;
    [SerializeField]
    private Button triggerBtn = null;
    [SerializeField]
    private Image panel = null;
    [SerializeField]
    private CanvasGroup viewCanvasGroup = null;
    [SerializeField]
    private RectTransform viewRect = null;
    [SerializeField]
    private Button closeBtn = null;

    private Sequence showAnimSeq;   //动画序列
    private Vector3 origViewPos;    //原始界面位置
    private Vector3 origViewScale;  //原始界面大小

    /// <summary>
    /// The view's position and scale are stored before any open animation moves viewRect, because
    /// OpenPanelAnim animates back to these values; the panel starts hidden.
    /// </summary>
    private void Start()
    {
        Init();
        AddButtonEvt();
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;

        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // Hooks both trigger callbacks; without them no item is ever selected and ShowItemAnim
        // always sees nullItem.
        bufferFullTrigger.callBack = OnBufferTrigger;
        breadTrigger.callBack = OnBreadTrigger;
    }

    #region 微波炉功能性交互

    [SerializeField]
    [Header("MicrowaveFunctionalControl")]
    private Image microwaveWorkLight;           //微波炉工作灯
    [SerializeField]
    private Button microwaveDoorOpenBtn;        //门开按键(用于转门开门效果)
    [SerializeField]
    private Button microwaveDoorCloseBtn;       //门关按键
    [SerializeField]
    private Button launchBtn;                   //启动按键
    [SerializeField]
    private Image bufferFull;                   //玻璃罐(未作烘焙)
    [SerializeField]
    private Image bufferDisappear;              //玻璃罐(做完烘焙)
    [SerializeField]
    private Image bread;                        //面包(未做烘焙)
    [SerializeField]
    private Image breadBarbecue;                //面包(做完烘焙)

    public bool isMicrowaveDoorOpen = false;    //微波炉门是否开着
    public bool isMicrowaveWorking = false;     //微波是否启动

    private Sequence microwaveAnimSeq;    //微波炉动画序列

    /// <summary>
    /// 微波炉工作灯闪烁动画
    /// </summary>
    private void ShowMicrowaveLightAnim()
    {
        if (isMicrowaveDoorOpen) return; //开门状态无法启动

        // Alpha is zeroed instantly before the light is activated, so it never appears at full
        // opacity ahead of the first fade-in.
        microwaveWorkLight.DOFade(0f, 0f);

        microwaveWorkLight.gameObject.SetActive(true);
        isMicrowaveWorking = true;

        // Light pulse: 0.45 + 4 × 0.6 + 0.45 = 3.3 seconds, rising to full, flickering between 1
        // and 0.6, then fading out.
        Sequence seq = DOTween.Sequence();
        seq.Append(microwaveWorkLight.DOFade(1f, 0.45f));
        seq.Append(microwaveWorkLight.DOFade(0.6f, 0.6f));
        seq.Append(microwaveWorkLight.DOFade(1f, 0.6f));
        seq.Append(microwaveWorkLight.DOFade(0.6f, 0.6f));
        seq.Append(microwaveWorkLight.DOFade(1f, 0.6f));
        seq.Append(microwaveWorkLight.DOFade(0f, 0.45f));

        // Killing the previous sequence without completing it skips its OnComplete, so only the
        // newest run resets the working flag.
        microwaveAnimSeq?.Kill(false);
        microwaveAnimSeq = DOTween.Sequence();
        microwaveAnimSeq.Append(seq);
        // The item's 1.3-second bake runs from 1.6 to 2.9 seconds, inside the 3.3-second light
        // pulse, so the outer OnComplete that clears isMicrowaveWorking fires after both have
        // finished.
        microwaveAnimSeq.Insert(1.6f, ShowItemAnim());
        microwaveAnimSeq.OnComplete(() =>
        {
            isMicrowaveWorking = false;
            microwaveWorkLight.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 展示微波炉里物体的烘焙动画
    /// </summary>
    private Sequence ShowItemAnim()
    {
        // Returns null when nothing is selected. Otherwise it picks the trigger image to fade out,
        // the baked image to fade in and the unbaked object to hide at the end.
        if (itemInMicrowave_L1004 == ItemInMicrowave_L1004.nullItem) return null;

        Image closeImg = null;
        Image showImg = null;
        GameObject closeTarget = null;

        switch (itemInMicrowave_L1004)
        {
            case ItemInMicrowave_L1004.buffer:
                closeImg = bufferFullTrigger.GetComponent<Image>();
                showImg = bufferDisappear;
                closeTarget = bufferFull.gameObject;
                break;
            case ItemInMicrowave_L1004.bread:
                closeImg = breadTrigger.GetComponent<Image>();
                showImg = breadBarbecue;
                closeTarget = bread.gameObject;
                break;
        }

        // The baked image starts active at zero alpha, so the two joined fades form a 1.3-second
        // cross-fade from the trigger image to the baked one.
        showImg.gameObject.SetActive(true);
        showImg.DOFade(0f, 0f);

        Sequence seq = DOTween.Sequence();
        seq.Append(closeImg.DOFade(0f, 1.3f));
        seq.Join(showImg.DOFade(1f, 1.3f).SetEase(Ease.InQuad));
        // On completion the unbaked object is hidden and the collect button appears;
        // OnItemCollectClick then handles the selected item.
        seq.OnComplete(() =>
        {
            closeTarget.gameObject.SetActive(false);
            itemCollectBtn.gameObject.SetActive(true);
        });
        return seq;
    }

    #endregion

    #region 按钮事件

    /// <summary>
    /// 添加按钮事件
    /// </summary>
    private void AddButtonEvt()
    {
        triggerBtn.onClick.AddListener(OpenPanel);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
        microwaveDoorOpenBtn.onClick.AddListener(OnDoorClicked);
        microwaveDoorCloseBtn.onClick.AddListener(OnDoorClicked);
        launchBtn.onClick.AddListener(OnLaunchClicked);
        itemCollectBtn.onClick.AddListener(OnItemCollectClick);
    }

    /// <summary>
    /// 移除按钮事件
    /// </summary>
    private void RemoveButtonEvt()
    {
        triggerBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        microwaveDoorOpenBtn.onClick.RemoveAllListeners();
        microwaveDoorCloseBtn.onClick.RemoveAllListeners();
        launchBtn.onClick.RemoveAllListeners();
        itemCollectBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 物品收取按钮点击
    /// </summary>
    private void OnItemCollectClick()
    {
        itemCollectBtn.gameObject.SetActive(false);

        switch (itemInMicrowave_L1004)
        {
            case ItemInMicrowave_L1004.buffer:
                bufferDisappear.gameObject.SetActive(false);
                element_key.gameObject.SetActive(true);
                // Invokes the revealed element's click handler with null event data, handing the
                // item over without a real pointer event.
                element_key.OnPointerClick(null);

                isElement_keyShowing = false;
                isElement_keyCollected = true;

                // Resetting to nullItem means a later launch bakes nothing until a trigger selects
                // an item again.
                itemInMicrowave_L1004 = ItemInMicrowave_L1004.nullItem;
                break;
            case ItemInMicrowave_L1004.bread:
                breadBarbecue.gameObject.SetActive(false);
                element_toast.gameObject.SetActive(true);
                element_toast.OnPointerClick(null);

                isElement_toastShowing = false;
                isElement_toastCollected = true;

                itemInMicrowave_L1004 = ItemInMicrowave_L1004.nullItem;
                break;
        }

        //若触发区物品未被收取，则显示
        if (!isElement_keyCollected) bufferFullTriggerParent.SetActive(true);
        if (!isElement_toastCollected) breadTriggerParent.SetActive(true);
    }

    /// <summary>
    /// 门按钮点击
    /// </summary>
    private void OnDoorClicked()
    {
        if (isMicrowaveWorking) return;  //若微波炉在工作则无法操作

        // The buttons are swapped before the flag flips. From closed (false), the open-door button
        // is shown and the close-door button hidden, then isMicrowaveDoorOpen becomes true; the
        // next click reverses this.
        microwaveDoorOpenBtn.gameObject.SetActive(!isMicrowaveDoorOpen);
        microwaveDoorCloseBtn.gameObject.SetActive(isMicrowaveDoorOpen);
        isMicrowaveDoorOpen = !isMicrowaveDoorOpen;
    }

    /// <summary>
    /// 启动按钮点击
    /// </summary>
    private void OnLaunchClicked()
    {
        if (isMicrowaveDoorOpen) return; //开门状态无法启动

        ShowMicrowaveLightAnim();
    }

    #endregion

    #region 界面动效

    /// <summary>
    /// 打开界面
    /// </summary>
    private void OpenPanel()
    {
        SoundHelper.PlaySound("item_click_down");
        OpenPanelAnim();
    }

    /// <summary>
    /// 打开面板动画
    /// </summary>
    private void OpenPanelAnim()
    {
        SoundHelper.PlaySound("small_game_show");
        // Vector3.forward is (0, 0, 1), so the view starts with zero x and y scale, sitting on the
        // trigger button. The sequence then grows it back to the stored position and scale.
        viewRect.localScale = Vector3.forward;
        viewRect.position = triggerBtn.transform.position;

        panel.gameObject.SetActive(true);
        // The panel is made a raycast target while shown; ClosePanelAnim turns this off again when
        // it finishes.
        panel.raycastTarget = true;

        // Panel and view alpha are zeroed instantly, so all four tweens run together over 0.5
        // seconds and end with the panel at 0.65 alpha.
        panel.DOFade(0f, 0f);
        viewCanvasGroup.DOFade(0f, 0f);
        // A running close sequence is killed without completing, so its OnComplete can't
        // deactivate the panel partway through an open.
        showAnimSeq?.Kill(false);
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1f, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
    }

    /// <summary>
    /// 关闭面板动画
    /// </summary>
    private void ClosePanelAnim(System.Action endCallback = null)
    {
        SoundHelper.PlaySound("small_game_hide");
        showAnimSeq?.Kill(false);
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        showAnimSeq.Append(panel.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
        showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
        // Reverses the open animation, moving back to the trigger button and zero x/y scale.
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
        showAnimSeq.OnComplete(()=> 
        {
            // The caller's callback runs before the panel stops being a raycast target and is
            // deactivated.
            if (endCallback != null) endCallback();
            panel.raycastTarget = false;
            panel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 关闭按钮点击
    /// </summary>
    private void OnCloseBtnClicked()
    {
        ClosePanelAnim();
    }

    #endregion

    private void OnDestroy()
    {
        RemoveButtonEvt();
    }

    #endregion 界面与交互

    #region 物品栏交互

    [SerializeField]
    [Header("ElementControl")]
    private Button itemCollectBtn = null;   //物品收取按钮
    [SerializeField]
    private Element element_key = null;     //钥匙物品元素
    [SerializeField]
    private Element element_toast = null;   //吐司物品元素
    [SerializeField]
    private GameObject bufferFullTriggerParent = null;  //玻璃罐触发区元素
    [SerializeField]
    private FluorescenceTrigger bufferFullTrigger = null;    //玻璃罐触发区
    [SerializeField]
    private GameObject breadTriggerParent = null;    //面包触发区元素
    [SerializeField]
    private FluorescenceTrigger breadTrigger = null; //面包触发区

    public bool isElement_keyShowing = false;    //钥匙是否显示在微波炉烤盘上
    public bool isElement_toastShowing = false;  //面包是否显示在微波炉烤盘上

    public bool isElement_keyCollected = false;      //钥匙是否收集过
    public bool isElement_toastCollected = false;    //面包是否收集过

    /// <summary>
    /// Holds the item chosen by the last trigger callback; nullItem means there is nothing to bake.
    /// </summary>
    public ItemInMicrowave_L1004 itemInMicrowave_L1004 = ItemInMicrowave_L1004.nullItem; //要处理的物品

    /// <summary>
    /// 玻璃罐触发回调
    /// </summary>
    private void OnBufferTrigger()
    {
        // Selecting an item hides any pending collect button and records which item ShowItemAnim
        // and OnItemCollectClick will handle.
        itemCollectBtn.gameObject.SetActive(false);
        isElement_keyShowing = true;

        itemInMicrowave_L1004 = ItemInMicrowave_L1004.buffer;

        breadTriggerParent.SetActive(false); //移除另一触发条件
    }

    /// <summary>
    /// 面包触发回调
    /// </summary>
    private void OnBreadTrigger()
    {
        // Mirrors OnBufferTrigger for the bread. The jar trigger is hidden so only one item is
        // selected at a time, and OnItemCollectClick shows it again while the key is uncollected.
        itemCollectBtn.gameObject.SetActive(false);
        isElement_toastShowing = true;

        itemInMicrowave_L1004 = ItemInMicrowave_L1004.bread;

        bufferFullTriggerParent.SetActive(false); //移除另一触发条件
    }

    #endregion 物品栏交互
}
