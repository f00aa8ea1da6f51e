/*
 * Drives a picture combination lock. Each button cycles its slot's index and shows the matching
 * sprite. When every slot equals answers, the mini game closes, its entry object is hidden, and
 * the stage is won 0.4 s later.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class PasswordInput_081 : MonoBehaviour
{
    [SerializeField] MiniGame miniGame;
    [SerializeField] GameObject miniGameEnter;
    [SerializeField] protected Button[] spriteButtons;
    [SerializeField] private Image[] pics;
    [SerializeField] protected Sprite[] sprites_1;
    [SerializeField] protected int[] answers;
    [SerializeField] private int[] currentAnswers;

    protected virtual void Start()
    {
        // Buttons are wired only for indices below answers.Length, so answers decides how many
        // slots respond.
        for (int i = 0; i < answers.Length; i++)
        {
            // Copying i gives each closure its own index; capturing the loop variable would hand
            // every button the final value.
            int index = i;
            spriteButtons[i].onClick.AddListener(() =>
            {
                OnSpriteClick(index);
            });
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < answers.Length; i++)
        {
            spriteButtons[i].onClick.RemoveAllListeners();
        }
    }

    protected void OnSpriteClick(int index)
    {
        // The wrap limit comes from the button count, not the sprite count; for example, with 4
        // buttons a slot cycles 0,1,2,3,0.
        if (currentAnswers[index] < spriteButtons.Length - 1)
        {
            currentAnswers[index] += 1;
        }
        else
        {
            currentAnswers[index] = 0;
        }

        pics[index].sprite = sprites_1[currentAnswers[index]];
        // Any mismatch returns early, so only a full match reaches the win steps.
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }

        miniGame.Close();
        if (null != miniGameEnter)
        {
            miniGameEnter.gameObject.SetActive(false);
        }

        // The stage win fires 0.4 s after the close starts.
        Timer.Schedule(0.4f, () =>
        {
            StageBase.Instance.Win();
        }, this);
    }
}
