/*
 * Merges the two tagged Player objects into FusionPlayer once both fusioners are on and both
 * players hold their X buttons. FusionerON and FusionerOFF keep a count of active fusioners;
 * CanFusion turns true when the count reaches 2 and false on any FusionerOFF. The merge is timed
 * with Invoke: Fusion hides both players and TransferGun after 2.5 seconds. SpawnParticles fires
 * after 1 second and schedules CreateFusion 2.5 seconds later, which places and enables
 * FusionPlayer, switches the camera and spawns a HowToPlay2 prefab.
 */
using UnityEngine;

public class MasterFusionerScript : MonoBehaviour {

    public int activated = 0;
    bool CanFusion = false;
    GameObject P1, P2,TransferGun;
    ParticleSystem FS1,FS2,FS_SPAWN;
    public GameObject FusionPlayer;
    
    bool fusioned = false;
	CameraScript mainCam;
	// Use this for initialization
	void Start () {
        FS1 = transform.Find("Fusioner1").transform.Find("FusionParticles").GetComponent<ParticleSystem>();
        FS2 = transform.Find("Fusioner2").transform.Find("FusionParticles").GetComponent<ParticleSystem>();
		mainCam = GameObject.Find("Camera").GetComponent<CameraScript>();

        TransferGun = GameObject.Find("TransferGun");


        FS_SPAWN = transform.Find("FusionSpawner").transform.Find("FusionParticles").GetComponent<ParticleSystem>();

        GameObject[] listgo = GameObject.FindGameObjectsWithTag("Player");

        // Players are taken in the order FindGameObjectsWithTag returns them; with zero players or
        // more than two, both stay null.
        if (listgo.Length == 1)
        {
            P1 = listgo[0];
            P2 = null;
        }
        else if (listgo.Length == 2)
        {
            P1 = listgo[0];
            P2 = listgo[1];
        }
        else
        {
            P1 = null;
            P2 = null;
        }

    }
	
	// Update is called once per frame
	void Update () {
        // fusioned makes this a one-time trigger, so once it is set the sequence cannot start
        // again.
        if (CanFusion && !fusioned && Input.GetButton("XPlayer1") && Input.GetButton("XPlayer2"))
        {
            FS1.Play();
            FS2.Play();
            if(P1)
                P1.GetComponent<PlayerControllerScript>().isFusioning = true;
            if(P2)
                P2.GetComponent<PlayerControllerScript>().isFusioning = true;
            Invoke("Fusion", 2.5f);
            // CreateFusion therefore runs 3.5 seconds after the button press, 1 second after
            // Fusion has hidden the players.
            Invoke("SpawnParticles", 1f);
            if(!this.GetComponent<AudioController>().IsPlaying("StartFusioning"))
                this.GetComponent<AudioController>().Play("StartFusioning");
            if(!this.GetComponent<AudioController>().IsPlaying("Fusioning"))
                this.GetComponent<AudioController>().Play("Fusioning");
            fusioned = true;
        }

    }

    void Fusion()
    {
        P1.SetActive(false);
        
        P2.SetActive(false);
        if(TransferGun)
        TransferGun.SetActive(false);
    }

    void SpawnParticles()
    {
        FS_SPAWN.Play();
        Invoke("CreateFusion", 2.5f);
    }

    void CreateFusion()
    {
        FusionPlayer.transform.position = transform.Find("FusionSpawner").transform.position;
        FusionPlayer.SetActive(true);

        this.mainCam.SetFusionCam();

		Instantiate(Resources.Load<GameObject>("HowToPlay2"),new Vector3(1960f,-10f,37f),Quaternion.identity);
    }

    public void FusionerON()
    {
        activated++;
        if(activated==2)
            CanFusion = true;
    }

    public void FusionerOFF()
    {
        activated--;
        CanFusion = false;
    }
}
