/*
 * Destroys its object after a delay that Execute starts and FixedUpdate counts down, and spawns
 * the ChainDestroy prefab only for this timed destruction.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour {
    float delaytime;
    GameObject sound;
    bool active, destroy;
	// Use this for initialization
	void Start () {
        sound = Resources.Load<GameObject>("ChainDestroy");
	}
    public void Execute(float val)
    {
        delaytime = val;
        active = true;
        
    }
    void FixedUpdate()
    {
        if (active && delaytime <= 0.0f)
        {
            Destroy(gameObject);
            // Destroy takes effect later in the frame, so this flag is set before OnDestroy reads
            // it.
            destroy = true;
        }
        if (active)
        {
            delaytime -= Time.deltaTime;
        }
    }
	void Update () {
	}

    void OnDestroy()
    {
        if (destroy)
        {
            Instantiate(sound.transform, transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
        }
    }
}
