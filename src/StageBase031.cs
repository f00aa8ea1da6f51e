/*
 * Stage whose cabinet button, on its first click, opens the drawer view and hides the mask.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 場景31
/// </summary>
public class StageBase031 : StageBase
{
    [SerializeField]
    private Button cabinetBtn;

    [SerializeField]
    private GameObject maskObj;
    [SerializeField]
    private GameObject drawerOpenObj;
    [SerializeField]
    private CanvasGroup drawerOpenCanvas;

    protected override void Awake()
    {
        base.Awake();
        cabinetBtn.onClick.AddListener(() =>
        {
            drawerOpenObj.gameObject.SetActive(true);
            // Removing the listener and disabling the button make the opening one-shot; OnDestroy
            // covers the case where it was never clicked.
            cabinetBtn.onClick.RemoveAllListeners();
            cabinetBtn.enabled = false;
            maskObj.SetActive(false);
            drawerOpenCanvas.alpha = 1;
        });
    }

    private void OnDestroy()
    {
        cabinetBtn.onClick.RemoveAllListeners();
    }
}
