/*
 * A password input that sends guide event 10 to GuideLevel before the base click handling runs.
 */
using Core;
using Core.Events;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;

public class GuideLevelPassword : PassWordInput {
    protected override void OnPassWordInputClicked() {
        Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel,10);
        base.OnPassWordInputClicked();
    }
}
