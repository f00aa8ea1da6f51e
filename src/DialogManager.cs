/*
 * Static stack of open dialogs. ShowDialog loads a prefab from Resources/Dialogs by its DialogType
 * name, initializes it, then pushes it according to a DialogShowOption, and the dialogs report
 * back through their callbacks to be removed. dialogQueue holds the dialogs in stacking order with
 * the newest last, and topIndex counts them so that topIndex - 1 indexes the current one. The two
 * must move together, which is why each add or removal also adjusts topIndex. When a dialog leaves
 * by closing, the one below it is sent OnRestore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogManager
{
    private static readonly List<DialogBase> dialogQueue = new List<DialogBase>();
    /// <summary>
    /// Counts the dialogs pushed and not yet removed; GetCurrentDialog reads it as a 1-based
    /// position in dialogQueue.
    /// </summary>
    private static int topIndex = 0;

    public static DialogBase ShowDialog(DialogType dialogType, DialogContext context = null,
        DialogShowOption option = DialogShowOption.STACK)
    {
        var dialogPrefab = Resources.Load<DialogBase>(string.Format("Dialogs/{0}", dialogType));
        if (dialogPrefab != null)
        {
            var dialog = UnityEngine.Object.Instantiate(dialogPrefab);
            
            dialog.Initialize(context);//要先把dialog.OnOneDialogOpenedCallback给初始化之后，在使用dialog.OnOneDialogOpenedCallback。
            ShowDialog(dialog, option);
            
            return dialog;
        }

        return null;
    }

    private static void ShowDialog(DialogBase dialog, DialogShowOption option = DialogShowOption.STACK)
    {
        if (null == dialog)
            return;

        // Only the current top dialog reacts to the new one: the option decides whether it is
        // replaced, hidden or left as it is, or whether the new dialog is dropped.
        DialogBase oldDialog = GetCurrentDialog();
        if (null != oldDialog)
        {
            switch (option)
            {
                case DialogShowOption.REPLACE_CURRENT:
                    oldDialog.OnReplace();
                    break;

                case DialogShowOption.STACK:
                    oldDialog.OnHide();
                    break;

                // The new dialog is closed at once and never enters the queue. Its closed callback
                // finds nothing to remove, because the manager's handlers are attached only
                // further down.
                case DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING:
                    dialog.OnClose();
                    return;

                /*
                    * Option is TOAST, do nothing.
                    */
                case DialogShowOption.TOAST:
                    break;

                default:
                    dialog.OnClose();
                    return;
            }
        }

        // A dialog already in the queue is moved to the end and restored rather than opened again;
        // topIndex stays the same because the count has not changed.
        int index = dialogQueue.FindIndex(x => { return x == dialog; });
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            dialogQueue.Add(dialog);
            dialog.OnRestore();
        }
        else
        {
            topIndex++;

            // Removing before adding keeps each handler attached only once, even if the same
            // dialog passes through here again.
            dialog.OnOneDialogOpenedCallback -= OnOneDialogOpened;
            dialog.OnOneDialogOpenedCallback += OnOneDialogOpened;

            dialog.OnOneDialogClosedCallback -= OnOneDialogClosed;
            dialog.OnOneDialogClosedCallback += OnOneDialogClosed;

            dialog.OnOneDialogReplacedCallback -= OnOneDialogReplaced;
            dialog.OnOneDialogReplacedCallback += OnOneDialogReplaced;

            dialogQueue.Add(dialog);
            
            dialog.OnOpen();
        }
    }

    public static bool TryToCloseDialog()
    {
        if (dialogQueue.Count > 0)
        {
            // Only the last dialog is considered. True is returned whenever it accepts Escape,
            // even when Closable refuses and nothing closes, so the caller treats the key as
            // handled.
            var dialogToClose = dialogQueue.Last();
            if (null != dialogToClose && dialogToClose.ShouldCloseOnEscape())
            {
                if (dialogToClose.Closable())
                {
                    // Removed here before OnEscapeClose, so the closed callback that follows finds
                    // nothing and does not touch topIndex again; the dialog now on top is restored
                    // here instead.
                    dialogQueue.RemoveAt(dialogQueue.Count - 1);
                    topIndex--;
                    dialogToClose.OnEscapeClose();

                    DialogBase top = GetCurrentDialog();
                    if (null != top)
                    {
                        top.OnRestore();
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// just destroy all of dialogs.
    /// </summary>
    public static void Clear()
    {
        // Dispose skips the fade and does not destroy the dialogs; the list and the counter are
        // then reset together.
        if (dialogQueue.Count > 0)
        {
            foreach (var dialog in dialogQueue)
            {
                if (null != dialog)
                    dialog.Dispose();
            }

            dialogQueue.Clear();
            topIndex = 0;
        }
    }

    public static bool IsDialogShowing()
    {
        return dialogQueue.Count > 0;
    }

    public static bool IsDialogShowing(DialogType dialogType)
    {
        return dialogQueue.Exists(x => { return x.DialogType == dialogType; });
    }

    private static DialogBase GetCurrentDialog()
    {
        // Example: with three dialogs and topIndex 3 this returns dialogQueue[2]; a topIndex of 0,
        // or one larger than the count, gives null.
        if (topIndex <= 0 || topIndex > dialogQueue.Count)
        {
            return null;
        }

        return dialogQueue[topIndex - 1];
    }

    private static void OnOneDialogOpened(DialogBase dialog)
    {
    }

    /// <summary>
    /// Runs from a dialog's Close or CloseImmediate before any fade-out. A dialog already removed
    /// by TryToCloseDialog is not found, so nothing changes.
    /// </summary>
    private static void OnOneDialogClosed(DialogBase dialog)
    {
        int index = dialogQueue.FindIndex(x => { return x == dialog; });
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            topIndex--;

            DialogBase top = GetCurrentDialog();
            if (null != top)
            {
                top.OnRestore();
            }
        }
    }

    /// <summary>
    /// Unlike the closed handler this restores nothing, since the replacing dialog is pushed on top
    /// right after.
    /// </summary>
    private static void OnOneDialogReplaced(DialogBase dialog)
    {
        int index = dialogQueue.FindIndex(x => { return x == dialog; });
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            topIndex--;
        }
    }
}
