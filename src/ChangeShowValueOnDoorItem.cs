/*
 * Holds one digit of the door puzzle: it stores its position ID and current digit, shows the digit
 * as text, and reports clicks to the owning puzzle with its ID.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChangeShowValueOnDoorItem : MonoBehaviour
{
    [SerializeField] private Text showText;
    [SerializeField] private Button triggerBtn;
    public int ItemID { get; private set; }
    public int AnswerID { get; private set; }

    public void InitItem(int id, Action<int> triggerBtnEvent)
    {
        ItemID = id;

        // Old listeners are cleared only when a new callback is given, so a null callback leaves
        // any earlier wiring in place.
        if (triggerBtnEvent != null)
        {
            triggerBtn.onClick.RemoveAllListeners();
            triggerBtn.onClick.AddListener(() => { triggerBtnEvent(ItemID); });
        }
    }

    public void ChangeAnswer(int answerID)
    {
        AnswerID = answerID;
        showText.text = answerID.ToString();
    }

    public Sequence HideTextAnim()
    {
        var seq = DOTween.Sequence();
        seq.Append(showText.DOFade(0, 0.55f));
        return seq;
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
