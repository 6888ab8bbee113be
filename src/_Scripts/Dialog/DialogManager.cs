/*
 * Keeps every open dialog in a static list whose last entry is the top one. It loads dialog
 * prefabs from "Dialogs/{type}" and applies a show option against the current top dialog. The
 * manager subscribes to each new dialog's callbacks so the list shrinks as dialogs close or are
 * replaced. topIndex moves up and down with the list and selects the current dialog. Escape
 * handling and scene changes also come through here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Reg;
using System.Linq;

public class DialogManager {

    /// <summary>
    /// Reused for every toast after the first, so later toasts only update its text and callback.
    /// </summary>
    static Toast toastObject;
    private static readonly List<DialogBase> dialogQueue = new List<DialogBase>();
    /// <summary>
    /// Counts the dialogs added; GetCurrentDialog returns entry topIndex - 1 while it stays within
    /// the list.
    /// </summary>
    private static int topIndex = 0;

    /// <summary>
    /// Show a certain dialog.
    /// </summary>
    /// <param name="dialogType">Dialog type.</param>
    /// <param name="context">Context.</param>
    public static void ShowDialog(DialogType dialogType, DialogContext context, DialogShowOption option = DialogShowOption.STACK) {
		var prefab = Resources.Load<DialogBase>(string.Format("Dialogs/{0}", dialogType));
		if (prefab != null) {
			DialogBase dialog = GameObject.Instantiate(prefab);
			dialog.Initialize (context);

			ShowDialog(dialog, option);
		}
    }

    /// <summary>
    /// Shows the toast.
    /// </summary>
    /// <param name="toast">Toast.</param>
    /// <param name="dismissCallback">Dismiss callback.</param>
    public static void ShowToast(string toast, Action dismissCallback = null) {
        if (toastObject != null) {
            toastObject.UpdateToast(toast, dismissCallback);
        } else {
            var prefab = Resources.Load<Toast>(string.Format("Dialogs/{0}", "Toast"));
            if (prefab != null) {
                toastObject = GameObject.Instantiate(prefab);
                toastObject.Initialize(null);
                toastObject.UpdateToast(toast, dismissCallback);

                // The TOAST option leaves the current dialog untouched, but the toast still joins
                // the list and raises topIndex.
                ShowDialog(toastObject, DialogShowOption.TOAST);
            }
        }
    }

    static void ShowDialog(DialogBase dialog, DialogShowOption option = DialogShowOption.STACK) {
        if (null == dialog) {
            return;
        }

        var currentDialog = GetCurrentDialog ();
        if (null != currentDialog) {
			switch (option) {
			case DialogShowOption.STACK:
				// STACK leaves the current dialog open beneath the new one, with its OnHide hook
				// called.
				currentDialog.OnHide ();
				break;
			case DialogShowOption.REPLACE_CURRENT:
				// The replaced dialog's callback removes it from the list before the new one is
				// added, then it animates out and destroys itself.
				currentDialog.OnReplace ();
				break;
			case DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING:
				// The new dialog has no manager callbacks yet, so closing it never touches the
				// list; it just animates out and destroys itself.
				dialog.OnClose ();
				return;
			case DialogShowOption.TOAST:
				// Ignore on Toast showing option
				break;
			default:
				dialog.OnClose ();
				return;
			}
        }

        // A dialog already in the list moves to the top and gets OnRestore, without a second
        // subscription or a topIndex increment.
        int index = dialogQueue.FindIndex (x => x == dialog);
        if (index >= 0) {
            dialogQueue.RemoveAt (index);
            dialogQueue.Add (dialog);
            dialog.OnRestore ();
        } else {
            topIndex++;
            dialog.OnOneDialogOpenedCallback += OnOneDialogOpened;
            dialog.OnOneDialogClosedCallback += OnOneDialogClosed;
            dialog.OnOneDialogReplacedCallback += OnOneDialogReplaced;
            dialogQueue.Add (dialog);
            dialog.OnOpen ();
        }
    }


    /// <summary>
    /// Tries to close dialog with Escape key.
    /// </summary>
    /// <returns><c>true</c>, if to close dialog was triggered , <c>false</c> otherwise. (continue to do Escape thing)</returns>
    public static bool TryToCloseDialog() {
        if (dialogQueue.Count > 0) {
            DialogBase dialog = dialogQueue.Last();
            if (null != dialog && dialog.ShouldCloseOnEscape()) {
                if (dialog.Closable()) {
                    // The dialog is removed before OnEscapeClose. By the time the base close path
                    // raises the closed callback, OnOneDialogClosed no longer finds it and does
                    // not decrement topIndex a second time. That callback can still send the
                    // cleared event once the list is empty.
                    dialogQueue.RemoveAt(dialogQueue.Count - 1);
                    topIndex--;
                    dialog.OnEscapeClose();
                    var current = GetCurrentDialog();
                    if (null != current) current.OnRestore();
                }
                // True even when Closable refuses, so a dialog that blocks closing still consumes
                // the Escape key.
                return true;
            }
        }
        return false;
    }

    public static void Clear() {
        if (dialogQueue.Count > 0) {
            foreach (var dialog in dialogQueue) {
                if (null != dialog) {
                    // Dispose clears callbacks and runs WillClose but does not destroy the object.
                    // The following scene load unloads these objects.
                    dialog.Dispose();
                }
            }
            dialogQueue.Clear ();
            topIndex = 0;
        }
    }

    public static bool IsDialogShowing() {
        return dialogQueue.Count > 0;
    }

    public static bool IsDialogShowing(DialogType dialogType) {
        return dialogQueue.Exists(x => x.DialogType == dialogType);
    }
    private static DialogBase GetCurrentDialog() {
        // With topIndex 0 or above the list size the result is null, e.g. an empty list with
        // topIndex 0.
        return (topIndex > 0 && topIndex <= dialogQueue.Count) ? dialogQueue[topIndex - 1] : null;
    }

    #region Callbacks

    static void OnOneDialogOpened(DialogBase dialog) {
        EventDispatcher.DispatchEvent<DialogType>(AppEventType.DialogOpened, dialog.DialogType);
    }

    static void OnOneDialogClosed (DialogBase dialog) {
		int index = dialogQueue.FindIndex(x => x == dialog);
		if (index >= 0) {
			dialogQueue.RemoveAt (index);
			// The dialog that becomes the top one is restored, and an empty list sends the
			// DialogCleared event.
			topIndex--;

            var current = GetCurrentDialog();
            if (null != current) {
                current.OnRestore();
            }
		}

        if (dialogQueue.Count == 0) {
            EventDispatcher.DispatchEvent(AppEventType.DialogCleared);
        }
    }

    /// <summary>
    /// Unlike a close, no dialog is restored here and no cleared event is sent, because a new
    /// dialog is about to take the top.
    /// </summary>
    static void OnOneDialogReplaced(DialogBase dialog) {
        int index = dialogQueue.FindIndex(x => x == dialog);
        if (index >= 0) {
            dialogQueue.RemoveAt(index);
            topIndex--;
        }

    }
    #endregion
    public static void ShowLandRewardDialog() {
        var now = DateTime.Now;
        var lastDateTime = CPlayerPrefs.GetDateTime("landing_show_date_time", DateTime.MinValue);
        // Whole days count, so less than 24 hours since the stored time shows nothing. The
        // MinValue default makes a missing record always pass. The stored time is not updated
        // here.
        if ((now - lastDateTime).Days <= 0) {
            return;
        }
        var numDays = GameData.GetLandCount(now, lastDateTime);
        if (numDays > 0) {
            var ctx = new LandingRewardDialogContext(now, numDays);
            ShowDialog(DialogType.LandingRewardDialog, ctx);
        }
    }
}
