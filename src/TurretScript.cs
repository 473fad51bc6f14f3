/*
 * Spins a turret about its y axis and fires from each child named Gun as that gun sweeps through
 * the horizontal plane facing left or right, depending on shootLeft and shootRight. A per-gun
 * justShot flag makes each pass fire once: it is set on a shot and cleared only when the gun
 * leaves the firing window. A looping sound's volume follows the camera's x distance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TurretScript : MonoBehaviour {
	public bool shootLeft = true;
	public bool shootRight;
	public float BulletVel = 15f;
	public float RotationVel = 2f;
	public GameObject Bullet;

	List<Transform> shootingMarks;
	bool[] justShot;
	GameObject camera;
    // Use this for initialization
    void Start () {
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.clip =  (AudioClip)Resources.Load("TurretShot");
		audio.loop = true;
		camera = GameObject.Find ("Camera");
		audio.volume = 0;
		gameObject.GetComponent<AudioSource> ().Play ();
        shootingMarks = new List<Transform>();
        Transform[] childs = this.GetComponentsInChildren<Transform>();

        foreach (Transform i in childs)
        {
            if (i.gameObject.name == "Gun")
                shootingMarks.Add(i);
        }
        justShot = new bool[shootingMarks.Count];
        for (int i = 0; i < justShot.Length; i++)
            justShot[i] = false;

        // This overwrites the public field, so RotationVel holds degrees per fixed step from here
        // on; with 2 and a 0.02 step it becomes 100 degrees per second.
        RotationVel = RotationVel / Time.fixedDeltaTime;
        
    }

    // Update is called once per frame
    void Update()
    {
		float change = 0.4f - Mathf.Abs (camera.transform.position.x - this.transform.position.x)*0.005f;
		gameObject.GetComponent<AudioSource> ().volume = change > 0.4f ? 0.4f : change;
        if (PauseControllerScript.stop) return;
		for (int i = 0; i < shootingMarks.Count; i++)
        {
            Transform shootingMark = shootingMarks[i];
            Vector3 dirNorm = Vector3.Normalize(shootingMark.position - transform.position);
            // The window needs the gun's direction from the turret centre to have z within 0.1,
            // which means lying almost in the x-y plane.
            if (((shootLeft && dirNorm.x < 0) || (shootRight && dirNorm.x > 0)) && dirNorm.z < 0.1f && dirNorm.z > -0.1f)
            {
                if(!justShot[i])
                {
                    Shoot(i,dirNorm.x < 0);
                    justShot[i] = true;
                }
            }
            else
                justShot[i] = false;
        }
        transform.Rotate(0, RotationVel * Time.deltaTime, 0);
    }

    void FixedUpdate()
    {
    }

    void Shoot(int i, bool shootLeft)
    {
        Vector3 dir;
        if (shootLeft)
            dir = Vector3.left;
        else
            dir = Vector3.right;


        // Bullets start 5 units out along the shot direction, which is only left or right, not the
        // gun's exact heading.
        GameObject newBullet = Instantiate(Bullet, shootingMarks[i].position + dir*5, Quaternion.identity) as GameObject;
        newBullet.GetComponent<Rigidbody2D>().velocity = dir * BulletVel;
    }
}
