/*
 * Spins its Body3D child each physics step. When the bullet leaves view or hits ground, it logs a
 * bullet_missed event under the shooter's name and destroys itself. Enemy bullets that hit it
 * credit the same shooter and call StartParticle.
 */
using UnityEngine;

public class PlayerBulletScript : MonoBehaviour {

    private Camera mainCam;
    public float rotVel = 5;
    private Transform body;
    public GameObject particle;
    public string shooter;

	// Use this for initialization
	void Start () {
        body = transform.Find("Body3D");
        mainCam = GameObject.Find("Camera").GetComponent<Camera>();

	}
	
	// Update is called once per frame
	void Update () {
        // Visibility is read from the first child's renderer, so that child must have one.
        if (!transform.GetChild(0).GetComponent<Renderer>().isVisible) {
            MetagameMessenger.RegisterEvent("bullet_missed", shooter);
            Destroy(gameObject);
        }
	}

    void FixedUpdate()
    {
        // Leaving by distance destroys the bullet without logging a miss.
        if (Vector3.Distance(mainCam.transform.position, transform.position) > 300)
        {
            Destroy(gameObject);
        }

        body.Rotate(Vector3.forward + Vector3.right, rotVel);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Ground") {
            MetagameMessenger.RegisterEvent("bullet_missed", shooter);
            Destroy(gameObject);
            StartParticle();
        }
    }

    void OnDestroy()
    {

    }

    public void StartParticle()
    {
        Quaternion rot = Quaternion.identity;
        Vector2 bulletVel = GetComponent<Rigidbody2D>().velocity;
        bulletVel.Normalize();
        float angle = Mathf.Rad2Deg * Mathf.Atan2(-bulletVel.y, -bulletVel.x);
        rot.eulerAngles = new Vector3(0, 0, angle);

        GameObject sparks = Instantiate(particle, transform.position, rot) as GameObject;
        ParticleSystem system = sparks.GetComponent<ParticleSystem>();
        // Green sparks, where enemy bullets use magenta.
        system.GetComponent<Renderer>().material.color = Color.green;
    }
}
