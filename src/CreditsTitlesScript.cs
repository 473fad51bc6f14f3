using UnityEngine;

public class CreditsTitlesScript : MonoBehaviour {
    public float movVel = 2.0f;
	// Use this for initialization
	void Start () {
        // Like CreditsScript, this turns movVel into per-second units using the first frame's
        // deltaTime.
        movVel = movVel / Time.deltaTime;
	}
	
	// Update is called once per frame
	void Update () {
	    if(CreditsScript.activate)
        {
            if(transform.position.x < 12000)
            {
                transform.position += Vector3.right * movVel * Time.deltaTime;
            }
        }
	}
}
