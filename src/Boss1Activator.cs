/*
 * When the player enters this trigger after the checkpoint has been triggered twice, it enables
 * every non-null object in targets and destroys the two capsule MeshRenderer components (not their
 * objects). The activated and destroyed flags make each step happen at most once.
 */
using UnityEngine;

public class Boss1Activator : MonoBehaviour {
    public GameObject[] targets;
    public GenericCheckpointMasterScript checkpoint;
    public MeshRenderer capsuleup;
    public MeshRenderer capsuledown;
    bool destroyed = false;
    bool activated = false;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
         // Both conditions are needed, so entering earlier does nothing and leaves both flags
         // false.
         if(other.gameObject.tag=="Player" && checkpoint.m_num_triggered==2){
            if(!activated){
                foreach(GameObject target in targets)
                {
                    if (target != null)
                        target.SetActive(true);
                }
                activated = true;
            }

            if(!destroyed){
                Destroy(capsuleup);
                Destroy(capsuledown);
                destroyed = true;
            }
        }
    }
}
