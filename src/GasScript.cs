using UnityEngine;

public class GasScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay2D(Collider2D col)
	{
		if (col.gameObject.tag == "Player")
		{
			// The player must carry a ShieldScript; gas kills every physics step only while the
			// shield is off.
			if (!col.gameObject.GetComponent<ShieldScript>().active_)
			{
				PlayerDeath.Execute(col.gameObject);
			}
		}
	}
}
