/*
 * Rebuilds a key from two halves. Using a half here shows its matching half image. Once both
 * halves are shown, their parent is hidden and the whole key becomes the chosen item.
 */
using Escape.Core;
using UnityEngine;

public class MulTriElement46 : MultipleTriggerElement
{
    [SerializeField]
    private GameObject key1;
    [SerializeField]
    private GameObject key2;

    [SerializeField]
    private GameObject key_l;
    [SerializeField]
    private GameObject key_r;

    [SerializeField]
    private Element key;

    [SerializeField]
    private GameObject keysParent;

    public override void AddMultipleActions()
    {
        multipleActions.Add(key1, () =>
        {
            AddKey(key1);
        });

        multipleActions.Add(key2, () =>
        {
            AddKey(key2);
        });
    }

    private void AddKey(GameObject half)
    {
        if (half == key1)
        {
            key_l.SetActive(true);
        }

        if (half == key2)
        {
            key_r.SetActive(true);
        }

        // The check runs after each half, so the halves can be used in either order.
        if (key_l.activeSelf && key_r.activeSelf)
        {
            keysParent.SetActive(false);
            key.gameObject.SetActive(true);
            StageBase.Instance.ChooseItem(key, true);
        }
    }
}
