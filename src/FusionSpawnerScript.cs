using UnityEngine;

/// <summary>
/// Holds the fusion spawner's particles stopped until MasterFusionerScript plays them.
/// </summary>
public class FusionSpawnerScript : MonoBehaviour {

    ParticleSystem FusionEffect;

	// Use this for initialization
	void Start () {
        FusionEffect = transform.Find("FusionParticles").GetComponent<ParticleSystem>();
        FusionEffect.Stop();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
