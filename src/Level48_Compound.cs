/*
 * Runs a three-slot combining station. A fruit dropped from the item bar is copied into the first
 * empty grid slot. The compound button adds up the types of the placed fruits to decide which
 * seed, if any, to spawn at grid_over. _fruits maps each grid Transform to the fruit copy it
 * holds, and a slot counts as empty when its Transform has no children. Compound clears all three
 * slots every time, whether or not a seed appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Escape.Core;





public class Level48_Compound : MultipleTriggerElement
{
    [Header("local")]
    [SerializeField]
    private Transform grid0;
    [SerializeField]
    private Transform grid1;
    [SerializeField]
    private Transform grid2;
    [SerializeField]
    private Transform grid_over;


    [SerializeField]
    private GameObject seedC;
    [SerializeField]
    private GameObject seedABC;


    [SerializeField]
    private Level48_fruit fruit_A;
    [SerializeField]
    private Level48_fruit fruit_B;
    [SerializeField]
    private Level48_fruit fruit_C;
    [SerializeField]
    private Level48_fruit fruit_AC;
    [SerializeField]
    private Level48_fruit fruit_BC;
    [SerializeField]
    private Level48_fruit fruit_ABC;

    [SerializeField]
    private Button compoundBtn;


    /// <summary>
    /// The keys are the three grids added in Init. A value is null until AddFruit fills that slot,
    /// and it returns to null after DestroyFruit.
    /// </summary>
    private Dictionary<Transform, Level48_fruit> _fruits;
    protected override void Init()
    {
        base.Init();

        _fruits = new Dictionary<Transform, Level48_fruit>();
        _fruits.Add(grid0, null);
        _fruits.Add(grid1, null);
        _fruits.Add(grid2, null);


        compoundBtn.onClick.AddListener(Compound);
    }

    private void OnDestroy()
    {
        compoundBtn.onClick.RemoveAllListeners();
    }

    public override void AddMultipleActions()
    {
        // Each fruit GameObject is registered as a key, but BeTrigger matches by fruit _type
        // rather than by the key object itself.
        multipleActions.Add(fruit_A.gameObject, () =>
        {
            AddFruit(fruit_A);
        });
        multipleActions.Add(fruit_B.gameObject, () =>
        {
            AddFruit(fruit_B);
        });
        multipleActions.Add(fruit_C.gameObject, () =>
        {
            AddFruit(fruit_C);
        });
        multipleActions.Add(fruit_AC.gameObject, () =>
        {
            AddFruit(fruit_AC);
        });
        multipleActions.Add(fruit_BC.gameObject, () =>
        {
            AddFruit(fruit_BC);
        });
        multipleActions.Add(fruit_ABC.gameObject, () =>
        {
            AddFruit(fruit_ABC);
        });
    }


    protected override void BeTrigger(Element element)
    {
        if (element == null)
            return;
        // The dragged element is compared with every registered fruit by _type, so a copy of a
        // fruit still finds its entry.
        foreach (var kv in multipleActions)
        {
            if (element.GetComponent<Level48_fruit>() == null)
                continue;
            if (kv.Key.GetComponent<Level48_fruit>() == null)
                continue;
            if (element.GetComponent<Level48_fruit>()._type == kv.Key.GetComponent<Level48_fruit>()._type)
            {
                // With all three grids full the fruit is not placed, so it stays in the item bar.
                if (CollectionHelper.IsNullOrEmpty(EmptyGrids()))
                    break;
                // The dropped item is destroyed and the selection cleared only when the fruit was
                // actually placed.
                kv.Value();
                Destroy(element.gameObject);
                StageBase.Instance.BaseChooseItem = null;
            }
        }

        // Runs whether or not a match was found, so the item bar is always left with nothing
        // chosen.
        StageBase.Instance.BaseItemBar.UnChooseItem();
    }

    private void Compound()
    {
        // EType values are distinct powers of ten, so the sum counts each type. For example, A + B
        // = 1 + 10 = 11 spawns seedC, and A + B + C = 111 spawns seedABC. Any other mix spawns
        // nothing.
        int sum = 0;
        foreach (var kv in _fruits)
        {
            // A slot counts only if it has a recorded fruit and still holds a child object.
            if (kv.Value != null && kv.Key.childCount > 0)
                sum += (int)kv.Value._type;
        }
        switch (sum)
        {
            case 11:
                // Clones the hidden seed template under the same parent and moves the clone to the
                // grid_over position. The template itself is left untouched.
                GameObject seed_c = Instantiate(seedC, seedC.transform.parent);
                seed_c.SetActive(true);
                seed_c.transform.position = grid_over.transform.position;
                break;
            case 111:
                GameObject seed_abc = Instantiate(seedABC, seedABC.transform.parent);
                seed_abc.SetActive(true);
                seed_abc.transform.position = grid_over.transform.position;
                break;
            default:
                break;
        }
        // Slots are cleared even when the sum matched nothing, so a wrong combination uses up the
        // fruits.
        DestroyFruit(grid0);
        DestroyFruit(grid1);
        DestroyFruit(grid2);
    }

    private void AddFruit(Level48_fruit fruit)
    {
        var grid = EmptyGrids();

        if (CollectionHelper.IsNullOrEmpty(grid))
        {
            return;
        }

        // The copy goes into the first slot that EmptyGrids returned. It is scaled to 0.3 and then
        // snapped to the slot's world position.
        var _fruit = Instantiate(fruit, grid[0]);
        _fruit.transform.localScale = Vector3.one * 0.3f;
        _fruit.gameObject.SetActive(true);

        _fruits[grid[0]] = _fruit;

        _fruit.transform.position = grid[0].transform.position;
    }





    /// <summary>
    /// Returns every grid Transform with no children. When all three slots are occupied, the list
    /// is empty but not null.
    /// </summary>
    private List<Transform> EmptyGrids()
    {


        var grid = new List<Transform>();
        foreach (var item in _fruits)
        {
            if (item.Key.childCount <= 0)
            {
                grid.Add(item.Key);
            }
        }


        return grid;
    }

    private void DestroyFruit(Transform grid)
    {
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(0).gameObject);
        }
        // Resetting the entry makes Compound ignore this slot even while a destroyed child is
        // still attached until the end of the frame.
        _fruits[grid] = null;
    }


}
