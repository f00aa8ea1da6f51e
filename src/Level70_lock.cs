/*
 * A chained lock opened in stages, with each stage tied to a different item. Using liquid nitrogen
 * freezes the chains and sets the lock's id to 2. Using the hammer shatters them and sets the id
 * to 3. Using the key wins the stage.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level70_lock : MultipleTriggerElement
{
    [SerializeField] private GameObject key;
    [SerializeField] private GameObject liquidNitrogen;
    [SerializeField] private GameObject hammer;

    [SerializeField] private Image chains;
    [SerializeField] private Sprite chainsFrozen;
    [SerializeField] private Sprite chainsDestruction;

    public override void AddMultipleActions()
    {
        multipleActions.Add(key, OnTriggerKey);
        multipleActions.Add(liquidNitrogen, OnTriggerLiquidNitrogen);
        multipleActions.Add(hammer, OnTriggerHammer);
    }

    public override void CombineElement(Element element)
    {
        // Only an element whose id matches the lock's current id reaches base. This is what
        // enforces the order: once id is 2, only an item with id 2 is accepted.
        if (element == null || element.id != id)
        {
            return;
        }

        base.CombineElement(element);
    }

    void OnTriggerKey()
    {
        StageBase.Instance.Win();
    }
    
    void OnTriggerLiquidNitrogen()
    {
        // Raising the id is what lets the next item in the sequence be combined.
        id = 2;
        chains.sprite = chainsFrozen;
    }
    
    void OnTriggerHammer()
    {
        id = 3;
        chains.sprite = chainsDestruction;
    }
}
