/*
 * Runs a timed shield on a child named Shield. Activate switches it on with ShieldTime seconds,
 * and Update counts timeLeft down, shrinking and fading the shield as it goes. At zero it switches
 * off and spawns the depleted sound. ShieldColliderScript also lowers timeLeft directly on each
 * bullet hit.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShieldScript : MonoBehaviour {
    

    public Color32 shieldColor;
    [HideInInspector]
    public bool active_;
    public float timeLeft;
    public float maxSize = 6f;
    public float minSize = 1.7f;
    public byte maxAlpha = 180;
    public byte minAlpha = 100;
    public float ShieldTime = 10f;
    private GameObject sound;
    // Use this for initialization
    void Start () {
        transform.Find("Shield").gameObject.SetActive(active_);
        sound = Resources.Load<GameObject>("ShieldDepleted");
    }
	
	// Update is called once per frame
	void Update () {
        // input is the fraction of time left, and Mathf.Lerp clamps it to 0..1, so a negative
        // timeLeft gives the minimum size and alpha. With ShieldTime 10 and timeLeft 5, the scale
        // is 1.7 + 0.5*4.3 = 3.85 and the alpha is 100 + 0.5*80 = 140.
        if (active_) {
            timeLeft -= Time.deltaTime;
            float input = timeLeft / ShieldTime;
            float newScale = Mathf.Lerp(minSize, maxSize, input);
            float newAlpha = Mathf.Lerp(minAlpha, maxAlpha, input);

            shieldColor.a = (byte)newAlpha;
            transform.Find("Shield").transform.Find("Body3D").transform.localScale = new Vector3(newScale, newScale, newScale);
            transform.Find("Shield").GetComponent<CircleCollider2D>().radius = newScale / 2;
            transform.Find("Shield").transform.Find("Body3D").GetComponent<MeshRenderer>().material.color = shieldColor;

            if (timeLeft <= 0) {
                active_ = false;
                transform.Find("Shield").gameObject.SetActive(false);
                Instantiate(sound.transform, this.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
            }
        }
	}

    /// <summary>
    /// Activating again while active only resets the timer to ShieldTime.
    /// </summary>
    public void Activate() {
        if (!active_) {
            active_ = true;
            transform.Find("Shield").gameObject.SetActive(true);
            timeLeft = ShieldTime;
            shieldColor.a = maxAlpha;
            transform.Find("Shield").transform.Find("Body3D").GetComponent<MeshRenderer>().material.color = shieldColor;
            transform.Find("Shield").transform.Find("Body3D").GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 1, 0);
        } else {
            timeLeft = ShieldTime;
        }
    }

    /// <summary>
    /// Switches the shield off without the depleted sound and leaves timeLeft unchanged.
    /// </summary>
    public void Deactivate() {
        if (active_) {
            active_ = false;
            transform.Find("Shield").gameObject.SetActive(false);
        }
    }
}
