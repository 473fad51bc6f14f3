using UnityEngine;

/// <summary>
/// Waits, then charges the named player with force, steering only for the first timeToFollow
/// seconds of each charge.
/// </summary>
public class KamikazeScript : MonoBehaviour {

	public string playerName = "Player1";
	GameObject player;
	public float timeToWait = 10f;
    float waitTimer;
    public float forceMagnitude = 50;
	public float timeToMove = 2;
	public float timeToFollow = 1f;
    float timeMoving;
    Vector2 dir;
    bool attacking;
    Material bodyMaterial;
    Camera mainCam;
    public bool activated;
    public float distance = 200f;
    GameObject sound;

    // Use this for initialization
    void Start () {
        player = GameObject.Find(playerName);
        // The first wait is random between 3 s and timeToWait; later waits are always the full
        // timeToWait.
        waitTimer= Random.Range(3.0f,timeToWait);
		bodyMaterial = transform.Find("Body3D").GetComponent<MeshRenderer>().material;
        bodyMaterial.color = Color.blue;
        mainCam = GameObject.Find("Camera").GetComponent<Camera>();
	}

    /// <summary>
    /// Only runs its attack cycle while within distance of the camera.
    /// </summary>
    void FixedUpdate() {
        if(Vector3.Distance(mainCam.transform.position, transform.position) > distance) {
            activated = false;
        }
        else {
            activated = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if (PauseControllerScript.paused) return;
        if (activated) {
			if(waitTimer <= 0){
                attacking = true;
                bodyMaterial.color = Color.red;
                if (timeMoving < timeToMove) {
                    timeMoving += Time.deltaTime;
				
                    //Aproximate the player desv but doesn't do a correct prediction DO NOT REMOVE
                    if (timeMoving<timeToFollow){
					    // Looked up again each frame, since the player object may have been
					    // replaced; while none is found, the charge keeps its last direction.
					    player = GameObject.Find (playerName);
					    if (player) dir =  (player.transform.position - transform.position);
				    }
                    GetComponent<Rigidbody2D>().AddForce(dir.normalized * forceMagnitude, ForceMode2D.Force);
                }
                else {
                    timeMoving = 0;
                    waitTimer = timeToWait;
                    attacking = false;
                    bodyMaterial.color = Color.blue;
                }
            }
			//Reduce the waitTimer
			else{
				waitTimer-=Time.deltaTime;
                // Colour fades from blue toward red as the wait runs out: 2.5 s left of 10 gives
                // 25% blue, 75% red.
                float percent = waitTimer / timeToWait;
                bodyMaterial.color = Color.blue * percent + Color.red * (1 - percent);
            }
		}
	}

    void OnTriggerEnter2D(Collider2D coll) {
        if (coll.gameObject.tag == "Player") {
			PlayerDeath.Execute(coll.gameObject);
        }
    }

    void OnDestroy(){
	}
}
