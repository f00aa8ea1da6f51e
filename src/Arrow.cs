/*
 * Each arrow button checks whether it is the next after the shared index held by ArrowParent. A
 * correct click highlights it and advances the index, and reaching 8 completes the puzzle. A wrong
 * click resets every arrow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{
    [SerializeField] private ArrowParent arrowParent;

    [SerializeField] private int selfIndex;

    [SerializeField] private Image bg;

    [SerializeField] private Button myButton;

    [SerializeField] private Sprite normalSprite;

    [SerializeField] private Sprite selectSprite;

    public void Init()
    {
        // Only the arrow with index 1 starts highlighted, matching the parent's starting index of
        // 1.
        if (selfIndex == 1)
        {
            bg.sprite = selectSprite;
        }
        else
        {
            bg.sprite = normalSprite;
        }

        myButton.onClick.AddListener(OnButtonClicked);
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    private void OnButtonClicked()
    {
        int selectIndex = arrowParent.GetSelectIndex();
        selectIndex += 1;


        if (selectIndex == selfIndex)
        {
            bg.sprite = selectSprite;
            arrowParent.SetSelectIndex(selectIndex);

            if (selectIndex == 8)
            {
                arrowParent.Success();
            }
        }
        else
        {
            // Dispose runs before Init so each button keeps one listener instead of gaining
            // another on every reset.
            arrowParent.SetSelectIndex(1);
            arrowParent.Dispose();
            arrowParent.Init();
        }
    }


    public void ShowNormalState()
    {
        bg.sprite = normalSprite;
    }
}
