/*
 * A sprite-cycling lock. Each button advances its image to the next sprite, and when every
 * position matches answers, the mini game closes, the hidden item fades in and the entry button
 * fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SpritePasswordInput_099 : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup enterButton;

    [SerializeField]
    private MiniGame miniGame;
    [SerializeField]
    private Image showItem;

    [SerializeField]
    private Button[] spriteButtons;

    [SerializeField]
    private Image[] spriteImages;

    [SerializeField]
    private Sprite[] sprites;

    [SerializeField]
    private int[] answers;

    [SerializeField]
    private int[] currentAnswers;

    [SerializeField]
    private int maxIndex;

    void Awake()
    {
        for (int i = 0; i < spriteButtons.Length; i++)
        {
            int buttonIndex = i;
            spriteButtons[i].onClick.AddListener(delegate
            {
                OnSpriteClick(buttonIndex);
            });
        }
    }

    private void OnDestroy()
    {
        foreach (var button in spriteButtons)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    void OnSpriteClick(int index)
    {
        // Values run from 0 to maxIndex - 1 and wrap; with maxIndex 4, a 3 goes back to 0, so
        // sprites needs at least maxIndex entries.
        currentAnswers[index] = currentAnswers[index] >= maxIndex - 1 ? 0 : currentAnswers[index] + 1;
        spriteImages[index].sprite = sprites[currentAnswers[index]];
        CheckAnswer();
    }

    void CheckAnswer()
    {
        // Only the first answers.Length positions are compared, so currentAnswers must be at least
        // that long; the check runs after every click.
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i]) return;
        }
        // miniGame may be left unassigned, in which case only the fades run.
        if (null != miniGame)
        {
            miniGame.Close();
        }
        showItem.DOFade(1, 0.15f);
        enterButton.DOFade(0, 0.3f).OnComplete(() =>
        {
            enterButton.gameObject.SetActive(false);
        });
    }
}
