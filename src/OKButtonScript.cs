/*
 * Calls Pulse on this object's PulseButton once, when the component starts.
 */
using UnityEngine;

public class OKButtonScript : MonoBehaviour
{
    private void Start()
    {
        GetComponent<PulseButton>().Pulse();
    }
}
