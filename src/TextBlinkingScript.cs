/*
 * Cycles a GUIText through colors, showing each for framesPerColor frames at full alpha. With 6
 * frames and 3 colours, the loop repeats every 18 frames.
 */
using UnityEngine;

public class TextBlinkingScript : MonoBehaviour {

    public Color[] colors;
    public int framesPerColor = 6;

    private int counter;
    private int currColor;
    
	void Awake () {
        counter = 0;
        currColor = 0;
	}
	
	void Update () {
        Color c = colors[currColor];
        GetComponent<GUIText>().color = new Color(c.r, c.g, c.b, 1);
        counter++;
        if(counter >= framesPerColor)
        {
            counter = 0;
            currColor = (currColor + 1) % colors.Length;
        }
	}
}
