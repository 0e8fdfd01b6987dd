/*
 * Board block that stands for a monster. Init gives it fresh MonsterBlockData, which carries a
 * random sprite and a damage amount, and shows that sprite. Process runs the battle step for the
 * block once and damages the attacker by the data's amount. The remaining overrides defer to
 * Block.
 */
using UnityEngine;

public class MonsterBlock : Block
{
    MonsterBlockData data;
    public  MonsterBlockData Data {  get { return data; } }

    public tk2dSprite monsterSprite;

    public override Vector3 Scale
    {
        get
        {
            return base.Scale;
        }
        set
        {
            // Keeps an existing horizontal flip: if the current x scale is negative, the incoming
            // x is negated, so setting (1, 1, 1) on a flipped block gives (-1, 1, 1).
            value.x *= this.Scale.x < 0f ? -1 : 1;
            base.Scale = value;
            this.monsterSprite.scale = value;
        }
    }

    public override void Process()
    {
        // Guard so a block processed once does not damage the attacker again.
        if (blockState == BLOCK_STATE.Processed)
            return;
        BattleManager.Shared.ProcessBlock(BlockManager.Shared.attacker, BlockManager.Shared.target, this, 1);

        BlockManager.Shared.attacker.Damaged(data.Amount);
        
        blockState = BLOCK_STATE.Processed;
    }

    public override void InPreselect()
    {
        base.InPreselect();
    }

    public override void Assign(int r, int c)
    {
        base.Assign(r, c);
    }

    public override void Init(BLOCK_TYPE type)
    {
        base.Init(type);
    }

    public override void Init()
    {
        // The data is created before base.Init and before the sprite lookup, so
        // GetBlockSprite_Monster has a name to return.
        data = new MonsterBlockData();
        base.Init();
        monsterSprite.SetSprite(GetBlockSprite_Monster());
    }

    public string GetBlockSprite_Monster()
    {
        if (data == null)
            return string.Empty;

        return data.spriteName;
    }

    public override void ConnectLine(Block block)
    {
        base.ConnectLine(block);
    }

    public override void AddList()
    {
        base.AddList();
    }

    public override void RemoveList()
    {
        base.RemoveList();
    }

    public override bool CheckSameBlock(Block block)
    {
        return base.CheckSameBlock(block);
    }

    public override bool IsNeighborBlock(Block block)
    {
        return base.IsNeighborBlock(block);
    }

    protected override void Update()
    {
        base.Update();
    }
}
