/*
 * When the electronic effect fires, it enables the brush element and swaps the glass and brush
 * sprites to their pasted versions. It also removes the glass's collider and raycast target so the
 * glass stops taking input.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level48_Glass : ElectronicEffect
{
    [SerializeField]
    private Element brush;
    [SerializeField]
    private BoxCollider2D collider;

    [SerializeField]
    private Image glass;
    [SerializeField]
    private Sprite paste;

    [SerializeField]
    private Image brushImage;
    [SerializeField]
    private Sprite brushPaste;

    public override void Callback()
    {
        brush.enabled = true;
        Destroy(collider);
        glass.raycastTarget = false;
        glass.sprite = paste;
        brushImage.sprite = brushPaste;
    }
}
