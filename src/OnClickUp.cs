/*
 * Invokes this object's Button onClick when a pointer press on it is released, looking the button
 * up each time.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnClickUp : MonoBehaviour, IPointerUpHandler
{
    Button btn;
    public ScrollRect sr;

    public void OnPointerUp(PointerEventData eventData)
    {
        btn = GetComponent<Button>();
        if (btn != null)
            btn.onClick.Invoke();
    }
}
