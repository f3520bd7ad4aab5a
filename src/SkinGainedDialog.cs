using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Car skin gained dialog.
/// </summary>
public class SkinGainedDialog : Dialog<SkinGainedDialog>
{
	#region vars

	/// <summary>
	/// Static, so all instances share it. It sets how far left each new preview root is placed.
	/// </summary>
	static private int activeItemCount;
		
	[Header("components")]	
	[SerializeField]
	private SkinpartSlotCamera _skinPartSlotCameraPrefab;

	[SerializeField]
	private RawImage _previewImage;
	
	[SerializeField]
	private Text _title;

	private GameObject _previewGO;
	private GameObject _skinGO;
	
	#endregion
	
	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show(string skin, int character)
	{
		// Both counters rise with each Show and fall in OnDisable. The placement offset resets
		// only when itemCount returns to 0.
		itemCount++;
        // Example: the first preview sits at x -1000 and the second at -2000, which keeps their
        // cameras from seeing each other's models.
        activeItemCount++;
		//get new root gameobject, far away, right from the last one
		int posx = (-1 * 1000 * activeItemCount);
		
		//disable skin group which should not be changed
        List<SkinGroups> disabledSkins = new List<SkinGroups>();
		
		//show something to the player
		DialogManager.Instance.QueueDialog (this);
		
		//create preview camera #1
		_previewGO = new GameObject("Preview Slot");
		// The preview root, camera and model share the same x offset, with the camera placed 10
		// units back on z.
		_previewGO.transform.position = new Vector3 (posx, 0, 0);		
		GameObject c1go = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3 (posx, 0, -10), Quaternion.identity, _previewGO.transform) as GameObject;
		SkinpartSlotCamera c1 = c1go.GetComponent<SkinpartSlotCamera>();
		c1.Initialise();

		//get a skindefclass and create new instance
        _skinGO = GameManager.Instance.GetThumbnail(character, true, -1, disabledSkins, true, null,skin, true, "UI", 5);
		_skinGO.transform.position = new Vector3 (posx, 0, 0);      	
		_skinGO.transform.SetParent (_previewGO.transform, true);
		// Translate works in the model's own space by default, so the model moves 10 units down
		// along its local y.
		_skinGO.transform.Translate (0, -10, 0);
		// The dialog shows what the preview camera renders. In this overload nothing is disabled
		// and the title is left unchanged.
		_previewImage.texture = c1.RenderTexture;
	}

    /// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
    public void Show(string[] arr)
    {
        itemCount++;
        activeItemCount++;
        //get new root gameobject, far away, right from the last one
        int posx = (-1 * 1000 * activeItemCount);

        //disable skin group which should not be changed
        List<SkinGroups> disabledSkins = new List<SkinGroups>();
        // arr holds the character id, the skin name and a SkinGroups name, for example {"2", skin,
        // "Car"}. A non-numeric id or an unknown group name throws.
        SkinGroups active = (SkinGroups)Enum.Parse(typeof(SkinGroups), arr[2]);
        // Every group except the named one is disabled. A title is set only for Car, Effects and
        // Helmet.
        foreach (SkinGroups x in Enum.GetValues(typeof(SkinGroups)))
        {
            if (x != active)
            {
                disabledSkins.Add(x);
            }
            else
            {
                if(x == SkinGroups.Car)
                {
                    _title.text = LocalizationManager.Instance.GetString("car_skin_unlocked");
                }
                else if (x == SkinGroups.Effects)
                {
                    _title.text = LocalizationManager.Instance.GetString("wheel_skin_unlocked");
                }
                else if (x == SkinGroups.Helmet)
                {
                    _title.text = LocalizationManager.Instance.GetString("helmet_skin_unlocked");
                }
            }
        }

        //show something to the player
        DialogManager.Instance.QueueDialog(this);

        //create preview camera #1
        _previewGO = new GameObject("Preview Slot");
        _previewGO.transform.position = new Vector3(posx, 0, 0);
        GameObject c1go = Instantiate(_skinPartSlotCameraPrefab.gameObject, new Vector3(posx, 0, -10), Quaternion.identity, _previewGO.transform) as GameObject;
        SkinpartSlotCamera c1 = c1go.GetComponent<SkinpartSlotCamera>();
        c1.Initialise();

        //get a skindefclass and create new instance
        _skinGO = GameManager.Instance.GetThumbnail(int.Parse(arr[0]), true, -1, disabledSkins, true, null, arr[1], true, "UI", 5);
        _skinGO.transform.position = new Vector3(posx, 0, 0);
        _skinGO.transform.SetParent(_previewGO.transform, true);
        _skinGO.transform.Translate(0, -10, 0);
        _previewImage.texture = c1.RenderTexture;
    }

    /// <summary>
    /// Destroying the preview root also removes the camera and model parented under it.
    /// </summary>
    public void OnDisable()
    {
        if (_previewGO != null)
        {
            Destroy(_previewGO.gameObject);
        }
        itemCount--;
        if (itemCount == 0)
        {
            activeItemCount = 0;
        }
    }
    #endregion
    /// <summary>
    /// Shared by all instances; it counts dialogs shown and not yet disabled.
    /// </summary>
    static private int itemCount = 0;
}
