/*
 * Lets seeds be planted and flowers watered. A dropped seed whose type matches a registered seed
 * runs that flower's GrowUp. The spray button waters every active flower and replays a 3 s water
 * fade. EType also serves as the fruit type, and Level48_Compound sums its values.
 */
using UnityEngine;
using Escape.Core;
using UnityEngine.UI;
using DG.Tweening;

public class Level48_flowerpot : MultipleTriggerElement
{
    public enum EType
    {
        /// <summary>
        /// Each value is ten times the one before, so a sum of up to nine of each type can be read
        /// back digit by digit. For example, A + B + C = 111.
        /// </summary>
        A = 1,
        B = 10,
        C = 100,
        AB = 1000,
        ABC = 10000,
        AC = 100000,
        BC = 1000000,
    }




    #region 物体
    [SerializeField]
    private Button waterSpray;
    [SerializeField]
    private Level48_flower flowerA;
    [SerializeField]
    private Level48_flower flowerB;
    [SerializeField]
    private Level48_flower flowerC;
    [SerializeField]
    private Level48_flower flowerABC;
    [SerializeField]
    private GameObject seedABC;
    [SerializeField]
    private GameObject seedC;

    [SerializeField]
    private Image water;
    #endregion
    /// <summary>
    /// Kept so that a new tap, or OnDestroy, can kill the fade that is still running.
    /// </summary>
    private Sequence waterSequence;
    protected override void Init()
    {
        base.Init();
        waterSpray.onClick.AddListener(OnClickWaterSpray);
    }

    private void OnDestroy()
    {
        waterSpray.onClick.RemoveAllListeners();
        waterSequence?.Kill();
    }

    public override void AddMultipleActions()
    {
        multipleActions.Add(seedABC, () =>
        {
            flowerABC.GrowUp();
        });
        multipleActions.Add(seedC, () =>
        {
            flowerC.GrowUp();
        });

    }

    protected override void BeTrigger(Element element)
    {
        if (element == null)
            return;
        foreach (var kv in multipleActions)
        {
            if (element.GetComponent<Level48_Seed>() == null)
                continue;
            if (kv.Key.GetComponent<Level48_Seed>() == null)
                continue;
            // Seeds are matched by _type, so any seed copy of the right type triggers its flower.
            if (element.GetComponent<Level48_Seed>()._type == kv.Key.GetComponent<Level48_Seed>()._type)
            {
                kv.Value();
                Destroy(element.gameObject);
                StageBase.Instance.BaseChooseItem = null;
            }
        }

        StageBase.Instance.BaseItemBar.UnChooseItem();
    }

    private void OnClickWaterSpray()
    {
        TryWaterFlower(flowerA);
        TryWaterFlower(flowerB);
        TryWaterFlower(flowerC);
        TryWaterFlower(flowerABC);

        // A tap during a running fade restarts it from the beginning: 0.6 + 0.5 + 0.4 + 0.4 + 0.5
        // + 0.6 = 3.0 s.
        waterSequence = ResetSequence(waterSequence);
        waterSequence.Append(water.DOFade(0.2f, 0.6f));
        waterSequence.AppendInterval(0.5f);
        waterSequence.Append(water.DOFade(0.1f, 0.4f));
        waterSequence.Append(water.DOFade(0.2f, 0.4f));
        waterSequence.AppendInterval(0.5f);
        waterSequence.Append(water.DOFade(0, 0.6f));
    }

    private void TryWaterFlower(Level48_flower flower)
    {
        // Inactive flowers are skipped, so a flower can bear fruit only once it is shown.
        if (flower != null && flower.gameObject.activeSelf)
            flower.BeWater();
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
