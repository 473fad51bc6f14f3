/*
 * When a player enters, pins the camera in boss mode at this trigger's x and turns on the
 * invisible wall and the boss. From then on it raises the shared Boss2BGScript.multiplier from 0
 * by 0.01 per frame until it reaches 1, which takes about 100 frames.
 */
using UnityEngine;

public class CameraFixerScript : MonoBehaviour {


    public GameObject invisibleWall;
    public GameObject Boss2;

    bool startMoving = false;

	// Use this for initialization
	void Start () {
        Boss2BGScript.multiplier = 0;
	}
	
	// Update is called once per frame
	void Update () {
        if (startMoving)
        {
            if (Boss2BGScript.multiplier < 1)
                Boss2BGScript.multiplier += 0.01f;
        }
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            GameObject.Find("Camera").GetComponent<CameraScript>().SetBoss2Cam(transform.position.x);
            invisibleWall.SetActive(true);
            if (!Boss2.activeSelf)
            {
                Boss2.SetActive(true);
            }

            startMoving = true;
        }
    }
}
