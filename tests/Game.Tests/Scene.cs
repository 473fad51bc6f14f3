/*
 * Builds the GameObject trees that the game scripts expect to find, so tests can stand them in for
 * a scene. Object is the base builder: it names, parents and tags a new object. The other builders
 * call it to put together checkpoints, bullets, ground, the camera and both kinds of player. Some
 * results go through Host.MarkPrefab so they act as prefabs. Player, FusionPlayer and AddProbes
 * all read the static Probes table. Press and Push move an input through Host over two frames, and
 * Enter and Exit send trigger messages straight to a component with no physics step.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the objects a test stands in for a scene with, named and nested as the scripts look
/// them up.
/// </summary>
public static class Scene
{
    /// <summary>
    /// A new object starts at the world origin. It gets the default tag unless tag is given, and it
    /// gets no components.
    /// </summary>
    public static GameObject Object(string name, Transform parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Reparenting keeps the world position, so the next line resets the local position to
            // put the child on its parent's origin.
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
        }
        if (tag != null) go.tag = tag;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // Creates a fresh object to hold the component; it never adds the component to an existing
        // object.
        return Object(name, parent).AddComponent<T>();
    }

    /// <summary>A checkpoint master with its CheckpointUp and CheckpointDown halves, each with a portal.</summary>
    public static GenericCheckpointMasterScript Checkpoint(string name, Transform section, bool initial = false)
    {
        GameObject master = Object(name, section);
        GenericCheckpointMasterScript script = master.AddComponent<GenericCheckpointMasterScript>();
        script.initial = initial;
        // Each half gets a Portal child with a MeshRenderer before its GenericCheckpointScript is
        // added, so the script can find the Portal.
        foreach (string half in new[] { "CheckpointUp", "CheckpointDown" })
        {
            GameObject h = Object(half, master.transform);
            Add<MeshRenderer>("Portal", h.transform);
            h.AddComponent<GenericCheckpointScript>();
        }
        return script;
    }

    public static AudioSource Sound(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // The clip is named so that tests can later match a playing sound by name, as with
        // IsPlaying("Link_01").
        source.clip = new AudioClip { name = clip };
        // With playOnAwake off, a sound plays only when a script starts it, so isPlaying checks
        // show that a script played it.
        source.playOnAwake = false;
        return source;
    }

    /// <summary>A prefab, out of the scene, with a particle system that can be tinted.</summary>
    public static GameObject Sparks(string name)
    {
        // The object has no parent, so it stays outside any section. The MeshRenderer gives it a
        // material to tint.
        GameObject sparks = Add<ParticleSystem>(name).gameObject;
        sparks.AddComponent<MeshRenderer>();
        return Host.MarkPrefab(sparks);
    }

    /// <summary>A player bullet prefab, as Shoot and FusionShoot fire it.</summary>
    public static Rigidbody2D Bullet()
    {
        GameObject bullet = Object("PlayerBullet", tag: "PlayerBullet");
        Add<MeshRenderer>("Body3D", bullet.transform);
        bullet.AddComponent<CircleCollider2D>();
        // Each bullet gets its own sparks prefab. Those sparks appear as "BulletSparks(Clone)"
        // when a hit spawns them.
        bullet.AddComponent<PlayerBulletScript>().particle = Sparks("BulletSparks");
        Host.MarkPrefab(bullet);
        // The Rigidbody2D is added after the object is marked as a prefab and is returned, so Shot
        // can instantiate the whole bullet through it.
        return bullet.AddComponent<Rigidbody2D>();
    }

    /// <summary>A player bullet in flight, fired by shooter.</summary>
    public static PlayerBulletScript Shot(string shooter, Vector2 velocity = default(Vector2))
    {
        // Each call builds a fresh prefab and clones it. The clone's Rigidbody2D is returned, so
        // the velocity and shooter are set on the copy in flight.
        Rigidbody2D bullet = UnityEngine.Object.Instantiate(Bullet());
        bullet.velocity = velocity;
        PlayerBulletScript script = bullet.GetComponent<PlayerBulletScript>();
        // The shooter's name decides whose stats a hit counts toward: SwitchTests expects a
        // Player1 shot to raise player_1_stats.bullets_hit.
        script.shooter = shooter;
        return script;
    }

    public static GameObject Ground(string name, Vector2 centre, Vector2 size)
    {
        GameObject ground = Object(name, tag: "Ground");
        // The layer is looked up by name, so a "Ground" layer must exist for ground probes to hit
        // it.
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.transform.position = centre;
        ground.AddComponent<BoxCollider2D>().size = size;
        return ground;
    }

    public static CameraScript Camera()
    {
        CameraScript cam = Add<UnityEngine.Camera>("Camera").gameObject.AddComponent<CameraScript>();
        // Sets the camera's speed to a fixed 0.1 for every test.
        cam.CameraSpeed = 0.1f;
        return cam;
    }

    /// <summary>
    /// Each entry is "name x y", a local offset on the body. For the 1-by-2 player, y of -1.1 sits
    /// just below its bottom edge at -1, and x of ±0.6 sits just outside its sides at ±0.5.
    /// </summary>
    static readonly string[] Probes =
    {
        "groundCheck_right 0.5 -1.1", "groundCheck_left -0.5 -1.1", "groundCheck_bot 0 -1.1",
        "wallCheck_right_top 0.6 0.5", "wallCheck_right_mid 0.6 0", "wallCheck_right_down 0.6 -0.5",
        "wallCheck_left_top -0.6 0.5", "wallCheck_left_mid -0.6 0", "wallCheck_left_down -0.6 -0.5",
    };

    static void AddProbes(Transform body)
    {
        foreach (string probe in Probes)
        {
            // Splits on single spaces into the name and the two coordinates.
            string[] parts = probe.Split(' ');
            Object(parts[0], body).transform.localPosition = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), 0);
        }
    }

    // A Player-tagged body with its collider and the sounds its AudioController plays.
    static GameObject Body(string name, Vector3 position, Vector2 size, params string[] sounds)
    {
        GameObject body = Object(name, tag: "Player");
        body.transform.position = position;
        // Rigidbody2D comes first so the collider attaches to that body.
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>().size = size;
        // Adds one AudioSource per named sound before the AudioController.
        foreach (string sound in sounds) Sound(body, sound);
        body.AddComponent<AudioController>();
        return body;
    }

    /// <summary>
    /// A player with its probes, gun, aim, gravity effects, shield and death sparks; Player1 also
    /// carries the tether. Build it inside Host.Build, with the Camera.
    /// </summary>
    public static PlayerControllerScript Player(string name, Vector3 position)
    {
        // A 1-by-2 body with its jump and death sounds.
        GameObject p = Body(name, position, new Vector2(1, 2), "Jump_01", "Death");
        GameObject gun = Object("Gun", p.transform);
        // The gun sits 0.8 to the right, just past the body's right edge at 0.5. It has its own
        // shot sound and AudioController.
        gun.transform.localPosition = new Vector3(0.8f, 0, 0);
        Sound(gun, "Shot_01");
        gun.AddComponent<AudioController>();
        // Builds Target as a child of TargetRotator, which is a child of the player.
        Object("Target", Object("TargetRotator", p.transform).transform);
        AddProbes(p.transform);
        Add<ParticleSystem>("GravityEffectUp", p.transform);
        Add<ParticleSystem>("GravityEffectDown", p.transform);
        GameObject shield = Object("Shield", p.transform);
        shield.AddComponent<CircleCollider2D>();
        // timeRemoved of 2 is the shield time that ShieldTests expects a blocked enemy bullet to
        // remove.
        shield.AddComponent<ShieldColliderScript>().timeRemoved = 2f;
        Add<MeshRenderer>("Body3D", shield.transform).gameObject.AddComponent<Rigidbody>();
        p.AddComponent<ShieldScript>().shieldColor = new Color32(0, 255, 255, 255);
        PlayerControllerScript controller = p.AddComponent<PlayerControllerScript>();
        controller.playerName = name;
        // The jump curve falls in a straight line from 1 at time 0 to 0 at time 1.
        controller.jumpCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        controller.distancesides = 0.5f;
        controller.particle = Sparks("DeathSparks");
        // Only Player1 carries the tether: the spring joint, link sound, Bolt, light and
        // LinkScript.
        if (name == "Player1")
        {
            // The joint's 10 is the distance TetherGravityTests goes past, at 12, to see the link
            // engage with the button released.
            p.AddComponent<SpringJoint2D>().distance = 10f;
            Sound(p, "Link_01");
            LinkScript link = p.AddComponent<LinkScript>();
            link.Bolt = Object("Bolt");
            link.Light = Object("LinkLight");
            // The link light starts hidden, and lightTime sets how long it stays on when shown.
            link.Light.SetActive(false);
            link.lightTime = 0.1f;
        }
        return controller;
    }

    /// <summary>The fused player with the children its controller looks up; active unless told.</summary>
    public static FusionPlayerControllerScript FusionPlayer(Vector3 position, bool active = true)
    {
        // The fused body is 2 by 2, twice as wide as a single player, with its own jump and
        // jetpack sounds.
        GameObject f = Body("FusionPlayer", position, new Vector2(2, 2), "FusionTryJump", "Jetpack");
        foreach (string child in new[] { "TargetRotatorP1", "TargetRotatorP2", "P1_Movement", "P2_Movement", "Core" })
            Object(child, f.transform);
        Add<ParticleSystem>("JetPack", f.transform);
        Add<ParticleSystem>("Sparks", f.transform);
        Add<Light>("JumpLight", f.transform);
        AddProbes(f.transform);
        FusionPlayerControllerScript controller = f.AddComponent<FusionPlayerControllerScript>();
        controller.jumpCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        controller.distancesides = 0.5f;
        controller.jetpackfuel = 10f;
        controller.particle = Sparks("DeathSparks");
        controller.deltaFuel = 1f;
        controller.deltaFuelRecover = 0.5f;
        // The active state is set last, after every child and field is in place.
        f.SetActive(active);
        return controller;
    }

    /// <summary>Holds a button for one frame.</summary>
    public static void Press(string button)
    {
        // The button is held for one frame and released for one frame, so each call runs two
        // frames.
        Host.SetButton(button, true);
        Host.Frame();
        Host.SetButton(button, false);
        Host.Frame();
    }

    /// <summary>Pushes an axis for one frame.</summary>
    public static void Push(string axis, float value)
    {
        // The axis is held for one frame and then set back to 0 for one frame, like Press.
        Host.SetAxis(axis, value);
        Host.Frame();
        Host.SetAxis(axis, 0f);
        Host.Frame();
    }

    /// <summary>
    /// The trigger handler is called directly with other's Collider2D. If other has no Collider2D,
    /// the handler gets null.
    /// </summary>
    public static void Enter(Component receiver, Component other) { receiver.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>()); }
    public static void Exit(Component receiver, Component other) { receiver.SendMessage("OnTriggerExit2D", other.GetComponent<Collider2D>()); }
}
