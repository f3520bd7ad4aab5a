using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the dialogs from their prefabs and shows them one at a time: a dialog queued while
/// another is open waits, hidden, until the open one has closed.
/// </summary>
public class DialogManager : SingletonBase<DialogManager>
{
    [SerializeField]
    private List<Dialog> _dialogPrefabs = new List<Dialog>();

    private readonly Queue<Dialog> _queue = new Queue<Dialog>();
    private Dialog _openDialog;
    private bool _closing;

    /// <summary>
    /// Makes a new dialog of type T from its prefab, under this object. It is active, so the
    /// caller can fill it before queuing it with its Show method.
    /// </summary>
    public T GetDialog<T>() where T : Dialog
    {
        foreach (Dialog prefab in _dialogPrefabs)
        {
            if (prefab is T)
            {
                T dialog = Instantiate((T)prefab, transform);
                dialog.gameObject.SetActive(true);
                return dialog;
            }
        }

        Debug.LogError("DialogManager has no dialog prefab of type " + typeof(T).Name);
        return null;
    }

    /// <summary>
    /// Shows the dialog at once when no dialog is open; otherwise hides it until its turn.
    /// A dialog already open or waiting is not queued twice.
    /// </summary>
    public void QueueDialog(Dialog dialog)
    {
        if (dialog == null || dialog == _openDialog || _queue.Contains(dialog))
        {
            return;
        }

        if (_openDialog == null && !_closing)
        {
            Show(dialog);
        }
        else
        {
            dialog.gameObject.SetActive(false);
            _queue.Enqueue(dialog);
        }
    }

    /// <summary>
    /// Closes the open dialog, then shows the next one waiting.
    /// </summary>
    public void CloseDialog()
    {
        if (_closing)
        {
            return;
        }

        if (_openDialog == null)
        {
            ShowNext();
            return;
        }

        StartCoroutine(CloseRoutine(_openDialog));
    }

    private IEnumerator CloseRoutine(Dialog dialog)
    {
        _closing = true;
        yield return StartCoroutine(dialog.GetCloseRoutine());
        _closing = false;
        _openDialog = null;
        ShowNext();
    }

    private void ShowNext()
    {
        while (_queue.Count > 0)
        {
            Dialog next = _queue.Dequeue();
            if (next != null)
            {
                Show(next);
                return;
            }
        }
    }

    private void Show(Dialog dialog)
    {
        _openDialog = dialog;
        StartCoroutine(dialog.GetShowRoutine());
    }
}
