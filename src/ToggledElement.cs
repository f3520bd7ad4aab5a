/*
 * Shows or hides its own GameObject through one public call.
 */
using UnityEngine;

public class ToggledElement : MonoBehaviour {

    public void ToggleElement(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
