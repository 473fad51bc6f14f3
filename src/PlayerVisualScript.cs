/*
 * Gives a player model its colour and spins its three electron orbits. Awake looks up the Core
 * child and its Part1 to Part3 children once. It paints the sphere, the electrons, their trails
 * and two point lights with playerColor, and keeps the references for Update.
 */
using UnityEngine;

public class PlayerVisualScript : MonoBehaviour {

    public float rotVel = 10f;
    public Color playerColor;
    
    private Transform core;
    private Transform part1, part2, part3;
    private Renderer electron1, electron2, electron3;
    private TrailRenderer trail1, trail2, trail3;

    // Use this for initialization
    void Awake () {
        core = this.transform.Find("Core");
        part1 = core.transform.Find("Part1");
        part2 = core.transform.Find("Part2");
        part3 = core.transform.Find("Part3");
        
        core.Find("Sphere").GetComponent<Renderer>().material.color = playerColor;
        
        electron1 = part1.Find("Electron").GetComponent<Renderer>();
        electron2 = part2.Find("Electron").GetComponent<Renderer>();
        electron3 = part3.Find("Electron").GetComponent<Renderer>();

        electron1.material.color = playerColor;
        electron2.material.color = playerColor;
        electron3.material.color = playerColor;

        trail1 = part1.Find("Electron").GetComponent<TrailRenderer>();
        trail2 = part2.Find("Electron").GetComponent<TrailRenderer>();
        trail3 = part3.Find("Electron").GetComponent<TrailRenderer>();

        trail1.material.SetColor("_Color", playerColor);
        trail2.material.SetColor("_Color", playerColor);
        trail3.material.SetColor("_Color", playerColor);

        transform.Find("Point light Up").GetComponent<Light>().color = playerColor;
        transform.Find("Point light Down").GetComponent<Light>().color = playerColor;

    }
	
	// Update is called once per frame
	void Update () {
        // The trail and the electron renderer sit on the same Electron object, so pausing hides
        // the electrons themselves, not just their trails, and also stops the rotation.
        if (PauseControllerScript.stop == true) {
            trail1.gameObject.SetActive(false);
            trail2.gameObject.SetActive(false);
            trail3.gameObject.SetActive(false);
        } else {
            trail1.gameObject.SetActive(true);
            trail2.gameObject.SetActive(true);
            trail3.gameObject.SetActive(true);
            // Rotate takes Euler degrees per call and is not scaled by Time.deltaTime. Each orbit
            // therefore turns rotVel degrees per frame about its own axis mix: x only, x plus y,
            // and x minus y.
            part1.Rotate(Vector3.right * rotVel);
            part2.Rotate((Vector3.right + Vector3.up) * rotVel);
            part3.Rotate((Vector3.right + Vector3.down) * rotVel);
        }
		
	}
}
