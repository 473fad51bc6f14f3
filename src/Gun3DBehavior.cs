/*
 * Each physics step turns TargetRotator's Target about y by rot degrees: positive for
 * shootPosition 0 or 2, negative for 1 or 3, with other values leaving it still.
 */
using UnityEngine;

public class Gun3DBehavior : MonoBehaviour 
{
	public float rot = 10f;
	
	void Awake()
	{
		
	}

	void FixedUpdate()
	{
		Vector3 deltaRot = new Vector3(0f,0f,0f);
		switch(GetComponent<PlayerControllerScript>().shootPosition)
		{
			case 0:
				deltaRot.y = rot;
				break;
			case 1:
				deltaRot.y = -rot;
				break;
			case 2:
				deltaRot.y = rot;
				break;
			case 3:
				deltaRot.y = -rot;
				break;
		}

        transform.Find("TargetRotator").transform.Find("Target").transform.Rotate (deltaRot);
	}


}
