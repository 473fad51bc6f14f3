/*
 * Holds one player's counters of deaths by cause, guns stolen and given, bullets hit and missed,
 * jumps of each kind, and time spent, added up across checkpoints. reset sets every field to zero.
 */
using UnityEngine;

public struct MetaGameStats {
    public uint death_floor;
    public uint death_enemy;
    public uint death_bullet;
    public uint gun_stolen;
    public uint gun_given;
    public uint bullets_hit;
    public uint bullets_missed;
    public uint jumps;
    public uint double_jumps;
    public uint wall_jumps;
    public float time_spent;

    public void reset() {
        death_floor = 0;
        death_enemy = 0;
        death_bullet = 0;
        gun_stolen = 0;
        gun_given = 0;
        bullets_hit = 0;
        bullets_missed = 0;
        jumps = 0;
        double_jumps = 0;
        wall_jumps = 0;
        time_spent = 0.0f;
    }
}
