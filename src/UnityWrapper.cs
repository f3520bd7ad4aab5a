using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// This is not an IAnalyticsWrapper, and Start and Update are empty.
/// </summary>
public class UnityWrapper : MonoBehaviour {
	public UnityWrapper () {}

	// Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
