/*
 * Turns a Unity UI Button click into an event that carries a bool set in the Inspector, so several
 * buttons can share one handler and be told apart by value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Button))]
public class BooleanDialogButton : MonoBehaviour
{
    public delegate void DoOnBooleanDialogButtonOnClick(bool buttonValue);

    [SerializeField]
    bool _buttonValue;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does nothing.
    /// </summary>
    public event DoOnBooleanDialogButtonOnClick OnBooleanDialogButtonOnClick = delegate (bool buttonValue) { };

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(delegate() { NotifyOnClick(); });
    }

    void NotifyOnClick()
    {
        if (OnBooleanDialogButtonOnClick != null)
        {
            OnBooleanDialogButtonOnClick(_buttonValue);
        }
    }
}
