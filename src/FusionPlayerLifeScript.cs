/*
 * Tracks hit points and shows them as particle size. Start fills life to maxLife_, and each Hit
 * removes one point but never goes below zero. UpdatePS shows a green system that grows with life
 * above 30%, or a red one that grows as life falls to or below it.
 */
using UnityEngine;

public class FusionPlayerLifeScript : MonoBehaviour {
	public int maxLife_;
	public int life_;

	public ParticleSystem RedPS;
	public ParticleSystem GreenPS;

	public float greenSize;
	public float redSize;
	public float normalizedLife;

	void Start () 
	{
	    life_ = maxLife_;
	    UpdatePS();
	}
	

	void Update () 
	{	
	}
	
	public void Hit() 
	{
		life_--;
		if (life_ <= 0)
		{
			life_ = 0;
		}
		UpdatePS();
	}
	
	private void UpdatePS()
	{
		normalizedLife = (float) life_ / (float) maxLife_;
		
		if(normalizedLife > 0.3f)
		{
		    GreenPS.GetComponent<Renderer>().enabled = true;
		    RedPS.GetComponent<Renderer>().enabled = false;
			// 1.42857 (about 1/0.7) stretches 0.3..1 onto 0..1; for example, life 0.65 gives 0.5,
			// so the size is 8.
			greenSize = Mathf.Lerp(1f, 15f, (normalizedLife - 0.3f) * 1.42857f);
			redSize = 0f;
		} else
		{

		    GreenPS.GetComponent<Renderer>().enabled = false;
		    RedPS.GetComponent<Renderer>().enabled = true;
			redSize = Mathf.Lerp(6f, 1f, normalizedLife * 3.33333f);
			greenSize = 0f;
		}

		GreenPS.startSize = greenSize;
		RedPS.startSize = redSize;
	}
}
