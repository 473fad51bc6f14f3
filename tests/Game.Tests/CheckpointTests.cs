/*
 * Checks the checkpoint chain. A checkpoint master becomes the restart point only after both its
 * halves are entered. MetagameMessenger events are counted on checkpoints as per-player stats, and
 * CheckpointManagerScript sums them. Level builds a section with a Resettable child, an initial
 * Start checkpoint, a Middle one and a collider tagged Player named Player1, then runs one frame.
 */
using UnityEngine;
using Xunit;

public class CheckpointTests : SceneTest
{
    GameObject section;
    GenericCheckpointMasterScript start, middle;
    BoxCollider2D player;

    void Level()
    {
        Host.Build(() =>
        {
            section = Scene.Object("Section");
            Scene.Object("Enemy", Scene.Object("Resettable", section.transform).transform);
            start = Scene.Checkpoint("Start", section.transform, initial: true);
            middle = Scene.Checkpoint("Middle", section.transform);
            player = Scene.Object("Player1", tag: "Player").AddComponent<BoxCollider2D>();
        });
        Host.Frame();
    }

    /// <summary>
    /// Reads the colour of the Portal mesh under the named half, the cue the tests use to tell
    /// which half a player touched.
    /// </summary>
    static Color Portal(GenericCheckpointMasterScript master, string half)
    {
        return master.transform.Find(half + "/Portal").GetComponent<MeshRenderer>().material.color;
    }

    [Fact]
    public void BothHalvesRegisterTheCheckpointThatThenCollectsEachPlayersStats()
    {
        Level();
        Assert.Same(start, CheckpointManagerScript.GetLastCheckpointMasterScript());
        // This jump lands on Start, the only registered checkpoint so far.
        MetagameMessenger.RegisterEvent("jump", "Player1");

        GenericCheckpointScript up = middle.transform.Find("CheckpointUp").GetComponent<GenericCheckpointScript>();
        Scene.Enter(up, player);
        // Entering the same half twice counts once, and one half alone leaves Start as the last
        // checkpoint.
        Scene.Enter(up, player);
        Assert.Equal(1, middle.m_num_triggered);
        Assert.Equal(Color.magenta, Portal(middle, "CheckpointUp"));
        Assert.Same(start, CheckpointManagerScript.GetLastCheckpointMasterScript());

        Scene.Enter(middle.transform.Find("CheckpointDown"), player);
        Assert.Same(middle, CheckpointManagerScript.GetLastCheckpointMasterScript());
        Assert.Equal(Color.cyan, Portal(middle, "CheckpointDown"));
        Assert.True(middle.GetComponent<AudioSource>().isPlaying);

        // The event name matches regardless of case, since "Jump" counts on Middle. The manager's
        // total is Start's 1 plus Middle's 1 = 2.
        MetagameMessenger.RegisterEvent("Jump", "Player1");
        MetagameMessenger.RegisterEvent("death_floor", "Player2");
        MetagameMessenger.RegisterEvent("bullet_hit", "Player2");
        Assert.Equal(1u, start.player_1_stats.jumps);
        Assert.Equal(1u, middle.player_1_stats.jumps);
        Assert.Equal(2u, CheckpointManagerScript.GetPlayer1Stats().jumps);
        MetaGameStats p2 = CheckpointManagerScript.GetPlayer2Stats();
        Assert.Equal(1u, p2.death_floor);
        // The bullet_hit event fills the bullets_hit field.
        Assert.Equal(1u, p2.bullets_hit);
        Assert.Equal(0u, p2.jumps);
    }

    /// <summary>
    /// An initial checkpoint counts both halves (2) at load, gets no AudioSource and no portal
    /// renderer. An inactive Resettable(Clone) copy, with the Enemy inside, sits beside the
    /// original in the section.
    /// </summary>
    [Fact]
    public void AnInitialCheckpointCountsAtLoadWithoutSoundAndKeepsACopyOfTheSection()
    {
        Level();
        Assert.Equal(2, start.m_num_triggered);
        Assert.Null(start.GetComponent<AudioSource>());
        Assert.Null(start.transform.Find("CheckpointUp/Portal").GetComponent<Renderer>());
        Transform copy = section.transform.Find("Resettable(Clone)");
        Assert.False(copy.gameObject.activeSelf);
        Assert.NotNull(copy.Find("Enemy"));
    }

    [Fact]
    public void EventsWithoutACheckpointOrFromNoPlayerAreDropped()
    {
        // With no checkpoint yet the event is dropped, and the totals read zero.
        MetagameMessenger.RegisterEvent("jump", "Player1");
        Assert.Equal(0u, CheckpointManagerScript.GetPlayer1Stats().jumps);

        Level();
        // Sources other than the player names, and unknown event names, leave the stats at their
        // defaults.
        MetagameMessenger.RegisterEvent("jump", "Turret");
        MetagameMessenger.RegisterEvent("dance", "Player1");
        Assert.Equal(new MetaGameStats(), CheckpointManagerScript.GetPlayer1Stats());
        Assert.Equal(new MetaGameStats(), CheckpointManagerScript.GetPlayer2Stats());
    }

    [Fact]
    public void TimeSpentAddsTheFramesTimeToPlayerOneOnly()
    {
        Level();
        Host.Frame(0.25f);
        // For update_time_spent the second argument is not a player name; the frame's 0.25 s goes
        // to Player1 only.
        MetagameMessenger.RegisterEvent("update_time_spent", "time_spent");
        Assert.Equal(0.25f, CheckpointManagerScript.GetPlayer1Stats().time_spent, 4);
        Assert.Equal(0f, CheckpointManagerScript.GetPlayer2Stats().time_spent);
    }
}
