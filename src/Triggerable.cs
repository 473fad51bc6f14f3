/*
 * Base for anything a switch activates; subclasses implement Interact.
 */
using UnityEngine;


public abstract class Triggerable : MonoBehaviour {

	public abstract void Interact ();


}
