/*
 * Slides a GUI texture's pixel inset from its start toward nextPoint, then snaps it back so the
 * slide repeats.
 */
using UnityEngine;

public class PauseBGScript : MonoBehaviour {

	public float moveVel=5;
	private GUITexture render;
	public Vector2 nextPoint;
	private Vector2 originalPos;
	
	// Use this for initialization
	void Start () {
		render = gameObject.GetComponent<GUITexture>();
		originalPos=new Vector2(render.pixelInset.x,render.pixelInset.y);
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 Pos = new Vector2(render.pixelInset.x,render.pixelInset.y);
		Vector2 Goal = nextPoint;
		
		if(Vector2.Distance(Pos,Goal)>6){
			Vector2 Dir = Goal-Pos;
			Dir.Normalize();
			// A fixed moveVel pixels per frame; at 5, a 100-pixel run takes 19 steps before the
			// snap.
			Pos += Dir*moveVel;
		}
		else{
			Pos = originalPos;
		}
		
		
		Rect temp = render.pixelInset;
		temp.x=Pos.x;
		temp.y=Pos.y;
		render.pixelInset = temp;
	}
}
