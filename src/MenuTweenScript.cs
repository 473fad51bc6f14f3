/*
 * Starts, for every transform in Trans, a 30-second relative rotation tween that plays back and
 * forth forever with eased ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class MenuTweenScript : MonoBehaviour
{
	public List<Transform> Trans;
	void Start () {
		HOTween.Init(true, true, true);
		
		for (int a = 0; a < Trans.Count; a++){
			HOTween.To(Trans[a], 30, new TweenParms().Prop("rotation", new Vector3(200, 1020, 400), true).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
		}
		
		
	}
}
