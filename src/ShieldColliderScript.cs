/*
 * Handles enemy bullets striking a shield. Each hit spawns the impact sound prefab, removes
 * timeRemoved seconds from the parent's ShieldScript and destroys the bullet, which shrinks the
 * shield faster and can end it early.
 */
using UnityEngine;

public class ShieldColliderScript : MonoBehaviour {
    public float timeRemoved;
    private GameObject sound;
	// Use this for initialization
	void Start () {
        sound = Resources.Load<GameObject>("ShieldBulletImpact");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "EnemyBullet") {
            Instantiate(sound.transform, this.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
            transform.parent.GetComponent<ShieldScript>().timeLeft -= timeRemoved;
            Destroy(col.gameObject);
        }
    }
}
