/*
 * Renders one player's custom outfit for a character into a RawImage. Initialise fetches the
 * outfit from SkinManager, builds a "Preview Slot" root at x=-1000 holding a slot camera and the
 * outfit model, and sends the camera's render texture to the image. UpdatePreviewGameObject
 * changes one skin group in the outfit and swaps the model for a newly built one. Release destroys
 * the slot root together with its camera and model.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CustomSkinPreviewWindow : MonoBehaviour
{
    #region Variables
    CarID _character;
    bool _isPlayer1;

    SportsCustomOutfit _outfit;
    GameObject _previewGO;
    GameObject _skinGO;

    [SerializeField]
    [Header("components")]
    SkinpartSlotCamera _skinPartSlotCameraPrefab;

    [SerializeField]
    RawImage _previewImage;
    #endregion

    #region Properties
    public SportsCustomOutfit OutFit
    {
        get { return _outfit; }
    }
    #endregion

    public void Initialise(CarID character, bool isPlayer1)
    {
        _character = character;
        _isPlayer1 = isPlayer1;

        // The outfit object is kept here and exposed as OutFit; the menu controller compares its
        // group-to-skin map against thumbnail ids.
        _outfit  = SingletonBase<SkinManager>.Instance.GetCustomOufit(character, isPlayer1);
        _previewGOPosition = new Vector3(-1000f, 0, 0);
        _previewGO = new GameObject("Preview Slot");
        _previewGO.transform.position = _previewGOPosition;
        // The camera sits 10 units in front of the slot on z, sharing the slot's x/y.
        GameObject cameraObject = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(_previewGOPosition.x, _previewGOPosition.y, -10), Quaternion.identity, _previewGO.transform);
        SkinpartSlotCamera skinpartCamera = cameraObject.GetComponent<SkinpartSlotCamera>();
        skinpartCamera.Initialise();

        _skinGO = GetPreviewGameObject();
        _skinGO.transform.position = _previewGOPosition;
        _skinGO.transform.SetParent(_previewGO.transform, true);
        // Moves the model 10 units down, the same offset the scroll view thumbnails use.
        _skinGO.transform.Translate(0, -10, 0);

        _previewImage.texture = skinpartCamera.RenderTexture;
    }

    public void Release()
    {
        Destroy(_previewGO.gameObject);
    }

    public void UpdatePreviewGameObject(SkinGroups skinGroups, string skinID)
    {
        // The outfit is updated before the model is rebuilt, so GetPreviewGameObject builds the
        // model from the new skin choice.
        SingletonBase<SkinManager>.Instance.UpdateOutfit(_outfit, skinGroups, skinID, _isPlayer1);

        Destroy(_skinGO);

        _skinGO = GetPreviewGameObject();
        _skinGO.transform.Translate(0, -10, 0);
    }

    GameObject GetPreviewGameObject()
    {
        // The model is built from the current _outfit, then placed at the slot position and
        // parented to the slot so that Release removes it too.
        GameObject preview = SingletonBase<GameManager>.Instance.GetThumbnail((int)_character, true, -1, null, false, _outfit, string.Empty, false, "UI", 101);
        preview.transform.position = _previewGOPosition;
        preview.transform.SetParent(_previewGO.transform, true);

        return preview;
    }
}
