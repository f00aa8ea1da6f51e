/*
 * Picks one remaining ring at random as the target, and every remaining ring leans toward it. A
 * correct tap removes that ring from the list. Emptying the list wins the stage, and a wrong tap
 * calls Init to restart with all rings.
 */
using System.Collections.Generic;
using System.Linq;
using Escape.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class RingParent_039 : MonoBehaviour
{
    [SerializeField] private Ring_039[] rings;
    private List<Ring_039> ringList = new List<Ring_039>();
    private int index;

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
    }

    public void Init()
    {
        ringList.Clear();
        ringList = rings.ToList();
        foreach (Ring_039 ring in rings) ring.SetIsClick(false);
        NextRing();
    }

    public void NextRing(bool correct = false)
    {
        if (correct)
        {
            ringList.RemoveAt(index);
        }

        if (ringList.Count > 0)
        {
            index = Random.Range(0, ringList.Count);
            ringList[index].SetIsClick(true);
            foreach (Ring_039 ring in ringList)
            {
                // Dispose runs before Init so each ring keeps one click listener instead of
                // gaining another each round.
                ring.Dispose();
                ring.Init();
                ring.RingMove(ringList[index].transform.localPosition);
            }
        }
        else
        {
            StageBase.Instance.Win();
        }
    }
}
