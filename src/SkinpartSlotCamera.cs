using UnityEngine;

/// <summary>
/// A camera that renders one skin slot into a texture of its own, for a RawImage to show.
/// </summary>
[RequireComponent(typeof(Camera))]
public class SkinpartSlotCamera : MonoBehaviour
{
    [SerializeField]
    private int _textureSize = 256;

    private RenderTexture _renderTexture;

    /// <summary>
    /// The texture the camera renders into; null until Initialise.
    /// </summary>
    public RenderTexture RenderTexture
    {
        get { return _renderTexture; }
    }

    /// <summary>
    /// Creates the texture and points the camera at it.
    /// </summary>
    public void Initialise()
    {
        if (_renderTexture == null)
        {
            _renderTexture = new RenderTexture(_textureSize, _textureSize, 16);
        }
        Camera slotCamera = GetComponent<Camera>();
        if (slotCamera != null)
        {
            slotCamera.targetTexture = _renderTexture;
        }
    }
}
