/*
 * The callback wins the stage, reveals the key, disables the button and closes the referenced mini
 * game, in that order.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame89_4CallBack : ElectronicEffect
{
    [SerializeField] private MiniGame mini;
    [SerializeField] private Button btn;
    [SerializeField] private GameObject key;

    public override void Callback()
    {
        StageBase.Instance.Win();
        key.SetActive(true);
        btn.enabled = false;
        mini.Close();
    }
}
