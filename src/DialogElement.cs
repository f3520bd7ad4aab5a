using UnityEngine;

/// <summary>
/// DialogElement treats a GameObject like a Dialog Popup.
/// </summary>
public class DialogElement : MonoBehaviour
{
    #region methods

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion
}
