/*
 * A picture-code panel in which each changeable picture reports its changes to CheckAnswer. Once
 * all pictures match, it locks the open button, runs the success callback, starts the optional
 * slide, may win the stage and closes. Closing copies the current pictures into the small-screen
 * images so they show the chosen code.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGamePassword2 : MiniGame
{
    /// <summary>
    /// 点击能改变自身，最终能跟猫眼里的图片相同
    /// </summary>
    [SerializeField] private List<ClickChangePic> items;

    /// <summary>
    /// 在小屏界面展示的图片
    /// </summary>
    [SerializeField] private List<Image> openImages;

    /// <summary>
    /// 是否是大屏幕密码框，按下答案就赢
    /// </summary>
    [SerializeField] private bool win;
    
    [Header("move target , not necessary")]
    [SerializeField] public Vector3 moveTargetPos;
    /// <summary>
    /// Serves as the slide's duration; the slide also waits a fixed 0.3 seconds before starting.
    /// </summary>
    [SerializeField] private float delay;
    private RectTransform rect ;

    public override void Init()
    {
        base.Init();
        InitMove();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();

        foreach (var item in items)
        {
            item.AddCallBack(CheckAnswer);
        }
    }

    private void CheckAnswer()
    {
        bool succeed = true;
        foreach (var item in items)
        {
            // With &&, items after the first mismatch are not asked to check.
            succeed = succeed && item.CheckAnswer();
        }

        if (succeed)
        {
            openBtn.enabled = false;
            SucceedCallBack();
            DoMove();
            if (win)
            {
                Escape.Core.StageBase.Instance.Win();
            }
            Close();
        }
    }

    public override void Close()
    {
        // When openImages is missing or its count differs from items, the pictures are not copied
        // and the panel just closes.
        if (CollectionHelper.IsNullOrEmpty(openImages) || openImages.Count != items.Count)
        {
            base.Close();
            return;
        }

        for (int i = 0; i < items.Count; i++)
        {
            openImages[i].sprite = items[i].GetCurrentSprite();
        }
        
        base.Close();
    }
    
    
    private void InitMove()
    {
        rect = GetComponent<RectTransform>();
    }

    private void DoMove()
    {
        if (null != rect)
        {
            // Only the x and y of moveTargetPos reach the anchor max; with no RectTransform
            // nothing moves.
            rect.DOAnchorMax(moveTargetPos, delay).SetDelay(0.3f);
        }
    }
}
