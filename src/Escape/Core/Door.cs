/*
 * A door element that becomes satisfied when a Key element is combined with it. CombineElement
 * sets isUnlocked and calls CheckCondition, which reads IsSatisfied. On load, the door shows its
 * opened sprite if the current level is passed and its Id is in PassIndexs. Open swaps the sprite,
 * shakes the door, bumps the GameView scale and fades in lights that then pulse forever. It also
 * pans the scene rect and shows a looping arrow. Only copy-drags and flags go through the raycast
 * combine when a drag ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Escape.Core {
    public class Door : ConditionElement {
        /// <summary>
        /// Compared against the level's PassIndexs in Awake to decide whether the door starts
        /// opened.
        /// </summary>
        [SerializeField]
        protected int Id = 1;
        [SerializeField]
        protected Image doorImage;
        [SerializeField]
        protected Sprite openedSprite;
        [SerializeField]
        protected RectTransform gameChildRect;
        [SerializeField]
        protected Image arrow;
        [SerializeField]
        protected GameHUD gameHud;
        [SerializeField]
        protected Image lightBg;
        [SerializeField]
        protected Image light;
        public DoorType doorType;
        /// <summary>
        /// Set only by combining a Key, and returned by IsSatisfied.
        /// </summary>
        bool isUnlocked = false;
        /// <summary>
        /// tweener runs the looping arrow scale and lightSeq runs the looping light pulse; each is
        /// killed before it is rebuilt and again on destroy.
        /// </summary>
        Sequence tweener;
        Sequence lightSeq;
        protected virtual void Awake() {
            var vo = GameData.GetLevelVoByLevel(GameData.GetCurrentLevel());
            if (vo.Pass) {
                // Every matching entry sets the opened sprite; the loop goes on after a match, and
                // repeated sets change nothing.
                for (var i = 0; i < vo.PassIndexs.Count; i++) {
                    if (vo.PassIndexs[i] == Id) {
                        doorImage.sprite = openedSprite;
                    }
                }
            }
            if(null != arrow) {
                // The alpha goes to 0 instantly, so the later DOFade(1) fades the arrow in from
                // clear.
                arrow.DOFade(0, 0);
                arrow.gameObject.SetActive(false);
            }
        }
        public virtual void Open() {
            // Only Normal doors play the open sound; other types open silently.
            switch (doorType) {
                case DoorType.Normal:
                    SoundHelper.PlaySound("door_open");
                    break;
            }
            doorImage.sprite = openedSprite;
            if (null != lightBg && null != light) {
                // Looks up "GameView" by name on each call and scales it to 1.05 for 0.05 s, then
                // back to 1, for a brief bump.
                var scaleItem = GameObject.Find("GameView").transform;
                this.transform.DOShakePosition(0.5f, 10, 8, 90, false, true);
                scaleItem.DOScale(1.05f, 0.05f).OnComplete(() => {
                    scaleItem.DOScale(1f, 0.05f);
                });
                lightBg.DOFade(1f, 1.8f);
                // Both lights reach full alpha over 1.8 s, then DoorLightAnim takes over with an
                // endless pulse.
                light.DOFade(1f, 1.8f).OnComplete(DoorLightAnim);
            }
            if (null != gameChildRect) {   //打开场景
                // A close rect moves to a world x equal to its own x minus the door's x. Otherwise
                // its anchored x goes to 1080 when the door is left of the origin, or to -1080
                // when it is not.
                if (Mathf.Abs(gameChildRect.position.x - doorImage.transform.position.x) < 20736f / gameChildRect.sizeDelta.y) {
                    gameChildRect.DOMoveX(gameChildRect.position.x - doorImage.transform.position.x, 0.8f);
                } else if (doorImage.transform.position.x < 0) {
                    gameChildRect.DOAnchorPosX(1080, 0.8f);
                } else {
                    gameChildRect.DOAnchorPosX(-1080, 0.8f);
                }
                if(arrow != null) {
                    if (null != gameHud) {
                        gameHud.SetShowArrow(false);
                        // The arrow appears only after the 0.8 s pan ends, while the HUD arrow is
                        // hidden right away.
                        Timer.Schedule(0.8f, () => {
                            arrow.DOFade(1f, 0.45f);
                            arrow.gameObject.SetActive(true);
                        }, this);
                        // This start scale matches NextAnim's second keyframe, so the loop begins
                        // without a jump.
                        this.arrow.transform.localScale = new Vector3(0.8f, 1.3f, 0f);
                        NextAnim();
                    }
                }
            }
        }

        /// <summary>
        /// The three guards allow one drag at a time on a draggable, unlocked element. With
        /// isMoveParent set, only the parent's offset is recorded.
        /// </summary>
        public override void OnBeginDrag(PointerEventData eventData) {
            if (!isDraggable) { return; }
            if (lockDrag) { return; }
            if (isDragging) { return; }
            isDragging = true;
            if (!isCollected) {
                SoundHelper.PlaySound("item_click_down");
            }
            if (isMoveParent) {
                parentElement.SetDragOffset(eventData);
                return;
            }
            if (isCollected) {//如果是已隐藏道具
                StageBase.Instance.ChooseItem(this, false);
            }
            //记录初始数值
            SetDragOffset(eventData);
            chooseItemScale = rectTransform.localScale.x;
            // The old parent and position are kept for CancelDrag, which copy-drags and flags use.
            oldParentTransform = rectTransform.parent;
            oldPosition = this.rectTransform.position;
            if (dragType == DragType.CopyDrag) {
                // Reparented to the canvas so the dragged copy draws above its siblings.
                rectTransform.SetParent(canvas.transform);
            }
        }

        public override void OnEndDrag(PointerEventData eventData) {
            // Cleared before the isDragging check, so it resets even when no drag began here.
            ScaleAndTranslate.isDrag = false;
            if (!isDragging) { return; }
            if (!isCollected) {
                SoundHelper.PlaySound("item_click_up");
            }
            // Ordinary drags end here, with no combine attempt and no CancelDrag.
            if (dragType != DragType.CopyDrag && elementType != ElementType.Flag) {
                isDragging = false;
                return;
            }
            //拖拽比例等比复原
            rectTransform.DOScale(chooseItemScale, 0.5f);
            var currentHitResult = true; //初始化拖拽结果为碰撞到notewall层（若碰撞到元素则替换为相应结果）
            // The element's own image and collider are turned off so the raycast from its position
            // does not hit itself.
            itemImage.raycastTarget = false;
            if (itemCollider != null) {
                itemCollider.enabled = false;
            }
            // The ray is cast forward from the element's position. A hit element that accepts this
            // one gets EndDragHitItemCallBack, which can clear currentHitResult through ref.
            var hitinfo = Physics2D.Raycast(this.rectTransform.position, Vector3.forward);
            if (hitinfo) {//碰撞到区块时
                var targetItem = hitinfo.transform.GetComponent<Element>();
                if (targetItem != null && targetItem.CanCombineElement(this)) {
                    EndDragHitItemCallBack(targetItem, ref currentHitResult);
                }
            }

            if (currentHitResult) {  //没有碰撞或者碰撞到notewall层则拖拽失败
                CancelDrag();
            }
        }

        public override bool IsSatisfied() {
            return isUnlocked;
        }

        /// <summary>
        /// Only Key elements combine with a door.
        /// </summary>
        public override bool CanCombineElement(Element element) {
            return element.elementType == ElementType.Key;
        }

        public override void CombineElement(Element element) {
            if (element.elementType == ElementType.Key) {
                isUnlocked = true;
                CheckCondition();
            }
        }

        private void OnDestroy() {
            tweener.Kill();
            lightSeq.Kill();
        }

        /// <summary>
        /// Loops forever, squashing the arrow to (1.2, 0.87) with OutQuad and back to (0.8, 1.3)
        /// with InQuad, 1.6 s per cycle.
        /// </summary>
        private void NextAnim() {
            tweener.Kill();
            tweener = DOTween.Sequence();
            tweener.Append(this.arrow.transform.DOScale(new Vector3(1.2f, 0.87f, 0f), 0.8f).SetEase(Ease.OutQuad));
            tweener.Append(this.arrow.transform.DOScale(new Vector3(0.8f, 1.3f, 0f), 0.8f).SetEase(Ease.InQuad));
            tweener.SetLoops(-1);
        }
        /// <summary>
        /// Joined tweens move both lights together, 1 to 0.8 to 1 with 0.25 s pauses, for 2.5 s per
        /// cycle.
        /// </summary>
        private void DoorLightAnim() {
            lightSeq.Kill();
            lightSeq = DOTween.Sequence();
            lightSeq.Append(light.DOFade(0.8f, 1f));
            lightSeq.Join(lightBg.DOFade(0.8f, 1f));
            lightSeq.AppendInterval(0.25f);
            lightSeq.Append(light.DOFade(1f, 1f));
            lightSeq.Join(lightBg.DOFade(1f, 1f));
            lightSeq.AppendInterval(0.25f);
            lightSeq.SetLoops(-1);
        }
    }
}
