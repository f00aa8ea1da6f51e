/*
 * Cycles through its child objects: each combine hides every child, shows the child at index id −
 * minId, then increments id. Awake sets up its own references instead of calling the base Awake.
 * Clicks follow the usual Affected, collect and choose branches. After a stage combine, a hint
 * toast appears when id is one above minId.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoreChildElement : Element
{
     [SerializeField] private int minId; //最小的id
    [SerializeField] private int maxId; //最大的id

    protected override void Awake()
    {
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        itemImage = transform.GetComponent<Image>();
        itemCollider = transform.GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
        // Collectible items measure against the canvas on GameController; the others use their
        // direct parent.
        parentRectTransform = isCollectible ? canvas.transform as RectTransform : rectTransform.parent.GetComponent<RectTransform>();
        parentElement = parentRectTransform.GetComponent<Element>();
        // A pre-selected item starts as already collected and draggable.
        if (isSelect)
        {
            isCollected = true;
            isDraggable = true;
            isCollectible = false;
        }
    }
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (isDragging)
        {
            return;
        }
        if (elementType == ElementType.Affected)
        {
            StageBase.Instance.CombineElements(this);
            // Read after the stage combine; with minId 5, the toast shows when id is 6.
            if (id - minId == 1)
            {
                var context =new ToastContext("I need something to make the fingerprints clear.");
                DialogManager.ShowDialog(DialogType.Toast,context,DialogShowOption.STACK);
            }
        }
        else if (isCollectible && !isCollected)
        {
            isCollected = true;
            isDraggable = true;
            isCollectible = false;
            CollectItem();
        }
        else if (isCollected)
        {
            StageBase.Instance.ChooseItem(this);
        }
    }

    public override void CombineElement(Element element)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        // Example: minId 3, id 4, three children: child 1 is shown and id becomes 5. Once id −
        // minId reaches the child count, all children stay hidden and id stops advancing.
        if (transform.childCount > id - minId)//子类个数
        {
            transform.GetChild(id - minId).gameObject.SetActive(true);
            id++;
        }

    }
}
