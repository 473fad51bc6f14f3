/*
 * Fades a one-shot sound by its horizontal distance from the object named Camera, and destroys the
 * object once the sound stops playing.
 */
using UnityEngine;

public class SoundAfterDeath : MonoBehaviour {

    private GameObject camera;
    private float sound;

    // Use this for initialization
    void Start () {
        camera = GameObject.Find("Camera");
        sound = this.gameObject.GetComponent<AudioSource>().volume;

    }
	
	// Update is called once per frame
	void Update () {
        // Volume drops by 0.0012 per unit of x distance from the level read at Start, so a volume
        // of 1.0 at 250 units becomes 0.7.
        float volume = sound - (Mathf.Abs(camera.transform.position.x - this.transform.position.x) * 0.0012f);
        this.gameObject.GetComponent<AudioSource>().volume = volume > sound ? sound : volume;
        if (!this.gameObject.GetComponent<AudioSource>().isPlaying)
        {
            Destroy(this.gameObject);
        }
    }
}
