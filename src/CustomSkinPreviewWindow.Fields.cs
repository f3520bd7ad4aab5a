using UnityEngine;

public partial class CustomSkinPreviewWindow
{
    /// <summary>
    /// Where the preview model and its camera are placed, away from the thumbnail slots.
    /// </summary>
    Vector3 _previewGOPosition;
}
