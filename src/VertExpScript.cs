/*
 * Hazard that drifts left and spins faster until a randomized timer runs out, then grows its
 * Explosive child toward explosionSize and destroys itself; touching Ground removes it and
 * touching the player kills them.
 */
using UnityEngine;

public class VertExpScript : MonoBehaviour 
{
	//Velocities
	public float movVel = 3;
	public float minRotSpeed;
	public float maxRotSpeed = 0.2f;
	//Explosion
	public float explosionInc = 0.1f;
	public float explosionSize  = 8;
	
	public float rotVel = 3;

	private Transform player;
	
	//time before explosion
	public float mintimeToExplode = 3;
	public float maxtimeToExplode = 5;
	//Transforms
	private Transform explosive;
	//TimeStamps
	private float timeStamp;
	private float timeToExplode;

	private GameObject sound;
	private bool exploded;
	
	// Use this for initialization
	void Start () 
	{
		// Uses real time, so the timer ignores Time.timeScale.
		timeStamp = Time.realtimeSinceStartup;
		sound = Resources.Load<GameObject>("ExplosionSound");

		explosive = transform.FindChild("Explosive");
		player = GameObject.Find ("FusionPlayer").transform;
		// Half the time, raises the minimum fuse by distance to FusionPlayer: 90 units right with
		// min 3 and max 5 gives a fraction near 0.5 and a minimum near 4; the cap at 1 keeps min
		// at most max.
		if (Random.Range(0.0f,1.0f) > 0.5f)
		{
			float distance =  transform.position.x - player.position.x;
			float explodeTimeFraction = distance / 180 + Random.Range(-0.2f, 0.2f);
			explodeTimeFraction = Mathf.Min(explodeTimeFraction, 1.0f);
			
			mintimeToExplode += explodeTimeFraction * (maxtimeToExplode - mintimeToExplode);
		}
		
		timeToExplode = Random.Range(mintimeToExplode, maxtimeToExplode);
		
	}	
	
	// Update is called once per frame
	void Update () 
	{
		float timeAux = Time.realtimeSinceStartup;
		float perc = (timeAux - timeStamp) / timeToExplode;
		
		// Spin grows with the squared elapsed fraction, nearing minRotSpeed + maxRotSpeed just
		// before the fuse ends.
		rotVel = minRotSpeed + perc * perc * maxRotSpeed;
		
		if (timeAux > (timeStamp + timeToExplode))
		{
			if (!exploded)
			{
				exploded = true;
				Instantiate(sound.transform, transform.position, Quaternion.Euler(new Vector3(0,0,0)));
			}
			
			Explode ();
			rotVel = maxRotSpeed;
		}
		else
			transform.position += Vector3.left * (movVel * Time.deltaTime/0.016f);
		
			// Rotation runs in both branches; dividing by 0.016 makes speeds per 60 fps frame.
			transform.Rotate(Vector3.forward * (rotVel * Time.deltaTime/0.016f));
	}
	
	void Explode()
	{
		
		// Each frame adds explosionInc of the remaining gap: from scale 1 toward 8 it adds 0.7
		// first; with under 0.3 left, both objects are destroyed.
		float explosionDif = explosionSize - explosive.localScale.y;
		if (explosionDif < 0.3f)
		{
			Destroy (explosive.gameObject);
			Destroy(gameObject);
		}
		
		explosive.localScale += new Vector3 (explosionDif * explosionInc, explosionDif * explosionInc, explosionDif * explosionInc);
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.tag == "Ground")
		{
			Destroy(gameObject);
		}

		if (coll.gameObject.tag == "Player")
		{
			PlayerDeath.Execute(coll.gameObject);

			Destroy(gameObject);
		}

		if (coll.gameObject.tag == "PlayerBullet")
		{
			Destroy(coll.gameObject);
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
		}
	}
}
