using System;
using UnityEngine;

/// <summary>
/// Hidden marker that fires callBack when it is shown, e.g. as the first child of an Affected
/// element, which shows it when the matching item is used there.
/// </summary>
public class FluorescenceTrigger : MonoBehaviour
{
    public Action callBack;

    private void OnEnable()
    {
        callBack?.Invoke();
    }
}
