/*
 * UseCowBall requests a rewarded ad, hides the drone menu items, fires GameUI's tutorial button
 * handler and pauses; HideTutorial fires the same handler, hides the menu items and disables the
 * drone half a second later.
 */
using System.Collections;
using UnityEngine;

public class DroneCowBall : MonoBehaviour
{
    private IEnumerator DelayDisable()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Enables the drone.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Use the collected Cow Ball or show to the user how.
    /// </summary>
	public void UseCowBall()
    {
        SingletonBase<AdsHelper>.Instance.ShowRewardedAd(Utils.AdRewardType.UseCowBall, "CowBall");
        DroneMenuHandler dmh = FindObjectOfType<DroneMenuHandler>();
        dmh.HideAllMenuItems();
        FindObjectOfType<GameUI>().OnTutorialButtonClick();
        FindObjectOfType<GameUI>().OnClickPause();
    }

    public void HideTutorial()
    {
        FindObjectOfType<GameUI>().OnTutorialButtonClick();
        DroneMenuHandler dmh = FindObjectOfType<DroneMenuHandler>();
        dmh.HideAllMenuItems();

        // Runs on this object, so deactivating it first cancels the delayed disable.
        StartCoroutine(DelayDisable());
    }
}
