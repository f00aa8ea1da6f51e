/*
 * Shows the loading dialog in two independent ways. ShowDialog opens one that closes itself after
 * a delay. StartLoading and EndLoading share one static handle, so repeated callers reuse a single
 * open dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingDialog : DialogBase
{
    private static LoadingDialog loadingPanel;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.LoadingDialog;
        }
    }

    /// <summary>Shows the loading dialog and closes it after the given time.</summary>
    /// <param name="dismissTime">Seconds until the dialog closes.</param>
    /// <param name="dismissCallback">The callback invoked after closing.</param>
    public static void ShowDialog(float dismissTime, Action dismissCallback)
    {
        ((LoadingDialog) DialogManager.ShowDialog(DialogType.LoadingDialog, null, DialogShowOption.STACK))
            .StartAutoDismiss(dismissTime, dismissCallback);
    }

    public static LoadingDialog StartLoading()
    {
        // Unity's null check also treats a destroyed panel as null, so a panel removed elsewhere
        // is replaced by a new dialog.
        if (loadingPanel != null)
        {
            return loadingPanel;
        }
        loadingPanel = ((LoadingDialog)DialogManager.ShowDialog(DialogType.LoadingDialog, null, DialogShowOption.STACK));
        return loadingPanel;
    }

    public static void EndLoading(bool atOnce = false)
    {
        if (loadingPanel != null)
        {
            if (atOnce)
            {
                // atOnce destroys the object without going through Close. Both paths clear the
                // handle, so the next StartLoading opens a new dialog.
                Destroy(loadingPanel.gameObject);
                loadingPanel = null;
            }
            else
            {
                loadingPanel.Close();
                loadingPanel = null;
            }       
        }
    }

    private void StartAutoDismiss(float dismissTime, Action dismissCallback)
    {
        StartCoroutine(AutoDismiss(dismissTime, dismissCallback));
    }

    private IEnumerator AutoDismiss(float dismissTime, Action dismissCallback)
    {
        // This wait runs on scaled time. The callback fires after Close, and not at all if the
        // dialog is destroyed before the wait ends.
        yield return new WaitForSeconds(dismissTime);
        Close();
        dismissCallback?.Invoke();
    }
}
