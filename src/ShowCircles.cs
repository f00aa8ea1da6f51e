/*
 * Reveals one circle group for each of three rotate items combined onto it. Each item activates
 * its own entry in circleParents, so the array needs at least three entries.
 */
using UnityEngine;
using Escape.Core;
using DG.Tweening;

public class ShowCircles : MultipleTriggerElement
{
    [SerializeField] GameObject rotate_1;
    [SerializeField] GameObject rotate_2;
    [SerializeField] GameObject rotate_3;

    [SerializeField] private GameObject[] circleParents;

    public override void AddMultipleActions()
    {
        multipleActions.Add(rotate_1, Action1);
        multipleActions.Add(rotate_2, Action2);
        multipleActions.Add(rotate_3, Action3);
    }

    void Action1()
    {
        circleParents[0].SetActive(true);
    }
    void Action2()
    {
        circleParents[1].SetActive(true);
    }
    void Action3()
    {
        circleParents[2].SetActive(true);
    }
}
