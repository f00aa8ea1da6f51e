using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 测量仪,可以放置铁球和指针,由此推断出密码的数字
/// </summary>
public class L21_Scales : Element
{
    [SerializeField]
    private Image iron;
    [SerializeField]
    private Image point;
    [SerializeField]
    private Image scales;

    private Sequence IronSequence = null;
    private Sequence PointerSequence = null;

    private bool hasIron = false;
    private bool hasPoint = false;

    public override void CombineElement(Element element)
    {
        base.CombineElement(element);
        BeTrigger(element);
    }

    /// <summary>
    /// 点击事件, 用于放置铁球和指针
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
        {
            return;
        }
        
        if (elementType == ElementType.Affected)
        {
            CombineElement( StageBase.Instance.BaseChooseItem);
        }
    }

    /// <summary>
    /// 合并放置铁球和指针逻辑
    /// </summary>
    /// <param name="element"></param>
    private void BeTrigger(Element element)
    {
        if (element == null)
        {
            return;
        }
        if (element.name == "IronBall")
        {
            AddIronBall();
            Destroy(element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
        }
        else if (element.name == "Pointer")
        {
            AddPointer();
            Destroy(element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
        }
#if UNITY_ANDROID || UNITY_IOS
        StageBase.Instance.BaseItemBar.UnChooseItem();
#endif
    }

    /// <summary>
    /// 接收铁球的放置,并开启其动画
    /// </summary>
    private void AddIronBall()
    {
        hasIron = true;
        DoIronBallAni();
    }

    /// <summary>
    /// 接收指针的放置,并开启指针动画
    /// </summary>
    private void AddPointer()
    {
        hasPoint = true;
        DoPointerAni();
    }
    
    /// <summary>
    /// 铁球动画,单独播放,调用指针动画
    /// </summary>
    private void DoIronBallAni()
    {
        iron.rectTransform.localPosition = Vector3.up * 100;
        iron.gameObject.SetActive(true);
        IronSequence = ResetSequence(IronSequence);
        IronSequence.Append(iron.rectTransform.DOLocalMoveY(0f, 0.3f));
        IronSequence.OnComplete(() =>
        {
            if (hasPoint)
            {
                DoPointerAni();
            }
        });
    }
    
    
    /// <summary>
    /// 指针动画,
    /// 如果有铁球,根据铁球重量,指针至终点
    /// 如果没有,先指向20,再指向-15,再10,再-5,以此类推
    /// </summary>
    private void DoPointerAni()
    {
        PointerSequence = ResetSequence(PointerSequence);
        point.gameObject.SetActive(true);
        if (hasIron)
        {
            var angle = Stage021.passWord.x / 12f * 360;
            PointerSequence.Append(point.rectTransform.DORotate(-Vector3.forward * angle, 0.2f).SetEase(Ease.OutBack));
            return;
        }

        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * 20, 0.1f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * -15, 0.1f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * 10, 0.05f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * -5, 0.03f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * 3, 0.03f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * -2, 0.03f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * 1, 0.03f));
        PointerSequence.Append(point.rectTransform.DORotate(Vector3.forward * 0, 0.03f));
    }

    /// <summary>
    /// 清除掉序列动画
    /// </summary>
    /// <param name="sequence"></param>
    /// <returns></returns>
    private Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
