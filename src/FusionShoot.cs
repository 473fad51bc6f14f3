/*
 * Fires bullets along the aim of a player's target rotator. Start picks TargetRotatorP1 or
 * TargetRotatorP2 by playername. Update fires when that player's right stick is pushed and
 * shootDelay has passed since the last shot, and Fire spawns, tints, tags and sounds each bullet.
 */
using UnityEngine;

public class FusionShoot : MonoBehaviour
{
	public Rigidbody2D bullet;				// Prefab of the rocket.
	
	GameObject rotatinglight;
	GameObject playerobj;

	public string playername;
	public Color bulletColor = Color.green;
	public float bulletSpeed ;
	public float bulletAngle;
	
	public float shootDelay;
	
	float nextShootTime; 
	float angleInRads;
	
	void Start()
	{
		if(playername == "Player1"){
			rotatinglight = GameObject.Find("TargetRotatorP1");
		} else
			rotatinglight = GameObject.Find ("TargetRotatorP2");
	}
	
	void Awake()
	{
		angleInRads = bulletAngle * Mathf.Deg2Rad;
	}
	
	public Vector3 dragForce = new Vector3(2f, 3f, 4f);

	void Fire()
	{
		
		Rigidbody2D instantiatedBullet = null;		
		
		float offset = 10f;
		// Adding 180° and then negating dir for the velocity makes the bullet spawn offset units
		// ahead along the rotator's z angle and fly that way. Example: z 0 gives dir (−1, 0), so
		// the bullet spawns 10 units to the right with velocity (+bulletSpeed, 0).
		float yRot = (rotatinglight.transform.rotation.eulerAngles.z +180f)*Mathf.Deg2Rad;
		Vector2 dir = new Vector2(Mathf.Cos(yRot), Mathf.Sin(yRot));
		
		
		instantiatedBullet = Instantiate(bullet, transform.position - new Vector3(dir.x, dir.y, 0) * offset, Quaternion.Euler(0, 0, rotatinglight.transform.rotation.eulerAngles.z)) as Rigidbody2D;
		instantiatedBullet.velocity = new Vector2(dir.x * -bulletSpeed, dir.y * -bulletSpeed);

		Transform t = instantiatedBullet.transform.Find("Body3D");
		t.GetComponent<MeshRenderer>().material.color = bulletColor;
		
		// The bullet records which player fired it, through its PlayerBulletScript.
		instantiatedBullet.GetComponent<PlayerBulletScript>().shooter = playername;

		AudioController c = GetComponent<AudioController>();
		c.PlayRandom();
	}
	
	void Update(){	

		float HRS = Input.GetAxis("Horizontal"+playername+"RStick");
		float VRS = Input.GetAxis("Vertical"+playername+"RStick");
		// The fire threshold uses |H| + |V|, so 0.3 and 0.3 (sum 0.6) fire.
		float SumRS = Mathf.Abs(HRS) + Mathf.Abs(VRS);

		if(SumRS > 0.5f && Time.time >= nextShootTime)
		{
			Fire();
			nextShootTime = Time.time + shootDelay;
		}
	}
}
