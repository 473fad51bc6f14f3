/*
 * Builds a row of light segments along child vertices, and each Hit sends a pulse that crosses
 * them in time seconds. Every frame Update resets all segments to small and white, then redraws
 * each live pulse as a big red light with a dimmer trail behind it. The times list holds each
 * pulse's elapsed seconds.
 */
using UnityEngine;

public class WireScript : MonoBehaviour {
	
	private Transform[] wireLights;
	private Transform[] wireVertices;
	private int lightAmount;
	private int vertexAmount;
	public GameObject wireCmp;
	public float time = 0.3f;
	private System.Collections.Generic.List<float> times = new System.Collections.Generic.List<float>();

	public float distanceBetweenWires = 1;
	public int trailLength = 3;

	public float wireScaleNormal = 0.4f;
	public float wireScaleBig = 1.0f;
	
	// Use this for initialization
	void Start () {
		wireVertices = gameObject.transform.Find ("Vertices").GetComponentsInChildren<Transform>();
		vertexAmount = wireVertices.Length;

		// CreateWire must run before the Segments lookup so the spawned segments are included.
		CreateWire ();

		wireLights = gameObject.transform.Find("Segments").GetComponentsInChildren<Transform>();
		lightAmount = wireLights.Length;

	}
	
	void CreateWire(){
		GameObject instance = null;
		if (vertexAmount > 1)
		{
		// Index 0 of GetComponentsInChildren is Vertices itself, so pairs start at vertices 1 and
		// 2.
		for(int i = 2; i < vertexAmount; i++)
		{
			Vector3 distV = wireVertices[i].position - wireVertices[i-1].position; //distance vector between vertices i and i-1
			float mag = distV.magnitude;
			distV.Normalize();

			Vector3 iniPos = wireVertices[i-1].position;
			// Places segments every distanceBetweenWires from vertex i-1, skipping both ends: a
			// 3.5 gap with spacing 1 gets segments at 1, 2 and 3.
			for (float ind= distanceBetweenWires; ind < mag; ind+=distanceBetweenWires)
			{
				Vector3 instancePos = iniPos + distV * ind;
				instance = Instantiate(wireCmp, instancePos , Quaternion.Euler(new Vector3(0,0,0))) as GameObject;
				instance.transform.parent = gameObject.transform.Find("Segments");
			}

		}
			
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		foreach (Transform light in wireLights)
		{
			Light l = light.GetComponent<Light>();
			if (l)
			{
				l.enabled = false;
				light.localScale = new Vector3(wireScaleNormal,wireScaleNormal,wireScaleNormal);
				light.gameObject.GetComponent<Renderer>().material.color = Color.white;
			}
		}
			
		for(int i =0; i < times.Count; i++)
		{
			times[i] += Time.deltaTime;
			if (times[i] > time){
				// After removal, the next pulse shifts to index i, so i steps back to run it this frame.
				times.RemoveAt(i--);
			}
			else
			{
				float pos = times[i]/time;
				// Maps elapsed fraction to a segment: with 11 entries, pos 0.45 gives index 4.
				int index = (int)(pos * (lightAmount - 1));
				Light l = wireLights[index].GetComponent<Light>();
				if (l)
				{
					l.enabled = true;
					l.range = 7.0f;
					wireLights[index].localScale = new Vector3(wireScaleBig,wireScaleBig,wireScaleBig);
					wireLights[index].gameObject.GetComponent<Renderer>().material.color = Color.red;
					
					GenerateTrail(index);
				}
			}
		}
	}

	void GenerateTrail(int index){
		float alpha = 1.0f/trailLength;
		// Stops above index 0, which is the Segments root. With trailLength 3, trail entries get
		// ranges 2.67, 1.33, 0 and scales 1.67, 1.33, 1.
		for (int i= 1; i <= trailLength && index - i  > 0; i++){
			Light l = wireLights[index - i].GetComponent<Light>();
			if (l)
			{
				l.enabled = true;
				l.range = 4.0f * (1 - alpha*i);
				
				float less = 1 - alpha*i + 1;
				wireLights[index - i].localScale = new Vector3(less,less,less);
				wireLights[index - i].gameObject.GetComponent<Renderer>().material.color = Color.red;
				
			}
		}
	}

	public void Hit()
	{
		times.Add (0f);
	}
}
