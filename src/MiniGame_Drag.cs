/*
 * A slot puzzle in which pieces are dragged between MiniGame_DragItem slots. Init publishes a
 * static Instance. AddChoose picks up a slot's piece, Update makes it follow the mouse, and
 * DoChange drops it by swapping with an occupied slot, moving into an empty one or returning home.
 * After every drop all slots are checked, and success hands over to the optional call or wins the
 * stage directly.
 */
using DG.Tweening;
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame_Drag : MiniGame
{
    public static MiniGame_Drag Instance { get; private set; }

    [SerializeField] private List<MiniGame_DragItem> items;

    [HideInInspector]public MiniGame_DragItem chooseItem;

    [HideInInspector]public MiniGame_DragItem enterArea;

    [SerializeField] private MiniGameDragCall call;

    private Sequence _sequence;

    public override void Open()
    {
        base.Open();

        // Open calls ResetPos on every slot before play starts.
        foreach (MiniGame_DragItem m in items)
        {
            m.ResetPos();
        }
    }

    public override void Init()
    {
        base.Init();
        // Only the instance initialised last is reachable through Instance.
        Instance = this;
    }

    public void AddChoose(MiniGame_DragItem item)
    {
        chooseItem = item;
        // Reparenting to the game rect takes the piece out of its slot's hierarchy while it is
        // dragged.
        chooseItem.target.transform.SetParent(game_Rect);
    }

    public void DoChange()
    {
        if (enterArea != null && enterArea.target != null)
        {
            // Swap case: the target images and rotation indices trade places between the two
            // slots, and each piece is parented to its new slot.
            Image temp_target = chooseItem.target;

            int tempRotateIndex = chooseItem.RotateIndex;
            chooseItem.target = enterArea.target;
            chooseItem.RotateIndex = enterArea.RotateIndex;

            enterArea.target = temp_target;
            enterArea.RotateIndex = tempRotateIndex;

            enterArea.target.transform.SetParent(enterArea.transform);
            chooseItem.target.transform.SetParent(chooseItem.transform);
        }
        else if(enterArea != null && enterArea.target == null)
        {
            // Move case: the piece and its rotation go to the empty slot, the old slot is cleared,
            // and chooseItem is pointed at the new slot so the tweens below act on it.
            enterArea.target = chooseItem.target;
            enterArea.RotateIndex = chooseItem.RotateIndex;
            chooseItem.target = null;
            chooseItem.RotateIndex = 0;
            chooseItem = enterArea;
        }
        else
        {
            // No slot entered: enterArea becomes the chosen slot, so both tweens below send the
            // piece back home.
            enterArea = chooseItem;
        }
        _sequence = ResetSequence(_sequence);
        // The two 0.3 s moves run one after the other, and in the move and return cases they
        // target the same piece.
        _sequence.Append(chooseItem.target.transform.DOMove(chooseItem.gameObject.transform.position, 0.3f));
        _sequence.Append(enterArea.target.transform.DOMove(enterArea.gameObject.transform.position, 0.3f));
        chooseItem.target.transform.SetParent(chooseItem.transform);
        enterArea.target.transform.SetParent(enterArea.transform);

        // Clearing chooseItem stops Update from dragging the piece.
        chooseItem = null;
        CheckSucceed();
    }

    private void Update()
    {
        if(chooseItem != null)
        {
            // While the piece is over its own slot, it snaps to that slot instead of following the
            // mouse.
            if(chooseItem == enterArea)
            {
                chooseItem.target.transform.position = chooseItem.transform.position;
                return;
            }

            // Otherwise the piece follows the mouse position converted to world space through the
            // main camera.
            chooseItem.target.transform.position = UnityUtil.V3ToV2(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    public void CheckSucceed()
    {
        bool succeed = true;
        foreach(MiniGame_DragItem m in items)
        {
            // Because && short-circuits, slots after the first failure are not checked, and an
            // empty list counts as solved.
            succeed = succeed && m.CheckAnswer();
        }
        if (succeed) Succeed();
    }

    void Succeed()
    {
        // With a call set, Win is not called here, and the open button is destroyed and the game
        // closed only in the call's completion callback.
        if(call!=null)
        {
            call.Succeed(() =>
            {
                Destroy(openBtn);
                Close();
            });
        }
        else {
            StageBase.Instance.Win();
            Destroy(openBtn);
            Close();
        }
    }
}
