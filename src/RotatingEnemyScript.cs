/*
 * Runs an enemy whose Center and Guns children spin at different speeds. Each child named Shooter
 * fires through a child named Gun when their z angles line up, then waits TimeLapse seconds of
 * real time before firing again. A spawner value other than -1 counts shots down and destroys the
 * enemy when it reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatingEnemyScript : MonoBehaviour {

	public float BulletVel = 15f;
	public float ShooterRotationVel = 4f;
	public float GunsRotationVel = 2f;
	public GameObject Bullet;
	public float TimeLapse= 0.5f;
    private float timeDependentShooterRotationVel;
	private float timeDependentGunsRotationVel;
	public int spawner = -1;

	List<Transform> shooterList;
	List<Transform> gunList;

    Transform center;
    Transform guns;

	float[] timeStamps;
	GameObject camera;

    void Start () {
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.clip =  (AudioClip)Resources.Load("TurretShot");
		audio.loop = true;
		camera = GameObject.Find ("Camera");
        audio.volume = 0;
        gameObject.GetComponent<AudioSource> ().Play ();
        center = transform.FindChild("Center");
        guns = transform.FindChild("Guns");
        shooterList = new List<Transform>();
        gunList = new List<Transform>();

        Transform[] childs = this.GetComponentsInChildren<Transform>();

        foreach (Transform i in childs) {
            if (i.gameObject.name == "Gun") {
                gunList.Add(i);
            }
            if (i.gameObject.name == "Shooter") {
                shooterList.Add(i);
            }
        }

        // There is one timestamp per shooter, so each shooter's cooldown is shared across all
        // guns.
        timeStamps = new float[shooterList.Count];		
		for(int x=0;x<timeStamps.Length;x++){
			timeStamps[x]=0.0f;
		}

        // Dividing by fixedDeltaTime here and multiplying by deltaTime below turns the public
        // values into degrees per fixed step; with 4 and a 0.02 step, Center turns 200 degrees per
        // second.
        timeDependentShooterRotationVel = ShooterRotationVel / Time.fixedDeltaTime;
        timeDependentGunsRotationVel = GunsRotationVel / Time.fixedDeltaTime;
    }

    // Update is called once per frame
    void Update () {
		// Volume is 0.4 minus 0.02 per unit of x distance to the camera, reaching 0 at 20 units;
		// the cap only bounds it from above at 0.4.
		float change = 0.4f - Mathf.Abs (camera.transform.position.x - this.transform.position.x)*0.02f;
		gameObject.GetComponent<AudioSource> ().volume = change > 0.4f ? 0.4f : change;
		if (PauseControllerScript.stop) return;
        for (int i = 0; i < shooterList.Count; i++)
        {
            Transform shooter = shooterList[i];
            for (int j = 0; j < gunList.Count; j++)
            {
                Transform gun = gunList[j];
                //Check if the shooter is just behind to a gun and no bullet was shot in the limit time
				if(Mathf.Abs(gun.eulerAngles.z-shooter.eulerAngles.z)<Mathf.Abs(ShooterRotationVel-GunsRotationVel)*2 && Time.realtimeSinceStartup>timeStamps[i]+TimeLapse){
                    Shoot(j, Vector3.Normalize(gun.position - shooter.position));
					if (spawner != -1) {
						spawner--;
						if (spawner == 0) {
							Destroy (gameObject);
						}

					}
					timeStamps[i] = Time.realtimeSinceStartup;
				}
            }
        }
        center.Rotate(0, 0, timeDependentShooterRotationVel * Time.deltaTime);
        guns.Rotate(0, 0, timeDependentGunsRotationVel * Time.deltaTime);
    }

    void Shoot(int i, Vector3 velDir)
    {
        GameObject newBullet = Instantiate(Bullet, gunList[i].position, Quaternion.identity) as GameObject;
        newBullet.GetComponent<Rigidbody2D>().velocity = velDir * BulletVel;
    }
}
