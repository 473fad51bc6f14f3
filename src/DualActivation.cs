using UnityEngine;

/*
	Este script foi feito para que somente um jogador possa ativar o evento de interação. 
	
	A activisação depende da interação de ambos os jogadores e das variaveis obj1 e obj2.
	
	Em caso da variaveis obj1 e obj2 serem uma de cada jogador, e eles serem diferentes, é chamada
	a função Execute no script MultiBlockGate para cada objeto indicado no vetor obj_toTrigger
*/

public class DualActivation : MonoBehaviour {

	public GameObject obj1; //objeto 1 de verificação passado pelo script DualActivationTrigger
	public GameObject obj2; //objeto 2 de verificação passado pelo script DualActivationTrigger

	/* 
		Todo objeto deste vetor tem em seu script uma função chamada execute
	*/

	public GameObject[] obj_toTrigger;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fires only when both slots hold triggers whose activate values differ, meaning each
		// player hit one.
		if (obj1 != null && obj2 != null && obj1.GetComponent<DualActivationTrigger>().activate != obj2.GetComponent<DualActivationTrigger>().activate) {
			// Slots are cleared before targets run, so the gates are fired once per pairing.
			obj1 = null;
			obj2 = null;
			foreach(GameObject target in obj_toTrigger) {
				OpenDualGate ob_script = (OpenDualGate)target.GetComponent(typeof(OpenDualGate));

				ob_script.Execute();
			}
		}
	}

	// obj: objeto emissor da chamada
	// função chamada para desativar ativar um objeto, caso ele seja o obj1 ou obj2
	public void Deactivate(GameObject obj) {
		if (obj1 == obj) {
			obj1 = null;
		} else if (obj2 == obj) {
			obj2 = null;
		}
	}
	// obj: objeto emissor da chamada
	// função chamada para ativar um objeto, se for possivel, obj1 > obj2 a menos que obj1 seja null, assim obj1 == obj2 por algum momento.
	public void Activate(GameObject obj) {
		// When both slots are equal, including both null, a new object takes slot 1; a repeat hit
		// by the same object fills slot 2.
		if (obj1 == obj2 && obj1 != obj) {
			obj1 = obj;
		} else if (obj1 == null) {
			obj1 = obj;
		} else {
			obj2 = obj;
		}
	}
}
