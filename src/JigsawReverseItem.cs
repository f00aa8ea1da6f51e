/*
 * A tile of the mirrored view: it stores its id, takes its size and sprite, turns fully
 * transparent when given no sprite, and is placed by world position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JigsawReverseItem : MonoBehaviour
{
    [SerializeField]
    RectTransform selfRect;

    [SerializeField]
    Image showImage;

    public int id { get; private set; }

    public int iddd;

    public void InitItem(Vector2 itemSize, int itemId, Sprite showSprite)
    {
        id = itemId;
        selfRect.sizeDelta = itemSize;
        showImage.sprite = showSprite;

        iddd = id;
        if (showSprite == null)
        {
            showImage.DOFade(0, 0);
        }
    }

    public void SetItemPos(Vector3 position)
    {
        selfRect.position = position;
    }
}
