using System;
using UnityEngine;

/// <summary>
/// Builds the objects a test stands in for a scene with, named and nested as the scripts look
/// them up.
/// </summary>
public static class Scene
{
    public static GameObject Object(string name, Transform parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        if (tag != null) go.tag = tag;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Object(name, parent).AddComponent<T>();
    }

    /// <summary>A checkpoint master with its CheckpointUp and CheckpointDown halves, each with a portal.</summary>
    public static GenericCheckpointMasterScript Checkpoint(string name, Transform section, bool initial = false)
    {
        GameObject master = Object(name, section);
        GenericCheckpointMasterScript script = master.AddComponent<GenericCheckpointMasterScript>();
        script.initial = initial;
        foreach (string half in new[] { "CheckpointUp", "CheckpointDown" })
        {
            GameObject h = Object(half, master.transform);
            Add<MeshRenderer>("Portal", h.transform);
            h.AddComponent<GenericCheckpointScript>();
        }
        return script;
    }

    /// <summary>Holds a button for one frame.</summary>
    public static void Press(string button)
    {
        Host.SetButton(button, true);
        Host.Frame();
        Host.SetButton(button, false);
        Host.Frame();
    }

    /// <summary>Pushes an axis for one frame.</summary>
    public static void Push(string axis, float value)
    {
        Host.SetAxis(axis, value);
        Host.Frame();
        Host.SetAxis(axis, 0f);
        Host.Frame();
    }

    public static void Enter(Component receiver, Component other) { receiver.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>()); }
    public static void Exit(Component receiver, Component other) { receiver.SendMessage("OnTriggerExit2D", other.GetComponent<Collider2D>()); }
}
