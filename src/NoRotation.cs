/*
 * Clears the world z rotation every frame, keeping the x and y angles.
 */
using UnityEngine;

public class NoRotation : MonoBehaviour {

	void Update () {
        Vector3 rot = this.transform.rotation.eulerAngles;
        rot.z = 0;
        this.transform.rotation = Quaternion.Euler(rot);
	}
}
