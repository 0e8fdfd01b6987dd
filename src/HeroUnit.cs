/*
 * Player-side battle unit. New builds it through ResourceManager, sets its starting coin from the
 * start-coin upgrade level and only then runs Init. Taking damage also shakes the camera.
 */
using UnityEngine;

public class HeroUnit : BaseUnit
{
    public bool canRevive = true;

    public override void Init(HeroData data)
    {
        base.Init(data);
        // Init re-arms the revive option each time the unit is set up.
        canRevive = true;
    }

    public void InBattle()
    {
        PlayAnimation(kANI_IDLE, true);
    }

    public void SetActive_HPBar(bool active)
    {
        progressParent.gameObject.SetActive(active);
    }

    public static HeroUnit New(HeroData data)
    {
        HeroUnit hero = ResourceManager.Shared.CreateHeroUnit();

        int upgrade_count = UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_START_COIN);
        // With no upgrades bought, the default start coin is used.
        if (upgrade_count == 0)
        {
            hero.coin = GlobalConstants.kDEFAULT_START_COIN;
        }
        else
        {
            UpgradeData upgradeData = GameData.Shared.GetData<UpgradeData>(GlobalConstants.kUPGRADE_START_COIN);
            // The upgrade table is indexed by purchase count and its value is truncated to int;
            // for example, a count of 2 reads ValueList[2], and 150.7 becomes 150 coins.
            float upvalue = upgradeData.ValueList[upgrade_count];
            hero.coin = (int)upvalue;
        }

        hero.Init(data);

        return hero;
    }

    public override void Damaged(int damage)
    {
        base.Damaged(damage);
        CameraTouchHelper.Shared.StartShake();
    }
}
