/*
 * Cycles the renderer's material colour through the colors array, and disables itself at Start
 * when there is no renderer, no material or no _Color property.
 */
using UnityEngine;

public class ColorBlinkingScript : MonoBehaviour {

    public int framesPerColor = 6;
    public Color[] colors;
    int counter;
    int currColor;

	// Use this for initialization
	void Start () {
        counter = 0;
        currColor = 0;

        Renderer renderer = GetComponent<Renderer>();
        if (renderer == null) {
            enabled = false;
            return;
        }

        Material material = renderer.material;

        if (material == null) {
            enabled = false;
            return;
        }

        if (!material.HasProperty("_Color")) {
            enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        GetComponent<Renderer>().material.color  = colors[currColor];

        ++counter;
        // The strict comparison keeps each colour for framesPerColor + 1 frames (7 with the
        // default 6), then wraps to the first.
        if(counter > framesPerColor) {
            counter = 0;
            currColor = (currColor + 1) % colors.Length;
        }

	}
}
