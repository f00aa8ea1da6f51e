/*
 * The callback cross-fades cover_1 out and cover_2 in over 0.3 s, then hides cover_1, fades
 * cover_2 out and finally deactivates the collider's GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level90_cover : ElectronicEffect
{
    [SerializeField] private BoxCollider2D collider;

    [SerializeField] private Image cover_1;
    [SerializeField] private Image cover_2;

    public override void Callback()
    {
        cover_1.DOFade(0, 0.3f);

        cover_2.DOFade(1, 0.3f)
            .OnComplete(() =>
            {
                cover_1.gameObject.SetActive(false);

                cover_2.DOFade(0, 0.3f)
                    .OnComplete(() =>
                    {
                        collider.gameObject.SetActive(false);
                    });
            });
    }
}
