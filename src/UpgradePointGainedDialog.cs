using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade point gained dialog.
/// </summary>
public class UpgradePointGainedDialog : Dialog<UpgradePointGainedDialog>
{
	#region vars
	
	/// <summary>
	/// In-game thumbnailed version of the car
	/// </summary>
	[SerializeField]
	protected GameObject CarThumbnail;
		
	#endregion
	
	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show(int[] arr)
	{
		// The key is "upgradepoint" + arr[1] + "_" + arr[0], so {4, 2} gives "upgradepoint2_4".
		// The sprite must exist because its rect is read next to size the thumbnail.
		Sprite sprite = SingletonBase<AssetManager>.Instance.GetSprite("upgradepoint" + arr[1] + "_" + arr[0], false);
		CarThumbnail.GetComponent<Image> ().sprite = sprite;
		CarThumbnail.GetComponent<RectTransform> ().sizeDelta = new Vector2 (sprite.rect.width, sprite.rect.height);

		DialogManager.Instance.QueueDialog(this);
	}
	#endregion
}
