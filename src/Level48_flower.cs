/*
 * A plant in the pot. GrowUp scales the stem in over 1 s and the flower over 0.6 s after a 0.5 s
 * delay. BeWater grows a single fruit copy as a child.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;
public class Level48_flower : MonoBehaviour
{
    [SerializeField]
    private Level48_flowerpot.EType _eType;

    [SerializeField]
    private Level48_fruit _fruit;

    [SerializeField]
    private Image flower;
    [SerializeField]
    private Image stem;

    public void GrowUp()
    {
        stem.gameObject.SetActive(true);
        stem.transform.localScale = Vector3.zero;
        stem.transform.DOScale(Vector3.one, 1f);
        flower.gameObject.SetActive(true);
        flower.transform.localScale = Vector3.zero;
        flower.transform.DOScale(Vector3.one, 0.6f).SetDelay(0.5f);
    }

    public void BeWater()
    {
        // The child check limits each flower to one fruit, so watering it again does nothing.
        if (transform.childCount > 0)
            return;
        // Passing true keeps the template's world position when the copy is parented here.
        var fruit = Instantiate(_fruit, transform, true);
        fruit.transform.localScale = Vector3.zero;
        fruit.gameObject.SetActive(true);
        fruit.transform.DOScale(1, 1f);
    }
}
