/*
 * Runs a two-part puzzle that only counts once PlayElementAction has revealed the book. The rotate
 * button cycles a dial through four states and swaps its sprite. The move-book button slides the
 * books into new slots one at a time, and its fifth click sends all of them back. After every
 * change, CheckAnswer tests whether the dial is at state 2 and all four books have moved; if so,
 * this object slides 600 units left.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_108 : ElementAction
{
    [SerializeField]
    private Image showBook;
    [SerializeField]
    private Button rotateButton;
    [SerializeField]
    private Image rotateImage;
    [SerializeField]
    private Sprite[] rotateSprites;
    [SerializeField]
    private Transform[] books;
    [SerializeField]
    private Transform[] booksParent;
    [SerializeField]
    private Transform[] booksNewParent;
    [SerializeField]
    private Button moveBookButton;

    /// <summary>
    /// Target states: the dial must be at index 2 and the book counter at 4, meaning every book has
    /// moved.
    /// </summary>
    private int rotateAnswer = 2;
    private int booksAnswer = 4;
    private bool bookShow;
    private int currentRotateAnswer;
    private int currentBooksAnswer;

    private void Awake()
    {
        rotateButton.onClick.AddListener(OnRotateClick);
        moveBookButton.onClick.AddListener(OnMoveBookClick);
    }

    private void OnDestroy()
    {
        rotateButton.onClick.RemoveAllListeners();
        moveBookButton.onClick.RemoveAllListeners();
    }

    public override void PlayElementAction()
    {
        bookShow = true;
        showBook.gameObject.SetActive(true);
        CheckAnswer();
    }

    private void OnRotateClick()
    {
        // Cycles 0→1→2→3→0, so rotateSprites needs at least four entries.
        currentRotateAnswer = currentRotateAnswer == 3 ? 0 : currentRotateAnswer + 1;
        rotateImage.sprite = rotateSprites[currentRotateAnswer];
        CheckAnswer();
    }

    private void OnMoveBookClick()
    {
        // The counter runs 0..4. Clicks 1 to 4 move books[0] to books[3] in turn, and click 5
        // wraps to 0 and restores every book, so books and booksNewParent need at least four
        // entries.
        currentBooksAnswer = currentBooksAnswer == 4 ? 0 : currentBooksAnswer + 1;
        if (currentBooksAnswer != 0)
        {
            books[currentBooksAnswer - 1].SetParent(booksNewParent[currentBooksAnswer - 1]);
            // After reparenting, tweening local x to 0 slides the book onto its new parent's x
            // position.
            books[currentBooksAnswer - 1].DOLocalMoveX(0f, 0.4f);
        }
        else
        {
            for (int i = 0; i < books.Length; i++)
            {
                books[i].SetParent(booksParent[i]);
                books[i].DOLocalMoveX(0f, 0.4f);
            }
        }
        CheckAnswer();
    }

    private void CheckAnswer()
    {
        // The bookShow gate lets the dial and books be set in any order, before or after the book
        // is shown.
        if (bookShow && rotateAnswer == currentRotateAnswer && booksAnswer == currentBooksAnswer)
        {
            transform.DOLocalMoveX((transform.localPosition.x - 600f), 0.6f);
        }
    }
}
