/*
 * Sends each colon-separated event string to Firebase Analytics by splitting it. The first segment
 * is the event name, and later segments pair up as parameter name and value. When val is not NaN,
 * it is attached as a double parameter. Debug builds also print each event to the console. Strings
 * with more than five segments match no branch and are not sent.
 */
using UnityEngine;
using Firebase;
using GameAnalyticsSDK;
using Firebase.Analytics;
using UnityEngine.Analytics;
using System;

public class FirebaseWrapper : BaseWrapper {
    public FirebaseWrapper() {
    }

    /// <summary>
    /// Sends the analytics.
    /// I know that this will never be efficient; however, it will do for the time being.
    /// 
    /// </summary>
    /// <param name="finalEventString">Final event string.</param>
    /// <param name="val">Value.</param>
    protected override void SendAnalytic (string finalEventString, float val = float.NaN) {
        if (Debug.isDebugBuild) {
            if(float.IsNaN(val))
                Debug.Log("Firebase, Sending Event: " + finalEventString);
            else
                Debug.Log("Firebase, Sending Event: " + finalEventString + " Value: " + val);
        }

        var parameters = finalEventString.Split(new char[] { ':' });
        int last = parameters.Length - 1;
        // Without a value, two segments make one parameter named after the event; e.g.
        // MenuEntered:Shop gives event MenuEntered with MenuEntered=Shop. A fourth segment is
        // stored as a string parameter named Value.
        if (float.IsNaN(val)) {
            if (last == 0) {
                FirebaseAnalytics.LogEvent(parameters[0]);
            }
            if (last == 1) {
                FirebaseAnalytics.LogEvent(parameters[0], parameters[0], parameters[1]);
            }

            // length/2 gives one slot for three segments and two for four or five, matching the
            // slots filled below.
            Firebase.Analytics.Parameter[] FBParameter = new Firebase.Analytics.Parameter[parameters.Length / 2];
            if (last == 2) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
            if (last == 3) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FBParameter[1] = new Firebase.Analytics.Parameter("Value", parameters[3]);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
            if (last == 4) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FBParameter[1] = new Firebase.Analytics.Parameter(parameters[3], parameters[4]);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
        }else {
            if (last == 0) {
                FirebaseAnalytics.LogEvent(parameters[0], "Value", val);
            }
            // Ceil(length/2) gives one slot for two segments, two for three or four, and three for
            // five. An odd trailing segment names the numeric parameter; e.g. Ingame Currency
            // Used:Coins used:Upgrade:Skin with 50 gives Coins used=Upgrade and Skin=50.
            Firebase.Analytics.Parameter[] FBParameter = new Firebase.Analytics.Parameter[(int)Mathf.Ceil(parameters.Length / 2f)];
            if (last == 1) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], (double)val);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
            if (last == 2) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FBParameter[1] = new Firebase.Analytics.Parameter("Value", (double)val);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
            if (last == 3) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FBParameter[1] = new Firebase.Analytics.Parameter(parameters[3], (double)val);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
            if (last == 4) {
                FBParameter[0] = new Firebase.Analytics.Parameter(parameters[1], parameters[2]);
                FBParameter[1] = new Firebase.Analytics.Parameter(parameters[3], parameters[4]);
                FBParameter[2] = new Firebase.Analytics.Parameter("Value", (double)val);
                FirebaseAnalytics.LogEvent(parameters[0], FBParameter);
            }
        }
    }


}
