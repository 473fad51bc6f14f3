/*
 * Runs a conveyor belt that pushes whatever rests on it along direction, and can be reversed for a
 * set time. Awake records the initial direction and scale, builds evenly spaced particles between
 * the two bobbins and colours the belt. Execute, also reached through Interact, flips direction,
 * spin and scroll speed, and Update flips them back once time_to_change seconds have passed. Each
 * frame Update also fades the looping sound with camera distance, spins the bobbins, scrolls the
 * belt textures and slides the particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConveyorBeltScript : Triggerable {
	public Vector2 direction;
	public float force;
	public float time_to_change;
	private bool changed;
	private float time_changed;

	
	private Vector2 initial_direction;
	private Vector3 initial_scale;
	
	private Transform leftBobine;
	private Transform rightBobine;
	public float rotatingSpeed;
	public float beltSpeed;
	
	private Material topMat;
	private Material botMat;
	private Material leftMat;
	private Material rightMat;
	
	private GameObject camera;

	private float minX;
	private float maxX;
	public int particleAmount;
	public GameObject particleInstatiable;

	private List<GameObject> particleList = new List<GameObject>();
	
	public Color rightColor;
	public Color leftColor;


	// Use this for initialization
	void Start () {
		AudioSource audio = this.gameObject.AddComponent<AudioSource>();
		audio.clip = (AudioClip)Resources.Load("Conveyor");
		audio.loop = true;
		camera = GameObject.Find("Camera");
		audio.volume = 0.0f;
		gameObject.GetComponent<AudioSource>().Play();
	}

	void Awake () {
		changed = false;
		time_changed = 0f;
		initial_direction = direction;
		initial_scale = transform.localScale;
		
		// Spin and scroll speeds are entered for a leftward belt; a belt facing right starts with
		// both negated.
		if (direction.x > 0) {
			rotatingSpeed *= -1;
			beltSpeed *= -1;
		}
		
		leftBobine = transform.Find ("BobineLeft");
		rightBobine = transform.Find ("BobineRight");
		
		topMat = transform.Find("TopBelt").transform.Find("Body3D").GetComponent<Renderer>().material;
		botMat = transform.Find("BotBelt").transform.Find("Body3D").GetComponent<Renderer>().material;
		leftMat = leftBobine.GetComponent<Renderer>().material;
		rightMat = rightBobine.GetComponent<Renderer>().material;
		
		// The bobbin x positions bound the particle track for both spawning and wrapping.
		minX = leftBobine.position.x;
		maxX = rightBobine.position.x;

		CreateParticles();
		SetBeltColor();
		
	}

	void Update () {
		
	// Volume drops 0.0025 per unit of horizontal distance from the camera: at 40 units it is 0.2 -
	// 0.1 = 0.1, and it reaches zero at 80 units.
	float volume = 0.2f - Mathf.Abs(camera.transform.position.x - transform.position.x)*0.0025f;
		gameObject.GetComponent<AudioSource>().volume = volume > 0.2f ? 0.2f : volume;
		if (changed) {
			time_changed += Time.deltaTime;
			// Restores the direction and scale saved in Awake and negates the speeds back, undoing
			// the single flip Execute made.
			if(time_changed >= time_to_change) {
				transform.localScale = initial_scale;
				direction = initial_direction;
				changed = false;
				time_changed = 0.0f;
				rotatingSpeed = -rotatingSpeed;
				beltSpeed = -beltSpeed;

				SetBeltColor();
			}
		}
		leftBobine.Rotate(Vector3.up, rotatingSpeed);
		rightBobine.Rotate(Vector3.up, rotatingSpeed);
		
		// The offset is computed from absolute time, so nothing accumulates between frames; the
		// top and bottom belts use offsets of opposite sign.
		float moveTexture = Time.time*beltSpeed;
		topMat.SetTextureOffset("_MainTex", new Vector2(-moveTexture,0));
		botMat.SetTextureOffset("_MainTex", new Vector2(moveTexture,0));


		MoveParticles();
		
	}

	void MoveParticles(){
		for(int i = 0; i < particleAmount; i++)
		{
			Vector3 position = particleList[i].transform.position;
			// Particles move a fifth of beltSpeed each frame, against its sign. Leaving the track
			// on the moving side wraps them by the overshoot: with minX 0 and maxX 10, a particle
			// reaching 10.3 on a rightward belt moves to 0.3.
			position.x += -beltSpeed/5;
			if(direction.x < 0)
			{
				if(position.x < minX){position.x = maxX - (minX - position.x);}
			}
			else
			{
				if(position.x > maxX){position.x = minX + (position.x - maxX);}
			}
			particleList[i].transform.position = position;
		}
	}
	
	void CreateParticles(){

		List<GameObject> childrens = new List<GameObject>();
		// Removes any particles already under the Particles child before spawning new ones.
		foreach(Transform child in transform.Find("Particles")){
			childrens.Add(child.gameObject);
		}
		childrens.ForEach(child => Destroy(child));

		GameObject particle = null;
		float beltLength = maxX - minX;
		// Spacing starts one step past the left bobbin, so the last particle lands on the right
		// one: a length of 10 with 5 particles gives offsets 2, 4, 6, 8 and 10. A particleAmount
		// of zero spawns nothing.
		float deltaX = beltLength/particleAmount;
		Vector3 auxVector = leftBobine.position;
		auxVector.z -= 6;
		for(int i = 0; i <particleAmount;i++)
		{
			auxVector.x += deltaX;
			particle = Instantiate(particleInstatiable,auxVector,Quaternion.Euler(new Vector3(0f,0f,0f))) as GameObject;
			particle.transform.parent = transform.Find("Particles");
			particleList.Add(particle);
		}
	}
	void OnCollisionStay2D (Collision2D coll) 
	{
		// The force is applied on every physics step while contact lasts, so the total push grows
		// with the time spent on the belt.
		coll.rigidbody.AddForce(force * direction);
	}
	
	void SetBeltColor() {
		Color color;
		if (direction.x < 0.0f) {
			color = leftColor;
		} else {
			color = rightColor;
		}
		topMat.color = color;
		botMat.color = color;
		leftMat.color = color;
		rightMat.color = color;
	}
	
	public void Execute() {
		// Only the first call flips the belt; a call during an active reversal just restarts the
		// timer, so two calls never cancel each other out.
		if (!changed)
		{
			direction = -direction;
			rotatingSpeed = -rotatingSpeed;
			beltSpeed = -beltSpeed;
			SetBeltColor();
		}
		changed = true;
		time_changed = 0.0f;
	}
	
	public override void Interact() {
		Execute();
	}
}
