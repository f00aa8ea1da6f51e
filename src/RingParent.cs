/*
 * One ring stack, in which each add click puts in another ring up to nine and the tenth click
 * clears them back to zero. Every click then asks the shared parent to recheck all stacks. The
 * stack counts as right when its count equals id.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RingParent : MonoBehaviour
{
    [SerializeField] private Image ring;
    [SerializeField] private Button addButton;
    [SerializeField] private AllRingParent allRingParent;
    [SerializeField] private int id;

    private List<Image> rings = new List<Image>();

    private int ringCount = 0;

    private Sequence tweener;

    public void Init()
    {
        ringCount = 0;
        addButton.onClick.AddListener(OnAddClicked);
    }

    public void Dispose()
    {
        addButton.onClick.RemoveAllListeners();
    }

    public bool IsEquation()
    {
        return id == ringCount;
    }

    private void OnAddClicked()
    {
        SoundHelper.PlaySound("item_click_up");
        tweener = DOTween.Sequence();
        
        if (ringCount < 9)
        {
            ringCount++;
            Image img = Instantiate(ring, transform);
            rings.Add(img);
            tweener.Append(img.DOFade(1, 0.4f));
            // Each new ring fades in and then drops to y = -286 + 20 × count: the first ring rests
            // at -266, the ninth at -106.
            tweener.Append(img.transform.DOLocalMoveY(-286 + 20 * ringCount, 0.6f));
        }
        else if (ringCount == 9)
        {
            ringCount = 0;
            for (int i = 0; i < rings.Count; i++)
            {
                tweener.Join(rings[i].DOFade(0, 0.4f));
            }
            for (int i = 0; i < rings.Count; i++)
            {
                // Copied to a local so each callback destroys its own ring after rings.Clear()
                // empties the list. The destroys run once the joined fades end.
                Image oldRing = rings[i];
                tweener.AppendCallback(() =>
                {
                    Destroy(oldRing.gameObject);
                });
            }
            rings.Clear();
           
        }
        allRingParent.ClickFinish();
    }

    private void KillTween()
    {
        tweener?.Kill();
        tweener = null;
    }
}
