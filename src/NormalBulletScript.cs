/*
 * Spins its Body3D child each physics step and destroys itself once it is more than 300 units from
 * the camera or no longer visible. Hitting ground or an EnemyNoBullet object ends it. Hitting a
 * player bullet plays a sound, credits that bullet's shooter with a hit and destroys both. Hitting
 * a player passes the player to PlayerDeath.Execute.
 */
using UnityEngine;

public class NormalBulletScript : MonoBehaviour {

    public float rotVel = 5;

    private Transform body;
    private Camera mainCam;
    public GameObject particle;
    private GameObject sound;

	// Use this for initialization
	void Start () {
        body = transform.Find("Body3D");
        mainCam = GameObject.Find("Camera").GetComponent<Camera>();
        sound = Resources.Load<GameObject>("BulletsCollide");

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate ()
    {
        body.Rotate(Vector3.forward + Vector3.right, rotVel);

        if (Vector3.Distance(mainCam.transform.position, transform.position) > 300)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "EnemyNoBullet") {
            // Destroy takes effect at the end of the frame, so StartParticle can still read this
            // bullet's position and velocity.
            Destroy(gameObject);
            StartParticle();
        }

        if (coll.gameObject.tag == "PlayerBullet") {
            // bullet sound
            if( sound != null ) {
                Instantiate( sound.transform, this.transform.position, Quaternion.Euler( new Vector3(0,0,0) ) );
            }

            MetagameMessenger.RegisterEvent("bullet_hit", coll.GetComponent<PlayerBulletScript>().shooter);

            Destroy(gameObject);
            StartParticle();

            Destroy(coll.gameObject);
            coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
        }

        if (coll.gameObject.tag == "Player") {
            // The death is logged only for a player who is not already dying, so repeated hits
            // count once; PlayerDeath.Execute runs in either case.
            if (!coll.GetComponent<PlayerBaseScript>().dying) {
                MetagameMessenger.RegisterEvent("death_bullet", coll.gameObject.name);
            }

            PlayerDeath.Execute(coll.gameObject);
        }
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
        StartParticle();
    }

    public void StartParticle ()
    {
        Quaternion rot = Quaternion.identity;
        Vector2 bulletVel = GetComponent<Rigidbody2D>().velocity;
        bulletVel.Normalize();
        // Points the sparks back along the bullet's path. Example: velocity (1, 0) gives atan2(0,
        // -1), which is 180 degrees.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(-bulletVel.y, -bulletVel.x);
        rot.eulerAngles = new Vector3(0, 0, angle);

        GameObject sparks = Instantiate(particle, transform.position, rot) as GameObject;
        ParticleSystem system = sparks.GetComponent<ParticleSystem>();
        system.GetComponent<Renderer>().material.color = Color.magenta;
    }
}
