/*
 * Shows the child GoalExplosion particle object for three seconds per call. It finds and caches
 * the object on first use and records its starting local position in origPos; calls made during
 * the three seconds are ignored.
 */
using UnityEngine;

public partial class NewGoalEffect : MonoBehaviour {

    ParticleSystem goalEffect;
    bool disableInvoked = false;
    int minX = -15;
    int maxX = 15;
    int minY = -20;
    int maxY = 20;

    public void ShowFireworks()
    {
        if (goalEffect == null)
        {
            goalEffect = transform.Find("GoalExplosion").GetComponent<ParticleSystem>();
            origPos = goalEffect.gameObject.transform.localPosition;
        }

        if (goalEffect != null && !disableInvoked)
        {
            goalEffect.gameObject.SetActive(true);
            Invoke("Disable", 3.0f);
            disableInvoked = true;
        }
    }

    void Disable()
    {
        disableInvoked = false;
        goalEffect.gameObject.SetActive(false);
    }
}
