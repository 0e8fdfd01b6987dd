/*
 * Enemy battle unit. New creates and initialises it with an empty coin gauge, and InBattle links
 * it to its hero block and listens for coin changes. A full coin gauge plays a boost effect, and
 * while that effect plays, each Attack animation event adds a half-damage super attack that
 * empties the coins. On death it drops gems scaled by level, wave and the doubler purchase;
 * Co_Flee runs the unit off screen and removes it and its block from the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterUnit : BaseUnit
{
    int level;
    public int Level { get { return level; } }
    [SerializeField]
    protected tk2dUIProgressBar coinProgress = null;
    [SerializeField]
    protected ParticleSystem coinBoostEffect;

    protected HeroBlock block;

    protected int damagedCount;
    public int DamagedCount { get { return damagedCount; } }

    /// <summary>
    /// Coins needed to fill the gauge and trigger the boost.
    /// </summary>
    protected readonly int coinBoost = 20;
    float fleePostion_x = 800f;

    public void InBattle(HeroBlock block)
    {
        PlayAnimation(kANI_IDLE, true);

        OnChangeCoin += HandleOnChangeCoin;
        this.block = block;
	}

    public static MonsterUnit New(HeroData data)
    {
        MonsterUnit monster = ResourceManager.Shared.CreateMonsterUnit();

        monster.Init(data);
        monster.coinProgress.Value = 0f;
        monster.coinBoostEffect.Stop();

        return monster;
    }

    public override void Init(HeroData data)
    {
        base.Init(data);
        damagedCount = 0;
    }

	public void HandleOnChangeCoin()
	{
		// The gauge fills as coin / 20; for example, 10 coins gives 0.5, and 20 or more reaches 1,
		// which starts the boost effect.
		coinProgress.Value = (float)coin / coinBoost;

        if (coinProgress.Value >= 1f)
        {
            coinBoostEffect.Play();
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_WAKE_UP);
        }
        else
        {
            coinBoostEffect.Stop();
        }
	}

    protected override void AnimationEventHandler(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNum)
    {
        base.AnimationEventHandler(animator, clip, frameNum);

        tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNum);
        switch (frame.eventInfo)
        {
            case "Attack": 
            {
                    // The playing boost effect serves as the flag that the next attack is a super
                    // attack.
                    if (coinBoostEffect.isPlaying)
                    {
                        SuperAttack();
                    }
                    SoundManager.Shared.PlaySFX(SoundConstants.kSFX_DAMAGED);
            }
            break;
        }
    }

    protected void SuperAttack()
    {
        BattleEffecter.New("Effect_CoinBoostAttack", BlockManager.Shared.target.upperSideUnit.transform, new Vector3(0f, 0f, -10f));

        TotalCoin = 0;

        // The extra hit is half of attackDamage rounded up; for example, 15 becomes 7.5 and then
        // 8.
        BlockManager.Shared.target.Damaged(Mathf.CeilToInt(attackDamage * 0.5f));
    }

    public override void Damaged(int damage)
    {
        base.Damaged(damage);
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_ATTACK);
        damagedCount++;
    }

    public override void Dead()
    {
        base.Dead();
        if(GameController.Shared.EnemyAIController.isSpecialFlee)
        {
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_KILL_MIMIC);
        }
        else
        {
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_KILL_MONSTER);
        }
        coin = 0;

        // Each drop batch is repeated once per multiplier, twice when the doubler has been bought.
        int multiple = UserData.Shared.PurchaseDouble ? 2 : 1;

        // On the last wave each batch is one gem created with true and level * 2 plus four gems
        // created with level; for example, level 3 gives one at 6 and four at 3.
        if (GameController.Shared.stageManager.IsEndWave)
        {
            for (int i = 0; i < multiple; i++)
            {
                DropGem.New(true, level * 2, transform.parent, transform.localPosition);
                for (int j = 0; j < 4; j++)
                {
                    DropGem.New(false, level, transform.parent, transform.localPosition);
                }
            }

        }
        else
        {
            for (int i = 0; i < multiple; i++)
            {
                DropGem.New(false, level, transform.parent, transform.localPosition);
            }

            // Otherwise each batch is one level-valued gem, with four more when the special-flee
            // flag is set.
            if (GameController.Shared.EnemyAIController.isSpecialFlee)
            {
                for (int i = 0; i < multiple; i++)
                {
                    for (int j = 0; j < 4; j++)
                        DropGem.New(false, level, transform.parent, transform.localPosition);
                }
            }
        }
    }

    public void SetLevel(int level)
    {
        this.level = level;
        // Stats grow linearly from level 1; for example, level 4 gives +150 HP and +21 attack, and
        // HP is then refilled to the new maximum.
        upHP = ((level - 1) * 50);
        upAttack = ((level - 1) * 7);

        hp = MaxHp;
        RefreshHP();
    }

    public IEnumerator Co_Flee()
    {
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MIMIC_FLEE);
        Walk();

        yield return new WaitForSeconds(.7f);

        ChangeDirection(UNIT_DIRECTION.Right);

        // Only x is updated from this copy, so the unit keeps its height and depth while it runs
        // off.
        Vector3 position = transform.position;

        // Moves right at 700 units per second until x reaches 800.
        while (transform.position.x < fleePostion_x)
        {
            float delta = 700f * Time.deltaTime;
            position.x += delta;
            transform.position = position;

            yield return null;
        }

        Dispose();
        // The block is taken off the board and the board is re-sorted before the block is
        // disposed.
        BlockManager.Shared.BlockList.Remove(block);
        BlockManager.Shared.SortBlock();
        block.Dispose();
        ResourceManager.Shared.DestroyObj(gameObject);

        yield return null;

        GameController.Shared.State = GAME_STATE.Shop;
    }
}
