/*
 * Accepts four items clicked or dropped onto a box, turns on the matching image for each one, and
 * fades in the opened-box view once all four images are showing. Clicks and combines both go
 * through BeTrigger, which matches the incoming element by its GameObject name. On a match it
 * destroys the element and clears the stage's chosen item. It then always deselects the item bar.
 * The win check reads the active state of the four images, so the items can arrive in any order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Escape.Core;
using DG.Tweening;

public class L22_BoxMission : Element {
    [SerializeField] private Image sun;
    [SerializeField] private Image moon;
    [SerializeField] private Image water;
    [SerializeField] private Image flower;

    [SerializeField] private Stage022 stage;
    [SerializeField] private CanvasGroup openBoxGroup;

    /// <summary>
    /// Runs the base combine first, then this box's own reaction to the same element.
    /// </summary>
    public override void CombineElement (Element element) {
        base.CombineElement (element);
        BeTrigger (element);
    }

    public override void OnPointerClick (PointerEventData eventData) {
        if (isDragging) {
            return;
        }
        // Only an Affected box uses the stage's current choice; a null choice stops early in
        // BeTrigger.
        if (elementType == ElementType.Affected) {
            CombineElement (StageBase.Instance.BaseChooseItem);
        }
    }
    private void BeTrigger (Element element) {
        if (element == null) {
            return;
        }
        if (element.name == "Sun") {
            Destroy (element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
            sun.gameObject.SetActive (true);
        } else if (element.name == "Petal") {
            Destroy (element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
            flower.gameObject.SetActive (true);
        } else if (element.name == "Water") {
            Destroy (element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
            water.gameObject.SetActive (true);
        } else if (element.name == "Moon") {
            Destroy (element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
            moon.gameObject.SetActive (true);
        }
        // Reached even when no name matched, so an unmatched item is deselected but not consumed.
        StageBase.Instance.BaseItemBar.UnChooseItem ();

        // Example: after Sun, Petal and Water only three images are active, so nothing fades in
        // until Moon arrives. Once all four are active, every later trigger replays the fade.
        if (CheckWin ()) {
            openBoxGroup.alpha = 0;
            openBoxGroup.gameObject.SetActive (true);
            Sequence sequence = DOTween.Sequence ();
            sequence.AppendInterval (0.2f);
            sequence.Append (openBoxGroup.DOFade (1, 0.4f).SetEase (Ease.InSine));
        }
    }

    private bool CheckWin () {
        bool sunLight = sun.gameObject.activeSelf;
        bool moonLight = moon.gameObject.activeSelf;
        bool waterLight = water.gameObject.activeSelf;
        bool flowerLight = flower.gameObject.activeSelf;

        return sunLight && moonLight && waterLight && flowerLight;
    }
    private Sequence ResetSequence (Sequence sequence) {
        if (sequence != null) {
            sequence.Kill ();
        }
        sequence = DOTween.Sequence ();
        return sequence;
    }
}
