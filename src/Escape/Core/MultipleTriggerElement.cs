/*
 * Lets an element accept several other elements. Subclasses fill a table from trigger object to
 * action during Init. When the stage's chosen item is combined with this element, each matching
 * entry runs its action. The item is then destroyed and the selection cleared. A click combines
 * only when the element is Affected and no drag is under way.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Escape.Core
{
    public abstract class MultipleTriggerElement : Element
    {
        protected Dictionary<GameObject, Action> multipleActions;   // 可触发的物体、触发效果

        public abstract void AddMultipleActions();

        protected override void Init()
        {
            base.Init();
            // The table must exist before the subclass fills it, so it is created after base Init
            // and before AddMultipleActions.
            multipleActions = new Dictionary<GameObject, Action>();
            AddMultipleActions();

        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (isDragging)
                return;
            if (elementType == ElementType.Affected)
            {
                CombineElement(StageBase.Instance.BaseChooseItem);
            }
        }

        public override void CombineElement(Element element)
        {
            base.CombineElement(element);
            BeTrigger(element);
        }

        protected virtual void BeTrigger(Element element)
        {
            // With no chosen item, nothing runs and the item bar is left untouched.
            if (element == null)
                return;
            foreach (var item in multipleActions)
            {
                if (item.Key == null)
                {
                    continue;
                }
                var elementItem = element.GetComponent<MultipleTriggerElementItem>();
                var keyItem = item.Key.GetComponent<MultipleTriggerElementItem>();
                if (element.gameObject == item.Key)
                {
                    item.Value.Invoke();
                    UnityEngine.Object.Destroy(element.gameObject);
                    StageBase.Instance.BaseChooseItem = null;
                }
                else
                    if (elementItem != null && keyItem != null && elementItem.group == keyItem.group && elementItem.id == keyItem.id)
                {
                    item.Value.Invoke();
                    UnityEngine.Object.Destroy(element.gameObject);
                    StageBase.Instance.BaseChooseItem = null;
                }
            }
            // Runs whether or not anything matched, so a wrong item is still deselected.
            StageBase.Instance.BaseItemBar.UnChooseItem();
        }
    }
}
