using UnityEngine;

public class FanPusherButton : MonoBehaviour {
	
	public GameObject[] Fans;
	/* O objeto adfanpusher da possibilidade de adicionar uma maquina de empurar na cena
	* 
	* Ele possui diversos valores a serem modificados, por padrão, definimos que o objeto
	* que ira utilizar os convertes (maquinas de empurrar), sera um filho de seu pai, ex:
	* O conveyor_prefab tem 
	* ConveyorBelcika
	* *-Convetor3D (A mesh grafica)
	*  |-Converter Left (maquina de empurrar esquerda)
	*  |-Converter Right (maquina de empurrar direita)
	*  *-Converter3D (A mesh grafica)
	*
	* maxdistance: A distancia maxima que os objetos serão empurrados
	* stabledistance: A altura que os objetos serão estabilizados pela maquina
	* forcemagnitude: A magnitude da força aplicada nos objetos
	* targets: Os objetos apontados que serão empurrados
	* maxvel: Velocidade máxima dos objetos no eixo Y (utilizado para os objetos não voarem)
	* 

	* Para ser utilizado, ele deve ser chamado pelo script Fanpusherbutton, colocado em um botão
	* Os converters são controlados por setas que apontam para que lado ele joga o objeto, portanto
	* sempre olhe para onde vai o objeto, é a direção contraria da força. Existem 3 diretorios
	* - Right: Setas que apontam para a esquerda, par empurrar os objetos para direta
	* - Left: Setas que apontam para a direita, para empurrar os objetos para a esquerda
	* - Side_lines: Setas que apontam para cima, para empurrar para cima.
	* 
	* Ainda é possivel modificar o objeto de particulas que esta na frente da esteira, 
	* basicamente lá pode ser modificado o objeto que irá aparecer na frente da esteira (convertor)
	* */

	public int hits;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Each bullet hit runs every listed ExecuteChain once and counts the hit.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "PlayerBullet"){
			MetagameMessenger.RegisterEvent("bullet_hit", other.GetComponent<PlayerBulletScript> ().shooter);
			
			/* Chama cada uma das FanMachines declaradas na variavel to Trigger */
			hits ++;

			// The hit particle is started before the bullet is destroyed at the end.
			other.gameObject.GetComponent<PlayerBulletScript>().StartParticle();


			foreach (GameObject fan in Fans){
				// Every entry in Fans must carry an ExecuteChain or this throws.
				ExecuteChain fanmachinecontroller = (ExecuteChain)fan.GetComponent(typeof(ExecuteChain));
				fanmachinecontroller.Execute();
			}

			Destroy(other.gameObject);
		}
	}
}
