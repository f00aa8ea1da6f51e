/*
 * A time machine that accepts one of three paper items at a time. A dropped paper is handed to
 * Level69_inputPaper for display. If a paper is already loaded, the dropped one is returned to the
 * inventory instead. The machine button slides the loaded paper in or out. currentPaper and
 * containsPaper are shared state: Level69_inputPaper clears them when the paper is taken back, and
 * MiniGame69_1 reads them.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level69_TimeMachine : MultipleTriggerElement
{
    [SerializeField] private MultipleTriggerElementItem pastPre;
    [SerializeField] private MultipleTriggerElementItem nowPre;
    [SerializeField] private MultipleTriggerElementItem futurePre;

    [SerializeField] private Button machineBtn;
    [SerializeField] private Level69_inputPaper _inputPaper;

    [HideInInspector] public MultipleTriggerElementItem currentPaper;
    [HideInInspector] public bool containsPaper;
    protected override void Init()
    {
        base.Init();
        machineBtn.onClick.AddListener(OnClickMachineBtn);
    }

    private void OnDestroy()
    {
        machineBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Each paper template's game object is tied to its handler, so dropping that paper runs the
    /// matching Input method.
    /// </summary>
    public override void AddMultipleActions()
    {
        multipleActions.Add(pastPre.gameObject,InputPastPaper);
        multipleActions.Add(nowPre.gameObject,InputNowPaper);
        multipleActions.Add(futurePre.gameObject,InputFuturePaper);
    }

    void InputPastPaper()
    {
        Debug.LogWarning("InputPastPaper");
        // With a slot already occupied, the dropped paper is not lost: a copy is made and
        // collected again.
        if (currentPaper != null)
        {
            GoBackPaper(pastPre);
            return;
        }

        currentPaper = pastPre;
        AddPaper(currentPaper);
    }
    
    void InputNowPaper()
    {
        Debug.LogWarning("InputNowPaper");
        if (currentPaper != null)
        {
            GoBackPaper(nowPre);
            return;
        }
        
        currentPaper = nowPre;
        AddPaper(currentPaper);
    }
    
    void InputFuturePaper()
    {
        Debug.LogWarning("InputFuturePaper");
        if (currentPaper != null)
        {
            GoBackPaper(futurePre);
            return;
        }
        
        currentPaper = futurePre;
        AddPaper(currentPaper);
    }

    void OnClickMachineBtn()
    {
        // Without a loaded paper, the button does nothing. Otherwise each press flips between
        // sliding the paper in and sliding it out.
        if (currentPaper == null) return;
        if (containsPaper)
        {
            _inputPaper.DoOutPaper();
            containsPaper = false;
        }
        else
        {
            _inputPaper.DoInputPaper();
            containsPaper = true;
        }
    }

    void GoBackPaper(MultipleTriggerElementItem item)
    {
        // The copy appears at the input slot's position and StageCollect then takes it into the
        // inventory.
        var element = Instantiate(item,transform.parent).GetComponent<Element>();
        element.transform.position = _inputPaper.transform.position;
        element.gameObject.SetActive(true);
        element.StageCollect();
    }


    void AddPaper(MultipleTriggerElementItem paperPre)
    {
        _inputPaper.AddPaper(paperPre);
    }
}
