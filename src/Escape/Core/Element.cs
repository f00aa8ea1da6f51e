/*
 * A clickable, draggable UI element that can be collected into the item bar, chosen, and dropped
 * onto another element to combine with it. Awake caches components and the space used for
 * dragging. Clicks go to StageBase, which combines the chosen item into Affected or Door elements,
 * collects an uncollected collectible, or toggles which item is chosen. A drag records its
 * starting parent and position in OnBeginDrag and follows the pointer through DragMove. OnEndDrag
 * casts at the element's position for an Element whose CanCombineElement accepts it, and any other
 * drop snaps back through CancelDrag. The collectEnd flag blocks clicks and drags while the
 * collect and scale tweens run.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Escape.Core
{
    public class Element : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Selects click and combine behavior: Affected and Door route clicks to combining, an
        /// Affected element accepts an Affect element in CanCombineElement, and Flag also gets hit
        /// testing at the end of a drag.
        /// </summary>
        public ElementType elementType;
        /// <summary>
        /// Free moves the element under the canvas while dragging; Horizontal and Vertical lock one
        /// axis and clamp the other in DragMove.
        /// </summary>
        public DragType dragType = DragType.Free;
        /// <summary>
        /// Clamp range for the free axis of a Horizontal or Vertical drag, in the local coordinates
        /// of parentRectTransform.
        /// </summary>
        public float dragMinPosition = 0;
        public float dragMaxPosition = 0;
        /// <summary>
        /// Subtracted from the grab point in SetDragOffset, which shifts where the element sits
        /// relative to the pointer.
        /// </summary>
        [SerializeField]
        protected float shifitingX = 0;
        [SerializeField]
        protected float shifitingY;
        /// <summary>
        /// Cleared once the element is collected, so later clicks choose it instead of collecting
        /// it again.
        /// </summary>
        public bool isCollectible;
        /// <summary>
        /// Activated when the element is collected or when something combines into it.
        /// </summary>
        [SerializeField]
        protected GameObject openObj;
        /// <summary>
        /// Effect invoked after openObj in both CollectItem and CombineElement.
        /// </summary>
        [SerializeField]
        protected ElectronicEffect affect;

        public bool isDraggable;
        /// <summary>
        /// When set, drags move parentElement instead of this element, and the drag ends without
        /// hit testing.
        /// </summary>
        public bool isMoveParent;
        /// <summary>
        /// Marks an element that begins already collected; Awake sets the collection flags to
        /// match.
        /// </summary>
        [SerializeField]
        protected bool isSelect;
        /// <summary>
        /// Passed to StageBase.CollectItem so the element is not reparented to the stage before its
        /// animation.
        /// </summary>
        [SerializeField]
        protected bool notSetParent;
        /// <summary>
        /// Must equal the other element's id for a combine.
        /// </summary>
        public int id;
        [NonSerialized]
        public RectTransform rectTransform;
        /// <summary>
        /// While true, OnBeginDrag refuses new drags.
        /// </summary>
        [NonSerialized]
        public bool lockDrag = false;
        /// <summary>
        /// Space that DragMove converts pointer positions into: the canvas for collectibles,
        /// otherwise the direct parent.
        /// </summary>
        [NonSerialized]
        public RectTransform parentRectTransform;

        protected UnityEngine.UI.Image itemImage;
        protected Collider2D itemCollider;
        /// <summary>
        /// True from a started drag until the snap-back tween finishes or the drag ends without hit
        /// testing; it blocks clicks and a second drag in the meantime.
        /// </summary>
        protected bool isDragging;
        protected Canvas canvas;
        protected Transform oldParentTransform;
        protected Vector2 oldPosition;
        protected Element parentElement;
        private Vector2 dragOffset;
        protected Transform newChildTransform;
        protected Sequence chooseSequene;
        /// <summary>
        /// False while a collect, selection or end-of-drag tween runs; clicks and drags are ignored
        /// until it is true again.
        /// </summary>
        protected bool collectEnd = true;
        [HideInInspector]
        public bool isCollected;
        /// <summary>
        /// Scale recorded at selection or at the start of a drag, restored by UnChooseItem and by
        /// the end-of-drag tween.
        /// </summary>
        protected float chooseItemScale;

        protected virtual void Awake()
        {
            // Requires a scene object named GameController that carries a Canvas.
            canvas = GameObject.Find("GameController").GetComponent<Canvas>();
            itemImage = transform.GetComponent<Image>();
            itemCollider = transform.GetComponent<Collider2D>();
            rectTransform = GetComponent<RectTransform>();
            parentRectTransform = isCollectible ? canvas.transform as RectTransform : rectTransform.parent.GetComponent<RectTransform>();
            // Null when the parent has no Element; only elements with isMoveParent use it.
            parentElement = parentRectTransform.GetComponent<Element>();
            // An Affected element's first child stays hidden until something combines into it.
            if (elementType == ElementType.Affected && transform.childCount > 0)
            {
                newChildTransform = transform.GetChild(0);
                newChildTransform.gameObject.SetActive(false);
            }
            if (isSelect)
            {
                isCollected = true;
                isDraggable = true;
                isCollectible = false;
            }
            // Init is the hook for subclasses, and it runs after every cached reference is set.
            Init();
        }

        protected virtual void Init()
        {

        }

        protected virtual void Start()
        {
            if (isSelect)
            {
                // A preselected item needs moveEnd set to true, otherwise StageBase.ChooseItem
                // ignores it.
                StageBase.Instance.SetMoveEnd(true);
            }
            if (isCollectible && !isCollected)
            {
                collectEnd = true;
            }
        }

        public virtual bool CanCombineElement(Element element)
        {
            // Only an Affected element accepts a dropped Affect element, and only with the same
            // id: Affected id 4 accepts Affect id 4 but not Affect id 5, and not another Affected
            // element with id 4.
            if (elementType == ElementType.Affected && element.elementType == ElementType.Affect && id == element.id)
            {
                return true;
            }
            return false;
        }

        public virtual void CombineElement(Element element)
        {
            // Shows the hidden child, then openObj, then runs the effect; the element passed in is
            // not used here.
            if (null != newChildTransform)
            {
                newChildTransform.gameObject.SetActive(true);
            }
            if(openObj != null)
            {
                openObj.SetActive(true);
            }
            affect?.Callback();
        }

        protected void CollectItem()
        {
            // StageBase animates the element into the item bar, while openObj and affect run
            // straight away rather than when the tween ends.
            StageBase.Instance.CollectItem(this, notSetParent);
            if(openObj != null)
            {
                openObj.SetActive(true);
            }
            affect?.Callback();
        }

        protected void CancelDrag(TweenCallback completion = null)
        {
            // Hit testing comes back at once, but isDragging stays true and the old parent is
            // restored only after the 0.2 second tween, so no new drag can start while the element
            // is returning.
            ResetAllComponent();
            rectTransform.DOMove(oldPosition, 0.2f).OnComplete(() =>
            {
                isDragging = false;
                rectTransform.SetParent(oldParentTransform);
                if (completion != null)
                {
                    completion();
                }
            });
        }

        public void ResetAllComponent()
        {
            itemImage.raycastTarget = true;
            if (itemCollider != null)
            {
                itemCollider.enabled = true;
            }
        }


        // 以下为载入物体载入BarUI

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A click that ends a drag is ignored.
            if (isDragging)
            {
                return;
            }
            if (!collectEnd)
            {
                return;
            }
            // Affected and Door elements are never collected; a click tries to combine the chosen
            // item into them.
            if (elementType == ElementType.Affected || elementType == ElementType.Door)
            {
                StageBase.Instance.CombineElements(this, false);
                return;
            }
            if (isCollectible && !isCollected)
            {
                // With a full bar nothing changes and the item stays in the scene.
                if (!StageBase.Instance.BaseItemBar.HaveSpace())
                {
                    DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full."));
                    return;
                }
                // collectEnd blocks input until the callback scheduled on Timer with 1.6 sets it
                // back.
                collectEnd = false;
                isCollected = true;
                isDraggable = true;
                isCollectible = false;
                CollectItem();
                Timer.Schedule(1.6f, () =>
                {
                    collectEnd = true;
                }, this);
                return;
            }
            // A collected item toggles the selection, or switches it to itself.
            if (isCollected)
            {
                collectEnd = false;
                StageBase.Instance.ChooseItem(this);
                Timer.Schedule(1.6f, () =>
                {
                    collectEnd = true;
                }, this);
                collectEnd = true;
                return;
            }
            collectEnd = true;
        }

        public void InitiativeCollectItem()
        {
            // Collects without the click checks, so collectEnd and free space in the bar are not
            // tested.
            isCollected = true;
            isDraggable = true;
            isCollectible = false;
            CollectItem();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!collectEnd)
            {
                return;
            }
            // Set before the draggable checks, so a press on any element sets the flag; OnEndDrag
            // clears it.
            ScaleAndTranslate.isDrag = true;
            if (!isDraggable)
            {
                return;
            }

            if (lockDrag || isDragging)
            {
                return;
            }

            isDragging = true;
            if (!isCollected)
            {
                SoundHelper.PlaySound("item_click_down");
            }
            if (isMoveParent)
            {
                // Only the parent's grab offset is set; no old parent or position is recorded, and
                // OnDrag then moves the parent.
                parentElement.SetDragOffset(eventData);
                return;
            }
            if (isCollected)
            {
                // Dragging a collected item chooses it without unchoosing it if it is already
                // chosen; a full bar only shows a toast, and the drag still goes ahead.
                if (StageBase.Instance.BaseItemBar.HaveSpace())
                {
                    StageBase.Instance.ChooseItem(this, false);
                }
                else
                {
                    DialogManager.ShowDialog(DialogType.Toast, new ToastContext("The prop bars are full."));
                }
            }
            SetDragOffset(eventData);
            // Recorded before OnDrag tweens the scale to 1, so the end-of-drag tween can restore
            // the original size.
            chooseItemScale = rectTransform.localScale.x;
            // CancelDrag restores this parent and position, for Free drags and Flags alike.
            oldParentTransform = rectTransform.parent;
            oldPosition = rectTransform.position;
            if (dragType == DragType.Free)
            {
                // Free drags move under the canvas so the item is drawn above other objects.
                rectTransform.SetParent(canvas.transform);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!collectEnd)
            {
                return;
            }
            if (!isDragging)
            {
                return;
            }

            var mousePos = eventData.position;
            if (isMoveParent && parentElement != null)
            {
                parentElement.DragMove(mousePos);
                return;
            }
            // The scale tween starts again on every drag event, bringing the item to full size
            // while it moves.
            rectTransform.DOScale(1f, 0.5f);
            DragMove(mousePos);

        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            ScaleAndTranslate.isDrag = false;
            if (!collectEnd)
            {
                return;
            }
            if (!isDragging)
            {
                return;
            }
            if (!isCollected)
            {
                SoundHelper.PlaySound("item_click_up");
            }
            // Constrained sliders and handles that move their parent simply stop where they are;
            // only Free drags and Flags go on to hit testing and the snap-back.
            if ((dragType != DragType.Free && elementType != ElementType.Flag) || isMoveParent)
            {
                isDragging = false;
                return;
            }
            // Input stays blocked until the item has shrunk back to chooseItemScale.
            collectEnd = false;
            rectTransform.DOScale(chooseItemScale, 0.5f).OnComplete(()=> {
                collectEnd = true;
            });
            var isNeedToMoveBack = true;

            // 去掉射线屏蔽，使用射线检测当下放物品落脚点
            itemImage.raycastTarget = false;
            if (null != itemCollider)
            {
                itemCollider.enabled = false;
            }
            // The element's own collider was just disabled so that the cast does not report the
            // element itself; CancelDrag turns it back on.
            RaycastHit2D hit = Physics2D.Raycast(rectTransform.position, Vector3.forward);
            if (hit)
            {
                // A hit without an Element, or with one that refuses this element, leaves
                // isNeedToMoveBack true.
                var hitElement = hit.transform.GetComponent<Element>();
                if (hitElement != null && hitElement.CanCombineElement(this))
                {
                    EndDragHitItemCallBack(hitElement, ref isNeedToMoveBack);
                }
            }
            // Every drop that is not handled returns to where the drag began.
            if (isNeedToMoveBack)
            {
                CancelDrag(null);
            }
        }

        /// <summary>
        /// needCancelDrag is cleared only for collected items; an uncollected item still snaps back
        /// even over a valid target.
        /// </summary>
        public virtual void EndDragHitItemCallBack(Element hitItem, ref bool needCancelDrag)
        {
            if (!isCollected)
            {
                return;
            }
            needCancelDrag = false;
            // StageBase combines this element into hitItem and destroys it, clearing the selection
            // first if it was chosen.
            StageBase.Instance.CombineElements(hitItem, this, false);
        }

        /// <summary>
        /// 计算拖动偏移
        /// </summary>
        public void SetDragOffset(PointerEventData eventData)
        {
            var mousePos = eventData.position;
            // The grab point is taken in the element's own local space, minus the shifting values,
            // and DragMove subtracts it so that point stays under the pointer. Example: grabbing
            // 20 units right of the pivot with no shift gives (20, 0), and a pointer at parent x
            // 120 places the element at x 100.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, mousePos, canvas.worldCamera, out dragOffset);
            dragOffset -= new Vector2(shifitingX, shifitingY);
        }

        public void DragMove(Vector3 screenPosition)
        {
            Vector2 localPosition;
            // A point that does not map onto the parent's plane leaves the element where it is.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, canvas.worldCamera, out localPosition))
            {
                localPosition -= dragOffset;

                switch (dragType)
                {
                    // Example with a range of 0 to 200: a target x of 250 becomes 200, and y keeps
                    // its current value.
                    case DragType.Horizontal:
                        localPosition.x = Mathf.Clamp(localPosition.x, dragMinPosition, dragMaxPosition);
                        localPosition.y = rectTransform.anchoredPosition.y;
                        break;
                    case DragType.Vertical:
                        localPosition.y = Mathf.Clamp(localPosition.y, dragMinPosition, dragMaxPosition);
                        localPosition.x = rectTransform.anchoredPosition.x;
                        break;
                    // Free drags are not clamped.
                    case DragType.Free:
                    default:
                        break;
                }
                rectTransform.anchoredPosition = localPosition;
            }
        }

        /// <summary>
        /// 选中物品
        /// </summary>
        public virtual void ChooseItem()
        {
            chooseItemScale = rectTransform.localScale.x;
            // The sequence is created empty here and is only killed in UnChooseItem; subclasses
            // can fill it.
            chooseSequene = DG.Tweening.DOTween.Sequence();
        }

        /// <summary>
        /// 取消选中
        /// </summary>
        public virtual void UnChooseItem()
        {
            // Restores the scale recorded in ChooseItem.
            rectTransform.localScale = Vector3.one * chooseItemScale;
            chooseSequene.Kill();
        }

        /// <summary>
        /// 从剧情直接选中的物品
        /// </summary>
        public virtual void StageCollect()
        {
            // For spawned items: no openObj or effect runs, isCollectible is left unchanged, and
            // the item is always reparented to the stage.
            StageBase.Instance.CollectItem(this, false);
            isCollected = true;
            isDraggable = true;
        }
    }
}
