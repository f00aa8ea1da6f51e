/*
 * Wins the stage when every ring stack holds the count it expects. Each stack is set up on Awake
 * and released on destroy, and each add click calls ClickFinish to recheck all stacks.
 */
using DG.Tweening;
using UnityEngine;

public class AllRingParent : MonoBehaviour
{
    [SerializeField] private RingParent[] ringParents;

    private bool isSuccess = false;
    void Awake()
    {
        for (int i = 0; i < ringParents.Length; i++)
        {
            ringParents[i].Init();
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < ringParents.Length; i++)
        {
            ringParents[i].Dispose();
        }
    }

    public void ClickFinish()
    {
        // Success is latched, so the win is scheduled once; an empty stack array never succeeds.
        if (isSuccess)
        {
            return;
        }

        for (int i = 0; i < ringParents.Length; i++)
        {
            if (ringParents[i].IsEquation())
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = false;
                break;
            }
        }

        if (isSuccess)
        {
            Timer.Schedule(1f, () => { Escape.Core.StageBase.Instance.Win(); }, this);
        }
    }
}
