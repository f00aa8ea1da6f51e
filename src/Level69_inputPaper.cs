/*
 * Shows the paper loaded into the time machine and animates it in and out. When the slide-in
 * finishes, it displays the date for that paper's id. Clicking the paper hands a copy back to the
 * inventory and clears both this slot and the machine's state, so another paper can be inserted.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level69_inputPaper : Element
{
    [SerializeField] private Level69_TimeMachine timeMachine;
    [SerializeField] private Image inputPaper;
    [SerializeField] private Text ShowText;
    [HideInInspector] public MultipleTriggerElementItem currentElement;

    private Vector3 oriPos;

    private Sequence paperSequence;

    private void Awake()
    {
        // oriPos is the resting position. The paper starts 120 units above it.
        oriPos = inputPaper.rectTransform.anchoredPosition;
        inputPaper.rectTransform.localPosition = oriPos + Vector3.up * 120f;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // An empty slot ignores clicks.
        if (currentElement == null) return;
        // A slide still running is stopped, so its ShowMessage never reads the cleared paper.
        paperSequence.Kill();
        HideMessage();
        inputPaper.gameObject.SetActive(false);
        // The copy is made before currentElement is cleared below, because it is built from that
        // template.
        var element = Instantiate(currentElement, timeMachine.transform.parent).GetComponent<Element>();
        element.transform.position = inputPaper.transform.position;
        timeMachine.currentPaper = null;
        timeMachine.containsPaper = false;
        currentElement = null;
        element.gameObject.SetActive(true);
        element.StageCollect();
    }

    public void AddPaper(MultipleTriggerElementItem paperPre)
    {
        currentElement = paperPre;
        inputPaper.gameObject.SetActive(true);
        // A newly added paper always appears at its resting position, whatever the last slide left
        // behind.
        inputPaper.rectTransform.anchoredPosition = oriPos;
    }

    public void DoInputPaper()
    {
        // The paper snaps to its resting position and then rises to local Y 120 over 0.3 s.
        // ShowMessage runs only after the rise completes.
        inputPaper.rectTransform.localPosition = oriPos;
        paperSequence = ResetSequence(paperSequence);
        paperSequence.Append(inputPaper.rectTransform.DOLocalMoveY(120f, 0.3f));
        paperSequence.OnComplete(ShowMessage);
    }

    public void DoOutPaper()
    {
        // This is the reverse of DoInputPaper: the paper snaps to 120 up, the text clears at once,
        // and the paper slides down to local Y 0.
        inputPaper.rectTransform.localPosition = oriPos + Vector3.up * 120f;
        HideMessage();
        paperSequence = ResetSequence(paperSequence);
        paperSequence.Append(inputPaper.rectTransform.DOLocalMoveY(0f, 0.3f));
    }

    void ShowMessage()
    {
        // Only ids 1, 2 and 3 set a message. Any other id leaves the text unchanged.
        switch (currentElement.id)
        {
            case 1:
                //2006.3.18
                ShowText.text = "2006.3.18";
                break;
            case 2:
                //____.2.29
                ShowText.text = "____.2.29";
                break;
            case 3:
                //2011.6.30
                ShowText.text = "2011.6.30";
                break;
        }
    }

    void HideMessage()
    {
        ShowText.text = "";
    }

    /// <summary>
    /// The previous sequence is killed so that two slides never fight over the same rect. A new
    /// empty sequence is returned for the caller to fill.
    /// </summary>
    Sequence ResetSequence(Sequence sequence)
    {
        if (sequence != null)
        {
            sequence.Kill();
        }

        sequence = DOTween.Sequence();
        return sequence;
    }
}
