/*
 * Lazy singleton holding the run's score as an ObscuredFloat from the anti-cheat library. Each
 * AddScore method computes points from a constant, calls EffectScore with the block or unit
 * transform, and adds the points through Score, whose setter forwards the new value to
 * InGameUIManager when one exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ScoreManager
{
    static ScoreManager _shared;
    public static ScoreManager Shared
    {
        get
        {
            if (_shared == null)
                _shared = new ScoreManager();

            return _shared;
        }
    }

    readonly ObscuredFloat kBLOCK_SCORE = 2f;
    readonly ObscuredFloat kDOUBLER_BLOCK_CREATE_SCORE = 10f;
    readonly ObscuredFloat kMONSTER_KILL_SCORE_PER_LEVEL = 100f;
    readonly ObscuredFloat kBOSS_KILL_SCORE_PER_LEVEL = 200f;
    readonly ObscuredFloat kONE_KILL_BONUS_MULT = 2f;

    ObscuredFloat score = 0;
    public ObscuredFloat Score
    {
        get
        {
            return score;
        }
        // The UI refresh happens only through this setter, so score changes should go through
        // Score rather than the field.
        set
        {
            score = value;
            if (InGameUIManager.Shared != null)
                InGameUIManager.Shared.ChangeScore(Score);
        }
    }

    public string RoughScore
    {
        get
        {
            // Rounds down to whole thousands; for example, 12345 becomes 12000.
            return (score - (score % 1000f)).ToString();
        }
    }


    public void Init()
    {
        Score = 0;
    }

    public void AddScore_ProcessBlock(Block block, int count)
    {
        // For example, a count of 5 gives 10 points.
        ObscuredFloat getScore = kBLOCK_SCORE * count;

        EffectScore(block.transform, getScore);

        Score += getScore;
    }

    public void AddScore_KillMonster(MonsterUnit unit, bool is_one_kill)
    {
        ObscuredFloat mult = is_one_kill ? kONE_KILL_BONUS_MULT : 1;
        // For example, a level 3 monster gives 300 points, or 600 when is_one_kill is true.
        ObscuredFloat getScore = kMONSTER_KILL_SCORE_PER_LEVEL * unit.Level * mult;

        EffectScore(unit.transform, getScore);

        Score += getScore;
    }

    public void AddScore_KillBoss(MonsterUnit unit, bool is_one_kill)
    {
        ObscuredFloat mult = is_one_kill ? kONE_KILL_BONUS_MULT : 1;
        // Bosses score double per level, so a level 3 boss gives 600 points, or 1200 when
        // is_one_kill is true.
        ObscuredFloat getScore = kBOSS_KILL_SCORE_PER_LEVEL * unit.Level * mult;

        EffectScore(unit.transform, getScore);

        Score += getScore;
    }

    public void AddScore_CreateDoublerBlock(Block block)
    {
        ObscuredFloat getScore = kDOUBLER_BLOCK_CREATE_SCORE;

        EffectScore(block.transform, getScore);

        Score += getScore;
    }

    public void EffectScore(Transform parent, float score)
    {
    }
}
