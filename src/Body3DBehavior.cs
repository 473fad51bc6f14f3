/*
 * Spins two child bodies in opposite directions about the vertical axis and tints both with one
 * colour chosen by which player owns the object. The colour comes from a six-digit hex string
 * parsed into an opaque Color32.
 */
using UnityEngine;

public class Body3DBehavior : MonoBehaviour {
	private Material bodyMaterial_up;
	private Material bodyMaterial_down;
	
	/// <summary>
	/// Reads three two-character hex pairs as red, green and blue, with alpha fixed at 255. For
	/// example, "1A2B3C" gives (26, 43, 60, 255). A string shorter than six characters makes
	/// Substring throw.
	/// </summary>
	private Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32 (r,g,b, 255);
	}
	
	void Awake () {
		// Reading renderer.material gives this renderer its own material instance, so the colour
		// set below changes only this object.
		bodyMaterial_up = transform.Find("Body3D_up").GetComponent<MeshRenderer>().material;
		bodyMaterial_down = transform.Find("Body3D_down").GetComponent<MeshRenderer>().material;
		transform.Find("Body3D_up").GetComponent<Rigidbody>().angularVelocity = new Vector3(0,4,0);
		// Opposite signs make the two halves counter-rotate.
		transform.Find("Body3D_down").GetComponent<Rigidbody>().angularVelocity = new Vector3(0,-4,0);
		
		// A PlayerControllerScript is required on the same object; any name other than "Player1"
		// gets the second colour.
		PlayerControllerScript pcs = GetComponent<PlayerControllerScript>();
		if(pcs.playerName == "Player1"){
			bodyMaterial_up.color = HexToColor ("FF00EE");
			bodyMaterial_down.color = HexToColor ("FF00EE");
		} else {
			bodyMaterial_up.color = HexToColor ("FF6600");
			bodyMaterial_down.color = HexToColor ("FF6600");
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
