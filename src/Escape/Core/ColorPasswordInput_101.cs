/*
 * A color-combination puzzle: each slot button steps its slot through a cycle of sprites, and
 * after every click the chosen indices are compared with the answer array. When every one matches,
 * the mini game closes and a win follows 0.4 seconds later. A separate button shows or hides a
 * side image and swaps its own sprite. Awake attaches the listeners and OnDestroy removes them.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Escape.Core
{
    public class ColorPasswordInput_101 : MonoBehaviour
    {
        /// <summary>
        /// Starts true, so the first click hides leftShow and sets glassSprites[1].
        /// </summary>
        private bool isOpen = true;

        [SerializeField] private MiniGame miniGame;

        [SerializeField] private Button openButton;

        [SerializeField] private Sprite[] glassSprites;
        [SerializeField] private Image leftShow;


        [SerializeField] private Button[] spriteButtons;
        [SerializeField] private Image[] glassImages;
        [SerializeField] private Sprite[] sprites;

        [SerializeField] private int[] answers;
        [SerializeField] private int[] currentAnswers;

        [SerializeField] private int maxIndex;


        void Awake()
        {
            for (int i = 0; i < spriteButtons.Length; i++)
            {
                // A copy per iteration, so each lambda keeps its own slot rather than the loop's
                // final value.
                int index = i;
                spriteButtons[i].onClick.AddListener(() => { OnSpriteClick(index); });
            }

            openButton.onClick.AddListener(OnOpenClick);
        }

        void OnDestroy()
        {
            foreach (var btn in spriteButtons)
            {
                btn.onClick.RemoveAllListeners();
            }

            openButton.onClick.RemoveAllListeners();
        }


        void OnOpenClick()
        {
            if (isOpen)
            {
                leftShow.gameObject.SetActive(false);
                openButton.transform.GetComponent<Image>().sprite = glassSprites[1];
            }
            else
            {
                leftShow.gameObject.SetActive(true);
                openButton.transform.GetComponent<Image>().sprite = glassSprites[0];
            }

            isOpen = !isOpen;
        }


        void OnSpriteClick(int index)
        {
            // Cycles 0 to maxIndex-1; with maxIndex 4, 3 wraps to 0.
            currentAnswers[index] = currentAnswers[index] >= maxIndex - 1 ? 0 : currentAnswers[index] + 1;
            glassImages[index].sprite = sprites[currentAnswers[index]];
            CheckAnswer();
        }

        void CheckAnswer()
        {
            // Only answers.Length entries are compared, so later entries of currentAnswers don't
            // matter.
            for (int i = 0; i < answers.Length; i++)
            {
                if (answers[i] != currentAnswers[i])
                    return;
            }

            miniGame.Close();


            Timer.Schedule(0.4f, () => { StageBase.Instance.Win(); }, this);
        }
    }
}
