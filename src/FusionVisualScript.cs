/*
 * Animates an atom-like model. Awake finds the Nucleus's three parts and colours their electrons
 * red, blue and magenta. Update turns each part by a different Euler step scaled by rotVel every
 * frame, so the spin speed follows the frame rate.
 */
using UnityEngine;

public class FusionVisualScript : MonoBehaviour 
{
	public float rotVel = 10f;

    Transform core;
    Transform part1;
    Transform part2;
    Transform part3;

    Renderer electron1;
    Renderer electron2;
    Renderer electron3;

	bool weaponState;


    void Awake()
    {
        core = transform.Find("Nucleus");
        part1 = core.transform.Find("Part1");
        part2 = core.transform.Find("Part2");
        part3 = core.transform.Find("Part3");

        electron1 = part1.Find("Electron").GetComponent<Renderer>();
        electron2 = part2.Find("Electron").GetComponent<Renderer>();
        electron3 = part3.Find("Electron").GetComponent<Renderer>();

		electron1.material.color = Color.red;
		electron2.material.color = Color.blue;
		electron3.material.color = Color.magenta;
    }
	
	void Update()
	{
		part1.Rotate(Vector3.right * rotVel);
		part2.Rotate((Vector3.right + Vector3.up) * rotVel);
		part3.Rotate((Vector3.right + Vector3.down) * rotVel);

	}
}
