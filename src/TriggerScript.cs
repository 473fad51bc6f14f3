/*
 * Shootable switch: a PlayerBullet that enters is destroyed, the halo flashes red then fades to
 * green, a sound plays, the linked Triggerable runs Interact, and the wire found in Start gets a
 * pulse. Update spins the body and breathes the halo range.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {

	public GameObject TriggerableObj;

	private WireScript Wire;
	private Transform body_;
	private Light Halo_;
	private bool fadingOut = false;

	public bool isFanChain;
	public GameObject wireObj;

	// Use this for initialization
	void Start () {
		// Normal switches use the sibling named Wire under their parent; fan chains use wireObj.
		if (!isFanChain)
		{
			// Set Wire
			Transform wireTransform = transform.parent.Find("Wire");
			if (wireTransform != null){
				GameObject wire = wireTransform.gameObject;
				if (wire != null){
					Wire = wire.GetComponent<WireScript>();
				}
			}
		}
		else if (wireObj != null){
			Wire = wireObj.GetComponent<WireScript>();		
		}
		
		// Set Body_
		body_ = transform.Find("Body3D");
		
		// Set Halo_
		Halo_ = transform.Find ("Halo").gameObject.GetComponent<Light>();
		
		// Load audio
		AudioSource aud = gameObject.AddComponent<AudioSource>();
		// Execute plays this AudioSource, so Start must run before any hit.
		aud.clip = Resources.Load<AudioClip>("ActivateTrigger");
		aud.playOnAwake = false;
		aud.volume = 0.05f;
	}
	

	/// <summary>
	/// The wire is pulsed only when Start found one.
	/// </summary>
	void OnTriggerEnter2D (Collider2D coll){
		if (coll.gameObject.tag == "PlayerBullet")
		{
			coll.gameObject.GetComponent<PlayerBulletScript>().StartParticle();
			
			Destroy(coll.gameObject);
			SetRed();
			Execute ();
			if (Wire != null)
				Wire.Hit();
		}
	}

	void SetRed(){
		Halo_.color = Color.red;
		fadingOut = true;
	}
		
	// Update is called once per frame
	void Update () {
		body_.Rotate(Vector3.up, 1);
		SetHalo();
	}

	bool growing = true;
	float minHalo = 4f;
	float maxHalo = 6f;
	float deltaHalo = 0.04f;
	void SetHalo(){
		// Set range
		float Range = Halo_.range;
		// Range steps 0.04 per frame, so going from 4 to 6 takes 50 frames.
		if (growing){
			Range += deltaHalo;
			if (Range > maxHalo){
				Range = maxHalo;
				growing = false;
			}
		}
		else{
			Range -= deltaHalo;
			if (Range < minHalo){
				Range = minHalo;
				growing = true;
			}
		}
		
		// Set Color
		if (fadingOut){
			// Red drops and green rises 0.05 per frame; from pure red, r goes negative after 21
			// frames and the halo snaps to green.
			float r = Halo_.color.r;
			float g = Halo_.color.g;
			r -= 0.05f;
			g += 0.05f;
			if (r < 0){
				fadingOut = false;
			}
			if (fadingOut)
				Halo_.color = new Color(r, g, 0f);
			else
				Halo_.color = Color.green;
		}
	
		
		Halo_.range = Range;
		
	}

	void Execute(){
		gameObject.GetComponent<AudioSource>().Play();
		if (TriggerableObj != null){
			// TriggerableObj must carry a Triggerable subclass; otherwise the cast yields null and
			// Interact throws.
			Triggerable triggerable = (Triggerable)TriggerableObj.GetComponent(typeof(Triggerable));
			triggerable.Interact();
		}
	}
}
