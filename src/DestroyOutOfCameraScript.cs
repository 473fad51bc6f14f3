/*
 * Destroys its parent object as soon as this object's renderer is no longer visible to any camera.
 */
using UnityEngine;

public class DestroyOutOfCameraScript : MonoBehaviour {

	void OnBecameInvisible () {
		Destroy(transform.parent.gameObject);
	}

}
