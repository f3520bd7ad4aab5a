/*
 * Sends every event string unchanged to GameAnalytics as a design event, attaching val only when
 * it is not NaN, and prints it to the console in debug builds.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GAWrapper : BaseWrapper {
    public GAWrapper () {}

    protected override  void SendAnalytic (string finalEventString, float val = float.NaN) {
        if (Debug.isDebugBuild) {
            if(float.IsNaN(val))
                Debug.Log ("GameAnalytics, Sending Event: " + finalEventString);
            else
                Debug.Log ("GameAnalytics, Sending Event: " + finalEventString + " Value: " + val);
        }
        if (float.IsNaN (val)) {
            GameAnalytics.NewDesignEvent (finalEventString);
        } else {
            GameAnalytics.NewDesignEvent (finalEventString, val);
        }
    }
}
