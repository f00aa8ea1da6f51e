/*
 * A machine that swaps items. Combining a code or coin item releases whatever item the machine is
 * holding, so the player can collect it. It then places a fresh instance of the inserted kind at
 * the grid. target always holds the item currently inside the machine.
 */
using System;
using UnityEngine;

public class Level67_Machine : Escape.Core.Element
{
    [SerializeField] private Escape.Core.Element codePre;
    [SerializeField] private Escape.Core.Element coinPre;
    [SerializeField] private Transform grid;
    [SerializeField] private Transform outPos;
    [SerializeField] private Escape.Core.Element target;
    
    public override void CombineElement(Escape.Core.Element element)
    {
        base.CombineElement(element);
        BeTrigger(element);
    }
    
    /// <summary>
    /// If the combined element has no Level67Target, the lookup throws. The exception is logged and
    /// rethrown.
    /// </summary>
    void BeTrigger(Escape.Core.Element element)
    {
        try
        {
            if (element.GetComponent<Level67Target>().type == Level67Target.ETargetType.code)
            {
                InputCode();
            }
            else if (element.GetComponent<Level67Target>().type == Level67Target.ETargetType.coin)
            {
                InputCoin();
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }

    //放入密码
    void InputCode()
    {
        // The held item leaves the machine: it is reparented beside the machine, placed at outPos,
        // and made collectible.
        target.transform.SetParent(transform.parent);
        target.transform.position = outPos.position;
        target.isCollectible = true;
        var code = Instantiate(codePre, grid);
        code.transform.position = grid.transform.position;
        code.gameObject.SetActive(true);
        // The new copy becomes the held item, so the next insertion releases it in turn.
        target = code;
    }
    
    //放入金币
    void InputCoin()
    {
        // Unlike InputCode, this parents the released item to outPos itself and centres it there.
        target.transform.SetParent(outPos);
        target.transform.localPosition = Vector3.zero;
        target.isCollectible = true;
        var coin = Instantiate(coinPre, grid);
        coin.transform.position = grid.transform.position;
        coin.gameObject.SetActive(true);
        target = coin;
    }
}
