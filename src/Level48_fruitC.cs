/*
 * When its electronic effect fires, hides the C stem and flower objects.
 */
using Escape.Core;
using UnityEngine;

public class Level48_fruitC : ElectronicEffect
{
    [SerializeField]
    private GameObject stemC;

    [SerializeField]
    private GameObject flowerC;

    public override void Callback()
    {
        stemC.gameObject.SetActive(false);
        flowerC.gameObject.SetActive(false);
    }
}
