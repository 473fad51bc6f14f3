using UnityEngine;

/*
	Este script foi feito para que somente um jogador possa ativar o evento de interação, 
	para que o mesmo ocorra, este script deve se comunicar com o script DualActivation que se encontra no pai deste
	objeto
*/

public class DualActivationTrigger : MonoBehaviour {

	
	private float deactivate; // controle do tempo em que o evento de interação deve ser desativado de fato
	public float timetodeactivate; // tempo em que o evento de interação deve ser desativado de fato
	public GameObject obj; // objeto de script passado para continuar a ponte entre os dois scripts
	public int activate; // variavel que indica se o bloco foi ativado e por quem


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down continuously; each hit restarts it, so a trigger stays active
		// timetodeactivate seconds after its last hit.
		deactivate -= Time.deltaTime;

		if (deactivate <= 0) {
			DualActivation dual = (DualActivation)obj.GetComponent (typeof(DualActivation));

			// Resets activate to 0 and notifies the parent, even when it was never activated.
			deactivate = timetodeactivate;
			activate = 0;
			dual.Deactivate (this.gameObject);

			transform.Find ("Body3D").GetComponent<MeshRenderer> ().material.color = Color.white;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "PlayerBullet"){
			DualActivation dual = (DualActivation)obj.GetComponent (typeof(DualActivation));

			deactivate = timetodeactivate;
			// The parent is notified before activate is set; it only compares values in its own
			// Update.
			dual.Activate (this.gameObject);

			string shooter = other.GetComponent<PlayerBulletScript> ().shooter;

			// Any shooter other than Player1 is recorded as player 2.
			if (shooter == "Player1") {
				activate = 1;
				transform.Find ("Body3D").GetComponent<MeshRenderer> ().material.color = Color.blue;
			} else {
				activate = 2;
				transform.Find ("Body3D").GetComponent<MeshRenderer> ().material.color = Color.red;
			}
			
			other.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
			Destroy(other.gameObject);
		}

	}
}
