/*
 * Switches the camera between horizontal and vertical scrolling as players leave this trigger.
 * Each exit flips the recorded direction of the player who left. With one player the camera
 * changes at once. With two players it changes only when both records agree, and it takes the
 * fixed coordinate for the new axis from this trigger's fields.
 */
using UnityEngine;

public class CameraDirTriggerScript : MonoBehaviour {

    public float yFixedPosition;
    public float xFixedPosition;

    bool TwoPlayers;
    private CameraScript mainCam;
    /// <summary>
    /// Slot 0 is for the player named Player1 and slot 1 is for any other player. Start copies the
    /// camera's direction into both slots.
    /// </summary>
    CameraScript.Direction[] playersDirections = new CameraScript.Direction[2];

	// Use this for initialization
	void Start () {
        mainCam = GameObject.Find("Camera").GetComponent<CameraScript>();

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        // Any count other than one, including zero, is treated as two players.
        if( players.Length == 1 )
        {
            TwoPlayers = false;
        }
        else
        {
            TwoPlayers = true;
        }

        playersDirections[0] = mainCam.CamDirection;
        if (TwoPlayers)
        {
            playersDirections[1] = mainCam.CamDirection;
        }
	}

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            if (TwoPlayers)
            {
                int plIndex;
                if (col.gameObject.GetComponent<PlayerControllerScript>().playerName == "Player1")
                {
                    plIndex = 0;
                }
                else
                {
                    plIndex = 1;
                }

                changeDirection(plIndex);

                // Example: both slots start Horizontal. Player1 leaves, giving Vertical and
                // Horizontal, so the camera is unchanged. Player2 then leaves, both slots read
                // Vertical, and the camera turns vertical.
                if( playersDirections[0] == playersDirections[1] )
                {
                    SetCameraFixedPos();
                }
            }
            else
            {
                changeDirection(0);
                SetCameraFixedPos();
            }
        }
    }

    void SetCameraFixedPos()
    {
        // A horizontal camera holds its y, so it gets yFixedPosition; a vertical camera holds its
        // x and gets xFixedPosition.
        if (playersDirections[0] == CameraScript.Direction.Horizontal)
        {
            mainCam.fixedPosition = yFixedPosition;
        }
        else
        {
            mainCam.fixedPosition = xFixedPosition;
        }
        mainCam.CamDirection = playersDirections[0];
    }

    void changeDirection(int plIndex)
    {
        if (playersDirections[plIndex] == CameraScript.Direction.Horizontal)
        {
            playersDirections[plIndex] = CameraScript.Direction.Vertical;
        }
        else
        {
            playersDirections[plIndex] = CameraScript.Direction.Horizontal;
        }

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
