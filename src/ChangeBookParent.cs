/*
 * Holds the slots and books of the shelf puzzle. On drop, ChangeBook calls GetBookPosition, which
 * swaps the dropped book with the book in the first slot close enough in x and tweens both to
 * their home heights. After every drop it checks whether each slot holds the book whose id equals
 * the slot index; if so, it slides the door open and enables the box buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeBookParent : MonoBehaviour
{
    [SerializeField] private GameObject[] bookParents;
    [SerializeField] private ChangeBook[] changeBooks;
    [SerializeField] private Button[] boxButtons;
    [SerializeField] private Image door;

    void Start()
    {
        
    }

    public bool GetBookPosition(Vector3 bookPos, int bookId)
    {
        for (int i = 0; i < bookParents.Length; i++)
        {
            // Only x is compared, with a tolerance of sizeDelta.x / 200. For example, a slot 300
            // wide accepts drops within 1.5 of its x. The first matching slot wins.
            if (Mathf.Abs(bookParents[i].transform.position.x - bookPos.x) <= bookParents[i].GetComponent<RectTransform>().sizeDelta.x / 200f)
            {
                // bookId indexes changeBooks directly, so each book's id must equal its position
                // in that array.
                Transform changeBookParentTrs = changeBooks[bookId].transform.parent;
                Transform changeParentTrs = bookParents[i].transform;
                // The slot's first child is the book already there. It moves to the dropped book's
                // former parent, which completes the swap.
                var changeBook = changeParentTrs.GetChild(0);
                changeBook.SetParent(changeBookParentTrs);
                changeBooks[bookId].transform.SetParent(changeParentTrs);
                changeBook.GetComponent<Canvas>().sortingOrder = 2;
                changeBooks[bookId].GetComponent<Canvas>().sortingOrder = 2;
                // Both books tween to x 0 at their stored oldLocalPos.y over 0.4s. The sorting
                // order drops back to 1 when this tween finishes.
                changeBook.transform.DOLocalMove(new Vector3(0, changeBook.GetComponent<ChangeBook>().oldLocalPos.y), 0.4f).OnComplete(() => 
                {
                    changeBook.GetComponent<Canvas>().sortingOrder = 1;
                     changeBooks[bookId].GetComponent<Canvas>().sortingOrder = 1;
                });
                changeBooks[bookId].transform.DOLocalMove(new Vector3(0, changeBooks[bookId].GetComponent<ChangeBook>().oldLocalPos.y), 0.4f);
                CheckAnswer();
                return true;
            }
        }
        CheckAnswer();
        return false;
    }

    public void CheckAnswer()
    {
        for (int i = 0; i < bookParents.Length; i++)
        {
            // Every slot's first child must carry a ChangeBook. The first mismatch exits without
            // opening anything.
            if (bookParents[i].transform.GetChild(0).GetComponent<ChangeBook>().id != i)
            {
                return;
            }
        }
        door.transform.DOLocalMoveX(-350, 0.5f);
        for (int i = 0; i < boxButtons.Length; i++)
        {
            boxButtons[i].interactable = true;
        }
    }

    

    
}
