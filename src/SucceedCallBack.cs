/*
 * Reacts to a mini game success event aimed at its own gameObject: it shows and hides objects, can
 * win the stage, closes mini games and moves a rect. It listens from Start until OnDestroy. As an
 * effect, its Callback raises the same event itself, so element triggers and mini games reach one
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Events;
using DG.Tweening;

public class SucceedCallBack : ElectronicEffect
{

    [SerializeField]
    private List<GameObject> openTargets;
    [SerializeField]
    private bool win = false;
    [SerializeField]
    private List<MiniGame> closeMiniGames;
    [SerializeField]
    private List<GameObject> closeObjects;
    [Header("move target , not necessary")]
    [SerializeField]
    public Vector3 moveTargetPos;
    /// <summary>
    /// Used as the tween's duration; the start delay is the fixed 0.3 seconds in DoMove.
    /// </summary>
    [SerializeField]
    private float delay;
    [SerializeField]
    private RectTransform moveRect;

    private void Start()
    {
        // Listening starts in Start, so an event dispatched before then is missed.
        Init();
        AddEvents();
    }

    private void OnDestroy()
    {
        RemoveEvents();
    }

    protected virtual void Init()
    {

    }

    protected virtual void AddEvents()
    {
        Core.Reg.EventDispatcher.AddEventListener(AppEventType.MiniGame_Succeed_CallBack, CallBack);
    }

    protected virtual void RemoveEvents()
    {
        Core.Reg.EventDispatcher.RemoveEventListener(AppEventType.MiniGame_Succeed_CallBack, CallBack);
    }

    /// <summary>
    /// 当小游戏完成色调触发回调
    /// </summary>
    /// <param name="evt"></param>
    public virtual void CallBack(AppEvent evt)
    {
        var trigger = evt.GetValue<GameObject>();
        // Every instance receives every dispatch; only the one whose gameObject was sent goes on.
        if (trigger == null || trigger != this.gameObject)
        {
            return;
        }
        if (!CollectionHelper.IsNullOrEmpty(openTargets))
        {
            foreach (var item in openTargets)
            {
                item.gameObject.SetActive(true);
            }
        }

        if (!CollectionHelper.IsNullOrEmpty(closeObjects))
        {
            foreach (var item in closeObjects)
            {
                item.gameObject.SetActive(false);
            }
        }

        // The win comes after objects are toggled and before the mini games close.
        if (win)
        {
            Escape.Core.StageBase.Instance.Win();
        }

        if (!CollectionHelper.IsNullOrEmpty(closeMiniGames))
        {
            foreach (var item in closeMiniGames)
            {
                item.Close();
            }
        }

        if(moveRect!=null){
            DoMove();
        }
        // Hook for subclasses, run last.
        CallBack();
    }
    protected virtual void CallBack()
    {
    }

    public override void Callback()
    {
        // Sends an element trigger through the same event, so both paths share CallBack.
        Core.Reg.EventDispatcher.DispatchEvent(AppEventType.MiniGame_Succeed_CallBack, this.gameObject);
    }


    private void DoMove(){
        moveRect.DOLocalMove(moveTargetPos,delay).SetDelay(0.3f);
    }
}
