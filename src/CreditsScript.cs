/*
 * Runs the end-credits sequence once the static activate flag is set through ShowCredits. On the
 * first frame the flag is true, the fused player is frozen, the particles start, the view switches
 * to the credits camera, and StartCredits is scheduled 1.5 s later. Scrolling then moves the back
 * wall, players and camera right until the wall passes 7000 units beyond its start offset. After
 * that only the players fly on to 8000, and the transition is invoked once.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour {

    public GameObject players;
    public float vel = 5.0f;
    public GameObject fusionplayer;
    public GameObject FusionParticle;
    public ParticleSystem p1Particle;
    public ParticleSystem p2Particle;
    public Transform backWall;
    Vector3 rotAxe = Vector3.right;
    Vector3 targetrotAxe = Vector3.right;
    public float mag;
    public Camera cam;
    public GameObject creditscam;
    public static bool activate = false;
    bool prevActivate;
    float startPosX;
    bool scrolling;
    bool transitionQueued;
    public static void ShowCredits()
    {
        activate = true;
    }
	void Start () {
        // Seeding from the current flag means a flag already true at Start never counts as a
        // rising edge.
        prevActivate = activate;
        // Turns a per-frame distance into a per-second speed using the Start frame's deltaTime;
        // for example, 5 at 0.02 s gives 250 units per second.
        vel = vel / Time.deltaTime;
        startPosX = backWall.position.x + 115;
	} 
	
	// Update is called once per frame
	void Update () 
    {
        if (!scrolling)
        {

            if (activate)
            {
                if (!prevActivate)
                {
                    Destroy(fusionplayer.GetComponent<Collider2D>());
                    fusionplayer.GetComponent<Rigidbody2D>().gravityScale = 0.0f;
                    fusionplayer.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    FusionParticle.GetComponent<ParticleSystem>().Play();
                    p1Particle.Play();
                    p2Particle.Play();
                    Invoke("StartCredits", 1.5f);
                    creditscam.transform.position = cam.transform.position;
                    creditscam.transform.rotation = cam.transform.rotation;
                    cam.enabled = false;
                    creditscam.SetActive(true);
                    creditscam.GetComponent<Camera>().enabled = true;
                }
                FusionParticle.transform.position = fusionplayer.transform.position;
            }
            
            prevActivate = activate;
        }
        else
        {
            if (backWall.transform.position.x > startPosX + 7000)
            {
                if (players.transform.position.x < startPosX + 8000)
                {
                    players.transform.position += Vector3.right * vel*2.0f*Time.deltaTime;
                    players.transform.Rotate(rotAxe * (vel / 3.0f) * Time.deltaTime);
                }
                else if (!transitionQueued)
                {
                    // The flag stops Invoke from being queued again on every later frame.
                    transitionQueued = true;
                    Invoke("ShowTransition", 1);
                }
            }
            else
            {
                backWall.transform.position += Vector3.right * vel * Time.deltaTime;
                players.transform.position += Vector3.right * vel * Time.deltaTime;
                players.transform.Rotate(rotAxe * (vel / 3.0f) * Time.deltaTime);
                creditscam.transform.position += Vector3.right * vel * Time.deltaTime;
                // Each frame closes 1% of the gap to a random unit axis whose components are
                // non-negative. Once within 0.1 of it, a new target is drawn, so the spin axis
                // drifts smoothly.
                Vector3 changeVec = targetrotAxe - rotAxe;
                mag = Vector3.Magnitude(changeVec);
                if (Mathf.Abs(mag) < .1f)
                {
                    targetrotAxe = new Vector3(Random.value, Random.value, Random.value);
                    targetrotAxe = Vector3.Normalize(targetrotAxe);
                }
                else
                {
                    rotAxe += changeVec * .01f;
                }
            }
           
        }
        
	}
    void StartCredits()
    {
        players.SetActive(true);
        fusionplayer.SetActive(false);
        scrolling = true;
    }
    void ShowTransition()
    {
        TransitionControllerScript.Activate();
    }
}
