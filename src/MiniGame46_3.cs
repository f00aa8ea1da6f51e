/*
 * A swap puzzle. Each slot holds a target image. Pressing a slot picks up its image so it follows
 * the pointer, and releasing swaps it with the slot last hovered. When every slot holds its
 * expected image, the key is collected and the game closes. The static Instance, chooseItem and
 * enterArea are the shared state that the item handlers read and write.
 */
using DG.Tweening;
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MiniGame46_3 : MiniGame
{
    [SerializeField]
    private List<MiniGame46_3Item> items;

    [SerializeField]
    private Element key;

    /// <summary>
    /// 选中移动的元素
    /// </summary>
    [HideInInspector]
    public MiniGame46_3Item chooseItem;

    /// <summary>
    /// 鼠标拖拽位置上的物体
    /// </summary>
    [HideInInspector]
    public MiniGame46_3Item enterArea;

    public static MiniGame46_3 Instance { get; private set; }

    public override void Init()
    {
        base.Init();

        Instance = this;
    }

    public void AddChoose(MiniGame46_3Item item)
    {
        this.chooseItem = item;
        // Moves the picked image out from under its slot so it can follow the pointer freely.
        this.chooseItem.target.transform.SetParent(game_Rect);
    }

    private Sequence _sequence;

    /// <summary>
    /// 交换
    /// </summary>
    public void DoChange()
    {
        // Ownership is swapped first, so each tween moves the image now assigned to a slot onto
        // that slot. The two 0.3 s moves play one after the other.
        var temp = this.chooseItem.target;
        this.chooseItem.target = this.enterArea.target;
        this.enterArea.target = temp;

        _sequence = ResetSequence(_sequence);

        _sequence.Append(chooseItem.target.transform.DOMove(chooseItem.gameObject.transform.position, 0.3f));
        _sequence.Append(enterArea.target.transform.DOMove(enterArea.gameObject.transform.position, 0.3f));

        // DOMove targets world positions, so reparenting right after queuing the tweens leaves
        // their end points unchanged.
        chooseItem.target.transform.SetParent(chooseItem.transform);
        enterArea.target.transform.SetParent(enterArea.transform);

        // Clearing both fields stops Update from dragging anything and lets a new pick-up start.
        chooseItem = null;
        enterArea = null;

        CheckSucceed();
    }

    private void Update()
    {
        if (chooseItem != null)
        {
            // Each frame, the held image follows the pointer's world position.
            chooseItem.target.transform.position = UnityUtil.V3ToV2(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    private void CheckSucceed()
    {
        var succeed = true;
        foreach (var item in items)
        {
            // One slot with the wrong image makes the whole check fail.
            succeed = succeed && item.CheckAnswer();
        }

        if (succeed)
        {
            key.gameObject.SetActive(true);
            StageBase.Instance.CollectItem(key, false);
            Destroy(openBtn);
            Close();
        }
    }
}
