/*
 * Extends element combining: after the base combine, it shows openObj when one is assigned and
 * calls affect's Callback when affect is set.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete("obsolete class try use Element.")]
public class ElectronicElement : Escape.Core.Element
{
    public override void CombineElement(Escape.Core.Element element)
    {
        base.CombineElement(element);
        if (openObj != null)
        {
            openObj.SetActive(true);
        }

        affect?.Callback();
    }
}
