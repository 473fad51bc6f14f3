/*
 * Each frame it picks a target from the players, eases the camera toward it and then adds any
 * shake on top. Tracking runs in one of three modes: the two players' midpoint, a single or fused
 * player, or boss mode, in which the target stays where SetBoss2Cam put it. CamDirection chooses
 * the followed axis and fixedPosition holds the other one. Other scripts write these fields and
 * call the Set methods and RestartCamera to switch modes.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

    public enum Direction{
        Horizontal = 0,
        Vertical = 1
    }

    public enum ShakeIntensity {
        Light = 0,
        Medium = 1,
        High = 2,
        Agressive = 3
    }

    private bool TwoPlayers;
    private bool Boss2Mode = false;
    GameObject P1;
    GameObject P2;

    /// <summary>
    /// The distance along x by which the target leads the players in the direction they face.
    /// </summary>
    public float ViewOffset;
    public float CameraSpeed;
    public float maxPlayersDistance;
    public bool IsMaxDistance;
    /// <summary>
    /// These two are refreshed only while two players are tracked.
    /// </summary>
    public float currentDistance;

    private Vector3 targetPos;

    /// <summary>
    /// The coordinate on the axis that is not followed: y when Horizontal, x when Vertical.
    /// </summary>
    public float fixedPosition = 16;

    public Direction CamDirection;

    private bool fusionActivated;

	// Use this for initialization
	void Awake () {
        Cursor.visible = false;

        Application.targetFrameRate = 61;

	   GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        // With one player, fusionActivated records whether it is the fused player, and that picks
        // which controller gives its facing. With any count other than one or two, P1 stays null
        // and the target never moves.
        if (players.Length == 1)
        {
            /* If there's just one player in the scene, it should be the fusion player */
            P1 = players[0];
            P2 = null;
            TwoPlayers = false;

            if (!players[0].name.Equals("FusionPlayer"))
            {
                fusionActivated = false;
            }
            else { fusionActivated = true; }
        }
        else if(players.Length == 2)
        {
            TwoPlayers = true;
            P1 = players[0];
            P2 = players[1];
        }

        // The target starts at the camera's position with the fixed axis set, so the first frames
        // ease onto that axis.
        Vector3 pos = transform.position;
        if( CamDirection == Direction.Horizontal )
        {
            pos.y = fixedPosition;
        }
        else
        {
            pos.x = fixedPosition;
        }
        targetPos = pos;
	}

    public void SetBoss2Cam (float xPos)
    {
        Boss2Mode = true;
        TwoPlayers = false;
        fusionActivated = true;

        // Boss mode stops UpdateTargetpos from writing the target. The camera therefore settles at
        // this x and keeps the previous target's y and z.
        targetPos = new Vector3(xPos, targetPos.y, targetPos.z);
    }

    public void SetFusionCam ()
    {
        P1 = GameObject.Find("FusionPlayer");
        P2 = null;
        TwoPlayers = false;
        fusionActivated = true;

        Vector3 pos = transform.position;
        if (CamDirection == Direction.Horizontal)
        {
            pos.y = fixedPosition;
        }
        else
        {
            pos.x = fixedPosition;
        }
        targetPos = pos;
    }

    public void SetTwoPlayersCam ()
    {
        // Needs at least two objects tagged Player; the first two in the returned array become P1
        // and P2.
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        TwoPlayers = true;
        fusionActivated = false;
        P1 = players[0];
        P2 = players[1];

        Vector3 pos = transform.position;
        if (CamDirection == Direction.Horizontal)
        {
            pos.y = fixedPosition;
        }
        else
        {
            pos.x = fixedPosition;
        }
        targetPos = pos;
    }

    public void ShakeForSeconds( float seconds, float initial_intensity, float final_intensity ) {
        // Equal values start t at 1 in HandleShake. A zero duration never shakes, because Update
        // calls HandleShake only while time remains.
        m_current_shake_time = seconds;
        m_total_shake_time = seconds;

        m_initial_intensity = initial_intensity;
        m_final_intensity = final_intensity;

        m_org_y = transform.position.y;
    }

    public void ShakeForSeconds(float seconds, ShakeIntensity intensity) {
        // Only Agressive starts a shake, fading from 1 unit to 0. The other levels return without
        // touching the shake state.
        switch (intensity) {
        case ShakeIntensity.Light:
            break;
        case ShakeIntensity.Medium:
            break;
        case ShakeIntensity.High:
            break;
        case ShakeIntensity.Agressive: 
            ShakeForSeconds(seconds, 1.0f, 0.0f);
            break;
        }
    }

    private float m_current_shake_time;
    private float m_total_shake_time;

    private float m_initial_intensity;
    private float m_final_intensity;

    private float m_org_y;

    private void HandleShake () {
        Vector2 v = Random.insideUnitCircle;

        float t = m_current_shake_time / m_total_shake_time;
        // t falls from 1 to 0 as time runs out, so the intensity moves from the initial value to
        // the final one. Example: initial 1, final 0, half the time left gives 0.5.
        float intensity = (1.0f - t)*m_final_intensity + (t)*m_initial_intensity;
        
        // The offset is added after InterpolateToTarget has moved the camera, so the next frame's
        // easing pulls the camera back from it.
        transform.position = new Vector3(transform.position.x + (v.x * intensity), transform.position.y + (v.y * intensity), transform.position.z);

        m_current_shake_time -= Time.deltaTime;

        float damp_time = 0.16f; // number of seconds to "dampen" back to the original "y" when shaking completely stops

        // During the last damp_time seconds the camera blends from the last full shake position
        // toward the original y as the remaining time nears 0. Once the time is used up it snaps
        // to that y.
        if (m_current_shake_time <= 0) {
            transform.position = new Vector3(transform.position.x, m_org_y, transform.position.z);
        }
        //smoothly step back to org_y
        else if (m_current_shake_time <= damp_time) {
            transform.position = Vector3.Lerp(
                new Vector3(transform.position.x, m_org_y, transform.position.z), m_lastShakePos, m_current_shake_time / damp_time);
        }
        else {
            // This is recorded only outside the damping window, so the blend starts from the last
            // full-strength position.
            m_lastShakePos = transform.position;
        }
    }

    private Vector3 m_lastShakePos;
	// Update is called once per frame
    void Update()
    {
            // The order matters: compute the target, then ease toward it, then apply the shake as
            // the final offset.
            UpdateTargetpos();
            InterpolateToTarget();
            if (m_current_shake_time > 0) HandleShake();
    }

    /// <summary>
    /// Measures the gap along the followed axis. Example: maxPlayersDistance 20 with players at x 3
    /// and 25 gives 22, so IsMaxDistance becomes true.
    /// </summary>
    void CheckMaxDistance(Vector2 p1Pos, Vector2 p2Pos)
    {
        if (CamDirection == Direction.Horizontal)
        {
            currentDistance = Mathf.Abs(p1Pos.x - p2Pos.x);
        }
        else
        {
            currentDistance = Mathf.Abs(p1Pos.y - p2Pos.y);
        }

        if (currentDistance >= maxPlayersDistance)
        {
            IsMaxDistance = true;
        }
        else
        {
            IsMaxDistance = false;
        }
    }

    void InterpolateToTarget ()
    {
        Vector3 DistToTarget = targetPos - this.transform.position;

        // Moves a fraction of the remaining gap, scaled so that at 60 frames per second each frame
        // covers CameraSpeed of it. For example, CameraSpeed 0.1 closes 10% of the gap per frame.
        this.transform.position = this.transform.position + (DistToTarget * CameraSpeed * Time.deltaTime * 60);
    }

    /* If the player dies, camera should still update it's position */
    void UpdateTargetpos ()
    {
        // P1, or P2 with two players, tests false once its object is destroyed, so the target then
        // holds still.
        if( !Boss2Mode && P1 && (!TwoPlayers || P2) )
        {
            if (TwoPlayers)
            {
                Vector2 p1Pos = P1.transform.position;
                Vector2 p2Pos = P2.transform.position;

                CheckMaxDistance(p1Pos, p2Pos);

                Vector2 AvgPos = ((p2Pos - p1Pos) / 2f) + p1Pos;

                if (CamDirection == Direction.Horizontal)
                {
                    // If the players face apart, the target is the midpoint at the fixed y. If
                    // they face the same way, the target leads by ViewOffset and keeps the current
                    // y. Example: players at x 0 and 10, both facing right, ViewOffset 3, give a
                    // target x of 8.
                    if (P1.GetComponent<PlayerControllerScript>().facingRight != P2.GetComponent<PlayerControllerScript>().facingRight)
                    {
                        targetPos = new Vector3(AvgPos.x, fixedPosition, transform.position.z);
                    }
                    else if (P1.GetComponent<PlayerControllerScript>().facingRight)
                    {
                        targetPos = new Vector3(AvgPos.x + ViewOffset, transform.position.y, transform.position.z);
                    }
                    else
                    {
                        targetPos = new Vector3(AvgPos.x - ViewOffset, transform.position.y, transform.position.z);
                    }
                }
                else
                {
                    targetPos = new Vector3(fixedPosition, AvgPos.y, transform.position.z);
                }
            }
            else
            {
                Vector2 playerPos = P1.transform.position;

                if (CamDirection == Direction.Horizontal)
                {
                    bool facingRight = false;
                    // The fused player carries a different controller, so its facing is read from
                    // FusionPlayerControllerScript.
                    if (fusionActivated)
                    {
                        facingRight = P1.GetComponent<FusionPlayerControllerScript>().facingRight;
                    }
                    else
                    {
                        facingRight = P1.GetComponent<PlayerControllerScript>().facingRight; 
                    }

                    if (facingRight)
                    {
                        targetPos = new Vector3(playerPos.x + ViewOffset, transform.position.y, transform.position.z);
                    }
                    else
                    {
                        targetPos = new Vector3(playerPos.x - ViewOffset, transform.position.y, transform.position.z);
                    }
                }
                else
                {
                    targetPos = new Vector3(fixedPosition, playerPos.y, transform.position.z);
                }

            }
        }
    }

    public void RestartCamera() {
        if(Boss2Mode)
        Boss2Mode = false;

        // Boss mode is cleared first so the target is recomputed from the players, and the camera
        // then jumps there without easing.
        UpdateTargetpos();
        transform.position = targetPos;
    }
}
