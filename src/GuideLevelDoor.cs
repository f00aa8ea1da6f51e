/*
 * A Door whose Awake only hides its arrow, skipping the base check that sets the opened sprite.
 */
using Core;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuideLevelDoor : Door {
    protected override void Awake() {
        if (null != arrow) {
            arrow.DOFade(0, 0);
            arrow.gameObject.SetActive(false);
        }
    }
}
