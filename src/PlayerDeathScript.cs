/*
 * Plays a two-stage death effect. Execute starts it, and Update then runs a small state machine:
 * it fades every material that has a _Color property, and the ambient light, toward a
 * player-specific tint and white. It then calls CheckpointManagerScript.RestartToLastCheckpoint
 * and fades everything back. Both phases share the renderer and colour maps filled by
 * GetAllRenderers and look up original colours by instance ID. m_counter counts seconds within the
 * current phase and is reset to zero at each phase change, while the dying flag blocks a new death
 * only until the restart call.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDeathScript : MonoBehaviour {
    public float death_to_restart_delay;
    public float restart_to_normal_delay;

    private enum RestartPhase { Idle, DeathToRestart, RestartToNormal }

    private float m_counter;
    private Color m_selected_color;

    /// <summary>
    /// Keyed by GameObject instance ID. m_all_colors uses the same keys and holds each renderer's
    /// colour as first recorded, so the two maps are always added to and pruned together.
    /// </summary>
    private Dictionary<int, Renderer> m_all_renderers;
    private Dictionary<int, Color> m_all_colors;
    private Color m_org_ambient_light;    

    private bool dying;
    private RestartPhase m_phase;

    public PlayerDeathScript() {
        m_all_renderers = new Dictionary<int, Renderer>();
        m_all_colors = new Dictionary<int, Color>();
    }

    void Awake() {
        
    }

    /// <summary>
    /// Takes a snapshot of every active GameObject that has a Renderer and reconciles it with the
    /// stored maps. Materials without a _Color property are recorded as white. Entries whose
    /// objects no longer turn up are dropped and new ones are added. An entry already present keeps
    /// its first recorded colour, so a snapshot taken while colours are still tinted, such as a
    /// second death during the fade back, does not overwrite the originals.
    /// </summary>
    void GetAllRenderers() {
        var objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        var all_renderers = new List<Renderer>();
        foreach (var obj in objects) {
            Renderer rend = obj.GetComponent<Renderer>();
            if (rend) {                
                all_renderers.Add(rend);
            }
        }

        var renderers_tmp = new Dictionary<int, Renderer>();
        var colors_tmp = new Dictionary<int, Color>();
        foreach (var rend in all_renderers) {
            GameObject obj = rend.gameObject;
            int id = obj.GetInstanceID();
            renderers_tmp[id] = rend;
            if (rend.material != null && rend.material.HasProperty("_Color")) {
                colors_tmp[id] = rend.material.GetColor("_Color");
            } else {
                colors_tmp[id] = Color.white;
            }
        }

        //Removes not existent renderers
        var to_del = new List<int>();
        foreach(var rend in m_all_renderers) {
            if(!renderers_tmp.ContainsKey(rend.Key)) {
                to_del.Add(rend.Key);
            }
        }

        foreach(var key in to_del) {
            m_all_renderers.Remove(key);
            m_all_colors.Remove(key);
        }
        
        //Adds new renderers
        foreach(var rend in renderers_tmp) {
            if(!m_all_renderers.ContainsKey(rend.Key)) {
                m_all_renderers[rend.Key] = rend.Value;
                m_all_colors[rend.Key] = colors_tmp[rend.Key];
            }
        }
    }

    /// <summary>
    /// Each frame computes div = m_counter / death_to_restart_delay and blends from each original
    /// colour toward m_selected_color. With a delay of 2 and m_counter at 0.5, div is 0.25, so a
    /// colour becomes 0.75 original plus 0.25 tint, and each ambient channel becomes 0.75*0.2 +
    /// 0.25 = 0.4. A delay of zero or less goes straight to the restart branch on the first frame.
    /// </summary>
    void DeathToRestartPhase() {
        if (m_counter < death_to_restart_delay) {
            var div = m_counter / death_to_restart_delay;            

            foreach (var rend in m_all_renderers) {
                if(rend.Value == null) { continue; }
				var mat = rend.Value.material;
                if(mat == null) { continue; }
                if (mat.HasProperty("_Color")) {
                    mat.color = (1 - div) * m_all_colors[rend.Key] + m_selected_color * div;
                }
            }

            RenderSettings.ambientLight = (1 - div) * m_org_ambient_light + div * Color.white;
            m_counter += Time.deltaTime;
        } else {
            // Once the delay has passed, the level is restarted and dying is cleared, so Execute
            // can start a new death even while the fade back is running.
            CheckpointManagerScript.RestartToLastCheckpoint();
            dying = false;
            m_phase = RestartPhase.RestartToNormal;
            m_counter = 0;
        }
    }

    /// <summary>
    /// Mirrors the death phase: div runs from 0 toward 1 over restart_to_normal_delay, blending
    /// from m_selected_color and white back to the recorded colours and the original ambient light.
    /// </summary>
    void RestartToNormalPhase() {
        if (m_counter < restart_to_normal_delay) {
            var div = m_counter / restart_to_normal_delay;

            //Lerp back to the original colors
            foreach (var rend in m_all_renderers) {
                if (rend.Value == null) { continue; }
                var mat = rend.Value.material;
                if (mat == null) { continue; }
                if (mat.HasProperty("_Color")) {
                    mat.color = (1 - div) * m_selected_color + m_all_colors[rend.Key] * div;
                }
            }

            RenderSettings.ambientLight = (1 - div) * Color.white + div * m_org_ambient_light;
            m_counter += Time.deltaTime;
        } else {
            m_counter = 0;
            m_phase = RestartPhase.Idle;
            // Sets the exact original colours and ambient light, because the last lerp step stops
            // short of div = 1.
            foreach (var rend in m_all_renderers) {
                if (rend.Value != null && rend.Value.material.HasProperty("_Color")) { rend.Value.material.color = m_all_colors[rend.Key]; }
            }
            RenderSettings.ambientLight = m_org_ambient_light;
        }
    }

    void Update() {
        switch (m_phase) {
            case RestartPhase.Idle: {
                break;
            }
            case RestartPhase.DeathToRestart: {
                DeathToRestartPhase();
                break;
            }
            case RestartPhase.RestartToNormal: {
                RestartToNormalPhase();
                break;
            }
        }
    }

    /// <summary>
    /// Starts the sequence and is ignored while a death is already fading in. The tint is magenta
    /// for an object named Player1 and yellow for any other. The original ambient level is set to a
    /// fixed grey rather than read from RenderSettings, and the final restore in
    /// RestartToNormalPhase returns to that grey.
    /// </summary>
    public void Execute(GameObject obj) {
        if (dying) { return; }
        dying = true;
        AudioController audiosource = obj.GetComponent<AudioController>();
        if(audiosource != null) {
            audiosource.Play("Death");
        }
		m_counter = 0;
        m_selected_color = obj.name == "Player1" ? Color.magenta : Color.yellow;

        GetAllRenderers();
        m_phase = RestartPhase.DeathToRestart;

        m_org_ambient_light = new Color(0.20f, 0.20f, 0.20f, 1);
        RenderSettings.ambientLight = Color.white;
    }
}
