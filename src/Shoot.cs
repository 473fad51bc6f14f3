/*
 * Fires bullets for one player. Update polls the Shoot axis named after the parent's playerName
 * and, subject to a cooldown, calls Fire. Fire spawns the bullet prefab in one of four directions
 * chosen by the parent's shootPosition, colours it, stores the shooter's name on it and plays a
 * random sound.
 */
using UnityEngine;

public class Shoot : MonoBehaviour 
{
	public Vector3 dragForce = new Vector3(2, 3, 4);
	public Color bulletColor = Color.green;
	public float bulletSpeed = 25.0f;
	public float shootDelay = 10;
	private float nextShootTime;
	public Rigidbody2D bullet;
	public float curShot;
    [HideInInspector]
    public bool canShot;
    private bool prevShot = true;
    private string playerName;
    /// <summary>
    /// Unity calls Awake before OnEnable, so playerName is already set when the axis is read here.
    /// </summary>
    void OnEnable() {
        if (Input.GetAxis("Shoot" + playerName) > 0) {
            canShot = false;
        } else {
            canShot = true;
        }
    }
	// Use this for initialization
	void Start(){
        
	}

    void Awake() {

        playerName = transform.parent.GetComponent<PlayerControllerScript>().playerName;
    }

	void Fire(){
        if (!transform.parent.GetComponent<PlayerControllerScript>().isFusioning)
        {
            
            Rigidbody2D curBullet = null;
            // Values 0 to 3 map to right, left, up and down; the rotation turns the bullet to face
            // its velocity.
            switch (transform.parent.GetComponent<PlayerControllerScript>().shootPosition)
            {
                case 0: //facing right
                    curBullet = Instantiate(bullet, transform.position, Quaternion.Euler(new Vector3(0, 0, 0))) as Rigidbody2D;
                    curBullet.velocity = new Vector2(bulletSpeed, 0);
                    break;
                case 1: //facing left
                    curBullet = Instantiate(bullet, transform.position, Quaternion.Euler(new Vector3(0, 0, 180))) as Rigidbody2D;
                    curBullet.velocity = new Vector2(-bulletSpeed, 0);
                    break;
                case 2: //facing up
                    curBullet = Instantiate(bullet, transform.position, Quaternion.Euler(new Vector3(0, 0, 90))) as Rigidbody2D;
                    curBullet.velocity = new Vector2(0, bulletSpeed);
                    break;
                case 3: //facing down
                    curBullet = Instantiate(bullet, transform.position, Quaternion.Euler(new Vector3(0, 0, -90))) as Rigidbody2D;
                    curBullet.velocity = new Vector2(0, -bulletSpeed);
                    break;
            }
            curBullet.transform.Find("Body3D").GetComponent<MeshRenderer>().material.color = bulletColor;
            // Records the parent object's name on the bullet's PlayerBulletScript.
            curBullet.GetComponent<PlayerBulletScript>().shooter = transform.parent.gameObject.name;
            AudioController audiosource = GetComponent<AudioController>();
            audiosource.PlayRandom();

        }
    }
    // Update is called once per frame
	void Update () 
	{
		curShot = Input.GetAxis ("Shoot" + playerName);
		// shootDelay is measured in seconds of Time.time, so firing at 3.0 with a delay of 0.2
		// blocks further shots until 3.2. The cooldown restarts even when Fire does nothing
		// because isFusioning is set.
		if (curShot > 0 && Time.time >= nextShootTime)
		{
			Fire ();
			nextShootTime = Time.time + shootDelay;
		}
	}
}
