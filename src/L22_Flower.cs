/*
 * Grows a flower in two steps. Combining the Kettle waters it and grows a sprout, and a later
 * Sunlight call, which Stage022 makes whenever the light switches to sun, pops out a petal.
 * hasWater gates Sunlight, and hasSun lets the petal grow only once. After watering, a kettle
 * image tilts and rises, then hides, and a water element scales in and collects itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Escape.Core;
using DG.Tweening;

public class L22_Flower : Element {
    [SerializeField] private Image sprout;
    [SerializeField] private Image petal;
    [SerializeField] private Image kettle;
    [SerializeField] private Element water;

    Sequence sproutSequence;
    Sequence petalSequence;

    bool hasWater;
    bool hasSun;

    public override void CombineElement (Element element) {
        base.CombineElement (element);
        BeTrigger (element);
    }

    public override void OnPointerClick (PointerEventData eventData) {
        if (isDragging) {
            return;
        }
        if (elementType == ElementType.Affected) {
            CombineElement (StageBase.Instance.BaseChooseItem);
        }
    }

    private void BeTrigger (Element element) {
        if (element == null) {
            return;
        }
        // Watering animates the separate kettle image field, not the dropped element, so
        // destroying the element afterwards is fine.
        if (element.name == "Kettle") {
            Watering ();
            Destroy (element.gameObject);
            StageBase.Instance.BaseChooseItem = null;
        }
        StageBase.Instance.BaseItemBar.UnChooseItem ();

    }

    public void Sunlight () {

        // Sun before water does nothing, so the light must be switched back to sun after watering
        // for the petal to appear.
        if (!hasWater || hasSun) {
            return;
        }

        // Starting from zero scale makes the petal grow from nothing over 0.5 s.
        petal.rectTransform.localScale = Vector3.zero;
        petal.gameObject.SetActive (true);
        petalSequence = ResetSequence (petalSequence);
        petalSequence.Append (petal.rectTransform.DOScale (1, 0.5f));
        hasSun = true;

    }
    public void Watering () {
        hasWater = true;
        kettle.gameObject.SetActive (true);
        sprout.rectTransform.localScale = Vector3.zero;
        sprout.gameObject.SetActive (true);
        sproutSequence = ResetSequence (sproutSequence);
        sproutSequence.Append (sprout.rectTransform.DOScale (1, 0.5f));
        sproutSequence.Join (kettle.rectTransform.DORotate (Vector3.forward * 15f, 0.5f));
        sproutSequence.Join (kettle.rectTransform.DOLocalMoveY (30f, 0.5f));
        // Runs after the 0.5 s grow and tilt: it shows the water, scales it to 1 in 0.3 s, and
        // only then has the water collect itself.
        sproutSequence.OnComplete (() => {
            water.gameObject.SetActive (true);
            water.transform.DOScale (1f, 0.3f).OnComplete (() => {
                water.InitiativeCollectItem ();
            });
            kettle.gameObject.SetActive (false);
        });
    }
    private Sequence ResetSequence (Sequence sequence) {
        if (sequence != null) {
            sequence.Kill ();
        }
        sequence = DOTween.Sequence ();

        return sequence;
    }

}
