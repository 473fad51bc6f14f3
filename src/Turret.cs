/*
 * Fires Bullet from an offset of velDir every cadence seconds during FixedUpdate, at velocity
 * velDir times BulletVel. The shot sound plays only when play is set, and its volume drops with
 * horizontal distance to the camera.
 */
using UnityEngine;

public class Turret : MonoBehaviour {

	public float cadence;
	private float timefromlast;
    public GameObject Bullet;
	public float BulletVel;
	public Vector2 velDir;

	GameObject camera;

    public bool play;
    // Use this for initialization
    void Start ()
    {
        timefromlast = cadence;
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.clip =  (AudioClip)Resources.Load("Test");
		audio.loop = false;
		camera = GameObject.Find ("Camera");
		audio.volume = 0;
		gameObject.GetComponent<AudioSource> ().Play ();
	}

	void FixedUpdate () {
		// 0.2 minus 0.005 per unit of distance reaches 0 at 40 units.
		float change = 0.2f - Mathf.Abs (camera.transform.position.x - this.transform.position.x)*0.005f;
		gameObject.GetComponent<AudioSource> ().volume = change > 0.2f ? 0.2f : change;
		if (PauseControllerScript.stop) return;
		// timefromlast starts at cadence, so the first shot comes only once it has dropped below
		// zero, a little over cadence seconds in.
		if (timefromlast < 0f)
        {
            Shoot();
            timefromlast = cadence;
        }
        timefromlast -= Time.deltaTime;

    }
	private void Shoot() {

        GameObject newBullet = Instantiate(Bullet, transform.position + new Vector3(velDir.x,velDir.y,0f), Quaternion.identity) as GameObject;

        if (play && !gameObject.GetComponent<AudioSource>().isPlaying)
            gameObject.GetComponent<AudioSource>().Play();

        newBullet.GetComponent<Rigidbody2D>().velocity = velDir * BulletVel;
        
	}
}
