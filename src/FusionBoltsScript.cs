/*
 * Keeps three child bolt transforms jumping to random angles. Awake finds BoltMover1–3 and gives
 * each a random z rotation and a countdown of 1–4 seconds. Update lowers each countdown by the
 * frame time. When a countdown runs out, that bolt snaps to a new random angle and draws a new
 * countdown.
 */
using UnityEngine;

public class FusionBoltsScript : MonoBehaviour 
{

    Transform[] bolts_ = new Transform[3];
    float[] timers_ = new float[3];

	void Awake()
	{
        bolts_[0] = transform.FindChild("BoltMover1");
        bolts_[1] = transform.FindChild("BoltMover2");
        bolts_[2] = transform.FindChild("BoltMover3");

        timers_[0] = Random.Range(1f, 4f);
        timers_[1] = Random.Range(1f, 4f);
        timers_[2] = Random.Range(1f, 4f);

        for (int i = 0; i < 3; i++)
        {
            bolts_[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f)));
        }
	}

    void Update()
    {
        for (int i = 0; i < 3; i++)
        {
            timers_[i] -= Time.deltaTime;
            if (timers_[i] <= 0)
            {
                bolts_[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f)));
                timers_[i] = Random.Range(1f, 4f);
            }
        }

    }

}
