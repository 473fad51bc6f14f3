/*
 * Scrolls this renderer's main texture sideways by Time.time × BGVel × the shared static
 * multiplier, which starts at zero.
 */
using UnityEngine;

public class Boss2BGScript : MonoBehaviour {

	public static float multiplier = 0;

	public float vel;
	public float BGVel = 0.5f;

	void Update () {
		vel = BGVel * multiplier;
		float offset = Time.time * BGVel * multiplier;
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	}
	
}
