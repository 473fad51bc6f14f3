/*
 * Chooses the boss's next attack and turns it into a Boss1MovementScript state. All choice state
 * is static, so every instance shares one attack sequence. AttackFinished draws a new attack only
 * when the shared finished counter is 0; otherwise it returns the current one, so with a count of
 * 2 the first caller picks and the second reuses it. BossDeath lowers that count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Boss1DecisionerScript : MonoBehaviour {

    public int test = 2;
    public GameObject bossUp;
    public GameObject bossDown;
    private static int enemyCount = 2;
    public enum Boss1Attacks {Shoot, Sweep, TargetExplosion, TwoSides, Explode}
    static int repetitions = 0;
    public static Boss1Attacks currentAttack;
    public static int finished;
    /// <summary>
    /// Rebuilt in every Start, so AttackFinished relies on a Start having run first.
    /// </summary>
    static Dictionary<Boss1Attacks, Boss1MovementScript.BossStates> attackState;

	void Start () 
    {
        attackState = new Dictionary<Boss1Attacks, Boss1MovementScript.BossStates>();
        attackState.Add(Boss1Attacks.Shoot, Boss1MovementScript.BossStates.Shooting);
        attackState.Add(Boss1Attacks.Sweep, Boss1MovementScript.BossStates.SelectSweepSide);
        attackState.Add(Boss1Attacks.Explode, Boss1MovementScript.BossStates.UpToOpen);
        attackState.Add(Boss1Attacks.TargetExplosion, Boss1MovementScript.BossStates.ActivateTarget);
        attackState.Add(Boss1Attacks.TwoSides, Boss1MovementScript.BossStates.ShowTwoSideGun);
        enemyCount = 2;
        finished = 0;
	}
	void Update () {
        test = enemyCount;
	}

    public static Boss1MovementScript.BossStates AttackFinished()
    {
        if (finished == 0)
        {
            switch (currentAttack)
            {
                case Boss1Attacks.TwoSides:
                    currentAttack = Boss1Attacks.Explode;
                    break;
                case Boss1Attacks.Explode:
                    // Integer Range excludes its maximum, so 0..3 gives Shoot, Sweep,
                    // TargetExplosion or TwoSides. Explode comes only after TwoSides, or from the
                    // 0..4 draw after TargetExplosion.
                    currentAttack = (Boss1Attacks)UnityEngine.Random.Range(0, 4);
                    break;
                case Boss1Attacks.TargetExplosion:
                    Boss1Attacks tmpA2 = currentAttack;
                    do
                    {
                        currentAttack = (Boss1Attacks)UnityEngine.Random.Range(0, 5);
                        if (tmpA2 == currentAttack)
                        {
                            repetitions++;
                        }
                        else
                        {
                            repetitions = 0;
                        }
                    } while (repetitions > 1);
                    break;
                default:
                    Boss1Attacks tmpA = currentAttack;
                    // repetitions is static and survives between calls. One immediate repeat is
                    // allowed, but a second in a row pushes it to 2 and forces redraws until a
                    // different attack resets it to 0. For example, after Shoot, Shoot, a third
                    // Shoot is redrawn.
                    do
                    {
                        currentAttack = (Boss1Attacks)UnityEngine.Random.Range(0, 4);
                        if (tmpA == currentAttack)
                        {
                            repetitions++;
                        }
                        else
                        {
                            repetitions = 0;
                        }
                    } while (repetitions > 1);
                    break;
            }
        }
        // Cycles 0,1,0,1 with two enemies; with one enemy it stays 0, so every call picks afresh.
        finished = (finished + 1) % enemyCount;
        return attackState[currentAttack];
    }

    public static void BossDeath()
    {
        enemyCount--;
        if (enemyCount == 0)
        {
            // Wraps to 2 when the count reaches 0, so the modulo in AttackFinished never divides
            // by zero.
            enemyCount = 2;
        }
    }
}
