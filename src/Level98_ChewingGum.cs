/*
 * Collects itself into the stage on Start, then disables this component.
 */
using UnityEngine;
using UnityEngine.UI;
using Escape.Core;

public class Level98_ChewingGum : Element
{
    protected override void Start()
    {
        base.Start();
        StageCollect();
        enabled = false;
    }
}
