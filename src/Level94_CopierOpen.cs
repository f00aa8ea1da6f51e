/*
 * When the copier is powered, the callback shows both resistance objects, lights the mini game's
 * papers and floor, hides black1 and sets black2 to white.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level94_CopierOpen : ElectronicEffect
{


    [SerializeField] private GameObject resistance1;
    [SerializeField] private GameObject resistance2;

    [SerializeField] private MiniGame94_2 mini;
    [SerializeField] private GameObject black1;
    [SerializeField] private Image black2;

    public override void Callback()
    {
        resistance1.gameObject.SetActive(true);
        resistance2.gameObject.SetActive(true);

        mini.OpenLight();

        black1.SetActive(false);
        black2.color = Color.white;
    }
}
