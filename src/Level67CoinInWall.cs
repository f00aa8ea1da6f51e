/*
 * Takes items combined onto it and reacts by their Level67Target kind. A coin lights up the next
 * coin image in order and wins the stage once all are lit. A code spawns a fresh draggable code
 * item straight into the collection.
 */
using System;
using System.Collections.Generic;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class Level67CoinInWall : Escape.Core.Element
{
    [SerializeField] private List<Image> coins;
    [SerializeField] Escape.Core.Element code;
    private int index;
    public override void CombineElement(Escape.Core.Element element)
    {
        base.CombineElement(element);
        BeTrigger(element);
    }
    
    /// <summary>
    /// If the combined element has no Level67Target, the lookup throws. The exception is written to
    /// the console and then rethrown.
    /// </summary>
    void BeTrigger(Escape.Core.Element element)
    {
        try
        {
            if (element.GetComponent<Level67Target>().type == Level67Target.ETargetType.code)
            {
                AddCode();
            }
            else if (element.GetComponent<Level67Target>().type == Level67Target.ETargetType.coin)
            {
                AddCoin();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }

    void AddCoin()
    {
        // index counts the coins inserted so far. With 3 images, the first coin whitens coins[0],
        // and the third whitens coins[2] and calls Win.
        index++;
        if (index <= coins.Count)
        {
            coins[index - 1].color = Color.white;
        }
        if (index >= coins.Count)
        {
            StageBase.Instance.Win();
        }
    }

    void AddCode()
    {
        // The local variable hides the field, so this.code is the template being copied. The copy
        // goes under the same parent, at this object's position.
        var code = Instantiate(this.code, transform.parent);
        code.transform.position = transform.position;
        code.gameObject.SetActive(true);
        StageBase.Instance.CollectItem(code, false);
        code.isDraggable = true;
        code.isCollected = true;
    }
}
