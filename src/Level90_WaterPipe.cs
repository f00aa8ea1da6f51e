/*
 * Plays the fill animation: the liquid slides to local y -600 over 1 s, then the element is
 * enabled and the empty bottle hidden.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level90_WaterPipe : MonoBehaviour
{
    [SerializeField] private RectTransform liquid;
    [SerializeField] private Image bottle_Empty;
    [SerializeField] private Image bottle_New;
    [SerializeField] private Element  _element;
    private Sequence _sequence;

    public void DoLiquid()
    {
        if(_sequence == null)
        {
            _sequence = DOTween.Sequence();
        }

        _sequence.Append(liquid.DOLocalMoveY(-600,1));
        // Joined with a 0.5 s delay, the 0.5 s fade of the new bottle ends together with the 1 s
        // liquid move.
        _sequence.Join(bottle_New.DOFade(1, 0.5f).SetDelay(0.5f));
        _sequence.OnComplete(() => 
        {
            _element.enabled = true;
            bottle_Empty.gameObject.SetActive(false);
        });
    }
}
