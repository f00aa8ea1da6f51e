/*
 * One digit cell of the combination lock. It stores its index and current digit, shows the digit
 * as text, and forwards its button clicks to the owning lock with its ID.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClickChangePasswordItem : MonoBehaviour
{
    [SerializeField] private Text showText;
    [SerializeField] private Button triggerBtn;

    public int ItemID { get; private set; }
    public int AnswerID { get; private set; }

    public void InitItem(int id, System.Action<int> triggerBtnEvent)
    {
        ItemID = id;
        if (triggerBtnEvent != null)
        {
            // Clears earlier listeners so calling InitItem again does not stack clicks. A null
            // callback leaves the existing listeners in place.
            triggerBtn.onClick.RemoveAllListeners();
            triggerBtn.onClick.AddListener(() =>
            {
                // Reads ItemID when the click happens, not when the listener is added.
                triggerBtnEvent(ItemID);
            });
        }
    }

    public void ChangeAnswer(int answerID)
    {
        AnswerID = answerID;
        showText.text = answerID.ToString();
    }

    /// <summary>
    /// Returns a 0.55 s fade-out of the digit text for the caller to sequence.
    /// </summary>
    public Sequence HideTextAnim()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(showText.DOFade(0, 0.55f));
        return seq;
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }

}
