/*
 * Gives an enemy a hit count and flashes its core material a type-specific colour for 0.1 seconds
 * on each player bullet hit. It destroys the enemy when the count reaches zero or when an
 * Explosion touches it. Start picks the enemy type from the object's name or components, and that
 * type decides which child's renderer supplies the flashed material. Each hit also reports
 * bullet_hit to MetagameMessenger for the bullet's shooter.
 */
using UnityEngine;

public class HealthScript : MonoBehaviour {
	
	public int hitAmout = 3;
	private float maxSufferTime = 0.1f;
	private float curSufferTime;
	private bool isSuffering;
	public bool explode;

	private Material CoreMat;
	private Color MatCol;
	private Color sufferColor;
	private EnemyTypes Type;

	private enum EnemyTypes{
		Rotating,
		Turret,
		Kamikaze,
		Cannon
	};

	/// <summary>
	/// These are static, so every enemy shares them and each Start reloads them.
	/// </summary>
	private static GameObject explosion;
    private static GameObject sound;

	// Use this for initialization
	void Start () {
		// Type is chosen in this order: the name RotatingEnemy, then a KamikazeScript component,
		// then a turret name with or without a TurretBody child. An object matching none of these
		// keeps the enum default, Rotating.
		if (this.name == "RotatingEnemy") {
			Type = EnemyTypes.Rotating;
			sufferColor = Color.red;
		} else {
			KamikazeScript kamikaze = this.transform.GetComponent<KamikazeScript> ();

			if (kamikaze) {
				Type = EnemyTypes.Kamikaze;
				sufferColor = Color.yellow;
			} else if (this.name == "Turret" || this.name == "turret" || this.name == "TurretStatic") {
				Transform turretBody = this.transform.Find ("TurretBody");

				if (turretBody) {
					Type = EnemyTypes.Turret;
					sufferColor = Color.blue;
				} else {
					Type = EnemyTypes.Cannon;
					sufferColor = Color.blue;
				}
			}
		}

		explosion = (GameObject)Resources.Load ("Explosion");
        sound = (GameObject)Resources.Load("ExplosionSound");
		switch(Type){
			case EnemyTypes.Kamikaze:
				CoreMat = this.transform.Find ("Body3D").GetComponent<Renderer>().material;
				MatCol = CoreMat.color;
				break;
			case EnemyTypes.Turret:
				CoreMat = this.transform.Find ("TurretBody").Find ("Body3D").GetComponent<Renderer>().material;
				MatCol = CoreMat.color;
				break;
			case EnemyTypes.Rotating:
				CoreMat = this.transform.Find ("Center").Find ("Body3D").GetComponent<Renderer>().material;
				MatCol = CoreMat.color;
				break;
			case EnemyTypes.Cannon:
				CoreMat = this.transform.Find ("Body3D").GetComponent<Renderer>().material;
				MatCol = CoreMat.color;
				break;
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isSuffering) {
			// Counts the flash down with frame time and restores the original colour MatCol once
			// it runs out.
			curSufferTime -= Time.deltaTime;
			if (curSufferTime <= 0) {
				isSuffering = false;
				curSufferTime = 0;
				CoreMat.color = MatCol;
			}
		}
	}

	void SetSuffering () {
        
        isSuffering = true;
		CoreMat.color = sufferColor;
		curSufferTime = maxSufferTime;
    }

	void OnTriggerEnter2D (Collider2D coll) {
		if(coll.gameObject.tag == "PlayerBullet"){
            SetSuffering();

            MetagameMessenger.RegisterEvent("bullet_hit", coll.GetComponent<PlayerBulletScript>().shooter);
			hitAmout--;
			Destroy(coll.gameObject);
            Instantiate(sound.transform, transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
            // Only an exact drop to zero destroys the enemy; the bullet's particle call below
            // still runs on that frame.
            if (hitAmout == 0) {
				Destroy(this.gameObject);
				if(explode){
					Instantiate(explosion.transform, transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
				}

                
            }

            coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
        }
		else if(coll.gameObject.tag == "Explosion"){
            Instantiate(sound.transform, transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
            Destroy(this.gameObject);
			if(explode){
				Instantiate(explosion.transform, transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
			}
		}
	}
}
