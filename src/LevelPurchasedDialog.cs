using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog to show when purchased level arrives.
/// </summary>
public class LevelPurchasedDialog : Dialog<LevelPurchasedDialog>
{
	[SerializeField]
    protected Text LevelName;
	
	[SerializeField]
	protected Image LevelThumbnail;

	#region methods

	/// <summary>
	/// Prepare and queue this dialog.
	/// </summary>
	public void Show(int levelId)
	{
        Arena purchasedLevel = GameManager.Instance.GetLevel(levelId);
        LevelName.text = LocalizationManager.Instance.GetString(purchasedLevel.nameKey);
		// The sprite key is "level" plus the id, so id 3 loads "level3".
		LevelThumbnail.sprite = SingletonBase<AssetManager>.Instance.GetSprite("level" + levelId.ToString(), false);

		DialogManager.Instance.QueueDialog(this);
	}
    #endregion

	private void OnEnable()
	{
		// Runs on every activation, so the size follows whichever sprite is assigned at that
		// moment.
		LevelThumbnail.SetNativeSize();
	}
}
