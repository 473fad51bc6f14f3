using UnityEngine;

/// <summary>
/// Flips gravity for the player or players selected by p1 and p2 when any player enters.
/// </summary>
public class ChangeGravity : MonoBehaviour {


	public bool p1; /*Se p1 somente */
	public bool p2; /* Se p2 somente*/
	/* se ambos verdadeiros ou falsos modifica a gravidade dos dois*/
	
	/* a cor do objeto é verde em caso de gravidade para ambos, rosa para gravidade do p1, laranja para a do p2*/
	
	private GameObject player1;
	private GameObject player2;
	private Material bodyMaterial;

	private ParticleSystem Particles_P1_UP;
	private ParticleSystem Particles_P1_DOWN;
	private ParticleSystem Particles_P2_UP;
	private ParticleSystem Particles_P2_DOWN;

	/// <summary>
	/// Expects at least six hex digits as RRGGBB; shorter input throws. Alpha is fixed at 100 of
	/// 255.
	/// </summary>
	Color HexToColor(string hex) {
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b,100);
	}

	// Use this for initialization
	void Start () {
		AudioSource audio = this.gameObject.AddComponent<AudioSource>();
		audio.clip = (AudioClip)Resources.Load("GravityChange");
		audio.loop = false;
		audio.volume = 0.4f;

		bodyMaterial = transform.Find("Body3D").GetComponent<MeshRenderer> ().material;
		// Equal flags, both true or both false, mean both players are affected; the zone is shown
		// green.
		if (p1 == p2) {//Amboss
			player1 = GameObject.Find ("Player1");
			player2 = GameObject.Find ("Player2");
			bodyMaterial.color = Color.green;
		} else if (p1) {//p1
			player1 = GameObject.Find ("Player1");
			bodyMaterial.color = HexToColor("FF00EE");
		} else {//p2
			player2 = GameObject.Find ("Player2");
			bodyMaterial.color = HexToColor("FF6600");
		}

		// Effects for both players are looked up regardless of flags, so both players must exist
		// with both effect children.
		Particles_P1_UP = GameObject.Find("Player1").transform.Find("GravityEffectUp").gameObject.GetComponent<ParticleSystem>();
		Particles_P1_DOWN = GameObject.Find("Player1").transform.Find("GravityEffectDown").gameObject.GetComponent<ParticleSystem>();
		Particles_P2_UP = GameObject.Find("Player2").transform.Find("GravityEffectUp").gameObject.GetComponent<ParticleSystem>();
		Particles_P2_DOWN = GameObject.Find("Player2").transform.Find("GravityEffectDown").gameObject.GetComponent<ParticleSystem>();
		

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		// Any player entering flips every selected player, not just the one that entered.
		if (other.gameObject.tag == "Player"){
			gameObject.GetComponent<AudioSource>().Play();
			if (player1 != null) {
				player1.GetComponent<PlayerControllerScript> ().Invert ();
				// Reads inverted after Invert, so the effect shown matches the new gravity
				// direction.
				if(player1.GetComponent<PlayerControllerScript> ().inverted) {
					Particles_P1_UP.Play();
				}
				else {
					Particles_P1_DOWN.Play();
				}
			}
			if (player2 != null) {
				player2.GetComponent<PlayerControllerScript> ().Invert ();
				if(player2.GetComponent<PlayerControllerScript> ().inverted) {
					Particles_P2_UP.Play();
				}
				else {
					Particles_P2_DOWN.Play();
				}
			}
		}
	}
}
