using UnityEngine;

/// <summary>
/// A weak point of boss 2: a player bullet marks it hit, and Boss2MovementScript takes the hit only
/// while both parts are marked.
/// </summary>
public class Boss2VulnerablePartScript : MonoBehaviour {
	public bool hit;

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "PlayerBullet") {
			hit = true;
			Destroy(coll.gameObject);
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
		}
	}

	public void HitTaken() {
		hit = false;
	}
}
