/*
 * Clicking runs the base click handling, then makes the wheel's image fully opaque and shows the
 * linked object if one is assigned.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class L29_wheel : Element {

    [SerializeField] private Image selfImage;

    [SerializeField] private GameObject showObj;

    public override void OnPointerClick (PointerEventData eventData) {
        base.OnPointerClick (eventData);
        UnityUtil.SetAlpha(selfImage,1f);
        showObj?.SetActive (true);
    }

}
