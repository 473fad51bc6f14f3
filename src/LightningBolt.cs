using UnityEngine;

public class LightningBolt : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Reading material gives this renderer its own copy, so each bolt gets a separate seed.
		Material mat = GetComponent<Renderer>().material;
		mat.SetFloat("_StartSeed", Random.value * 1000f);
		GetComponent<Renderer>().material = mat;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
