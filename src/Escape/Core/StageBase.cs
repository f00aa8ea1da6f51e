/*
 * Keeps the single stage instance through which elements collect, choose and combine items and win
 * the level. Awake registers the instance, links the door to Win, initializes the mini games and
 * hides items that the level data excludes. CollectItem animates an item into an empty bar cell
 * and then sets moveEnd, which ChooseItem needs before it selects anything. chooseItem is the one
 * chosen item, shared by ChooseItem and both CombineElements overloads. Win turns off gestures,
 * opens the door and dispatches the win event.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Core;
using Core.Events;
using UnityEngine.UI;

namespace Escape.Core
{
    ///<summary>
    ///剧情场景基类
    ///</summary>
    public class StageBase : MonoBehaviour
    {
        public Element BaseChooseItem
        {
            get => chooseItem;
            // The setter replaces the chosen item without calling UnChooseItem on the old one and
            // without updating the bar.
            set
            {
                chooseItem = value;
            }
        }

        public ItemBar BaseItemBar
        {
            get => itemBar;
            set
            {
                itemBar = value;
            }
        }

        /// <summary>
        /// Set by the most recent StageBase Awake; elements and effects reach the stage through it.
        /// </summary>
        public static StageBase Instance;
        [SerializeField]
        ItemBar itemBar;
        [SerializeField]
        protected Door door;
        [SerializeField]
        protected string answer;
        /// <summary>
        /// Each mini game is initialized in Awake, which wires up its open and close buttons.
        /// </summary>
        [SerializeField]
        protected List<MiniGame> _miniGames;
        [SerializeField]
        RectTransform gameViewContainer;
        [SerializeField]
        RectTransform gameChildRect;
        [SerializeField]
        ScaleAndTranslate scaleAndTranslate;
        /// <summary>
        /// Objects hidden at startup when the level data lists their name.
        /// </summary>
        [SerializeField]
        GameObject[] notShowItems;

        private Element chooseItem;
        private bool moveEnd;//物品移动动画，这个动画过程中不能选中物品

        protected virtual void Awake()
        {
            Instance = this;
            // The door's onTrueAction wins the stage.
            if (null != door)
                door.onTrueAction.AddListener(Win);
            foreach (var mini in _miniGames)
            {
                mini.Init();
            }
            CheckNotShowItem();
        }

        public void CheckNotShowItem()
        {
            // Matches exact GameObject names against the current level's list; objects that are
            // not listed keep their active state.
            var levelvo = GameData.GetLevelVoByLevel(GameData.GetCurrentLevel());
            if (levelvo.NotShowItemName != null && null != notShowItems)
            {
                foreach (var item in notShowItems)
                {
                    if (levelvo.NotShowItemName.Contains(item.name))
                    {
                        item.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 设置是否移动物体结束
        /// </summary>
        /// <param name="isMoveEnd"></param>
        public void SetMoveEnd(bool isMoveEnd)
        {
            moveEnd = isMoveEnd;
        }


        /// <summary>
        /// 使RectTransform变得最大，并展示物品的动画
        /// </summary>
        public void CollectItem(Element item, bool notParent = false)
        {
            // Runs two chained 0.8 second stages. The first grows the item to 1.5 while spinning
            // once and moves it to the origin of its parent. The second moves it into an empty bar
            // cell and shrinks it to fit. moveEnd becomes true only after the second stage, so
            // choosing waits for it.
            SoundHelper.PlaySound("collect_item");
            // With notParent the item keeps its parent, so the first move goes to that parent's
            // origin.
            if (!notParent)
            {
                item.rectTransform.SetParent(transform);
            }

            item.rectTransform.DOScale(1.5f, 0.8f);
            item.rectTransform.DORotate(new Vector3(0, 0, 360), 0.8f, RotateMode.FastBeyond360);
            item.rectTransform.DOLocalMove(Vector3.zero, 0.8f).OnComplete(() =>
            {

                var targetTransform = itemBar.GetEmptyCell();
                // With no empty cell the item is not reparented and moves to the origin of its
                // current parent.
                if (targetTransform != null)
                    item.transform.SetParent(targetTransform);

                // The first cell's size is the fit target for every item.
                float toScale = GetItemBestScaleInCollectCell(item.rectTransform, itemBar.cellPositions[0].GetComponent<RectTransform>());
                item.rectTransform.DOScale(toScale, 0.8f);
                item.rectTransform.DOLocalMove(Vector3.zero, 0.8f).OnComplete(() =>
                {
                    moveEnd = true;
                    // Centered anchors and a zero local position keep the item centered in its
                    // cell once the tweens finish.
                    item.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    item.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    item.rectTransform.localPosition = Vector3.zero;
                });
            });
        }

        /// <summary>
        /// 选中或取消选中物品
        /// </summary>
        public bool ChooseItem(Element item, bool needUnChoose = true)
        {
            // Returns true on every path. With nothing chosen, a click during a collect animation
            // is ignored.
            if (chooseItem == null)
            {
                if (!moveEnd)
                {
                    return true;
                }
                SoundHelper.PlaySound("item_click_up");
                chooseItem = item;
                chooseItem.ChooseItem();
                itemBar.ChooseItem(chooseItem, true);
                return true;
            }
            if (chooseItem == item)
            {
                // needUnChoose false keeps the current selection, as when a drag starts on the
                // item that is already chosen.
                if (!needUnChoose) return true;
                chooseItem.UnChooseItem();
                itemBar.ChooseItem(chooseItem, false);
                chooseItem = null;
                return true;
            }
            // Otherwise the previous item is unchosen, in both the element and the bar, before the
            // new item is chosen.
            SoundHelper.PlaySound("item_click_up");
            chooseItem.UnChooseItem();
            itemBar.ChooseItem(chooseItem, false);
            chooseItem = item;
            chooseItem.ChooseItem();
            itemBar.ChooseItem(chooseItem, true);
            return true;
        }

        public virtual void CombineElements(Element container, Element element, bool notDestroy = false)
        {
            // Combines a dropped element into container with no id check here, and clears the
            // selection first so chooseItem never points at a destroyed object.
            if (chooseItem == element)
            {
                chooseItem = null;
                itemBar.UnChooseItem();
            }
            SoundHelper.PlaySound("item_combine");
            container.CombineElement(element);

            if (!notDestroy)
            {
                Destroy(element.gameObject);
            }
            else
            {
                // With notDestroy the element survives and goes back to an empty bar cell.
                var targetTransform = itemBar.GetEmptyCell();
                if (targetTransform != null)
                    element.transform.SetParent(targetTransform);
            }

        }

        public void CombineElements(Element container, bool notDestroy = false)
        {
            // Combines the chosen item into a clicked container when the ids match, and a Door
            // also needs the item to be a Key. Example: a Door with id 2 and a chosen Key with id
            // 2 combine; a chosen Affect with id 2 does nothing; a container that is not a Door,
            // with id 2, accepts any chosen item with id 2.
            if (chooseItem == null || container == null)
            {
                return;
            }
            bool findKey = container.elementType == ElementType.Door && chooseItem.elementType == ElementType.Key;
            if (chooseItem != null && chooseItem.id == container.id)
            {
                if (findKey || container.elementType != ElementType.Door)
                {
                    SoundHelper.PlaySound("item_combine");
                    container.CombineElement(chooseItem);

                    // With notDestroy the item stays chosen and stays in the bar.
                    if (!notDestroy)
                    {
                        itemBar.ChooseItem(chooseItem, false);
                        Destroy(chooseItem.gameObject);
                        chooseItem = null;
                    }
                }
            }
        }


        /// <summary>
        /// 赢得关卡
        /// </summary>
        public void Win()
        {
            // Gestures are disabled before the door opens and before the win event is dispatched.
            SetGestureEnable(false);
            if (null != door)
                door.Open();
            Reg.EventDispatcher.DispatchEvent(AppEventType.GAME_WIN);
        }

        /// <summary>
        /// 获取适配CollectCell的物品缩放比
        /// </summary>
        /// <param name="item"></param>
        /// <param name="collectCell"></param>
        /// <returns></returns>
        private float GetItemBestScaleInCollectCell(RectTransform item, RectTransform collectCell)
        {
            // Shrinks the item along the dimension that overflows the cell most and never enlarges
            // it. Example: an item of 200x100 in a 100x100 cell overflows by 100 in width and 0 in
            // height, giving a scale of 0.5; an item of 80x60 fits and gets 1.
            Vector2 itemSize = item.sizeDelta;
            Vector2 collectCellSize = collectCell.sizeDelta;

            float wDelta = itemSize.x - collectCellSize.x;
            float hDelta = itemSize.y - collectCellSize.y;

            float scalef = 1;
            if (wDelta > hDelta)
            {
                if (itemSize.x > collectCellSize.x)
                {
                    scalef = collectCellSize.x / itemSize.x;
                }
            }
            else
            {
                if (itemSize.y > collectCellSize.y)
                {
                    scalef = collectCellSize.y / itemSize.y;
                }
            }

            return scalef;
        }

        /// <summary>
        /// 初始化触摸/缩放组件
        /// </summary>
        public void InitTouchTranslate()
        {
            // Does nothing unless both rects are assigned.
            if (null != gameViewContainer && null != gameChildRect)
            {
                var maxSize = gameViewContainer.rect.size;
                var childSize = gameChildRect.rect.size;
                // Scales the child up to fill the container along the side with the larger ratio;
                // for example, a child 500x800 in a container 1000x1000 gives a ratio of 2 in x,
                // so the scale is 2.
                if (childSize.y < maxSize.y || childSize.x < maxSize.x)
                {
                    //需要放大如果组件比容器小的话
                    float yscaleD = maxSize.y / childSize.y;
                    float xscaleD = maxSize.x / childSize.x;
                    // Taking the larger ratio makes the child cover the container in both
                    // directions; a child at least as large both ways keeps its current scale.
                    float scale = yscaleD > xscaleD ? yscaleD : xscaleD;
                    gameChildRect.localScale = Vector3.one * scale;
                }
                scaleAndTranslate.Init(gameChildRect, maxSize);
            }
        }

        /// <summary>
        /// 设置手势是否能用
        /// </summary>
        public void SetGestureEnable(bool value)
        {
            // Without a ScaleAndTranslate this call has no effect.
            if (null != scaleAndTranslate)
            {
                scaleAndTranslate.IsActive = value;
            }
        }
    }
}
