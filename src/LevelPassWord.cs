/*
 * On callback, shows the unlock fruit, enables the door collider and reports the stage as won.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class LevelPassWord : ElectronicEffect
{
    [SerializeField]
    private Image unlockFruit;

    [SerializeField]
    private BoxCollider2D doorCollider;

    public override void Callback()
    {
        unlockFruit.gameObject.SetActive(true);
        doorCollider.enabled = true;
        StageBase.Instance.Win();
    }
}
