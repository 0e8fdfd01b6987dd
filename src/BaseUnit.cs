/*
 * Holds one combatant's battle state (hp, attack, coins, gems and bought skills or items) and
 * drives its tk2d sprite animation, hp bar and hit or death effects. Init must run before anything
 * else: it stores the HeroData, prefixes the three animation names with the data's sprite name and
 * resets stats and holdings. UseAttack plays the attack clip and queues idle behind it, and an
 * "Attack" frame event later damages BlockManager's target. Coin and skill changes raise
 * OnChangeCoin or OnChangeSkill, and Dead drops those subscribers, restores the animation names,
 * fades the sprite and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseUnit : MonoBehaviour {
    public event VoidDelegate OnChangeCoin;
    public event VoidDelegate OnChangeSkill;

    public HeroData Data {
        get { return data; }
    }
    HeroData data;

    [SerializeField]
    protected tk2dSprite unitSprite;

    public tk2dSprite UnitSprite {
        get { return unitSprite; }
    }

    [SerializeField]
    protected TweenPosition unitTweener;
    [SerializeField]
    protected tk2dSpriteAnimator unitAnimation;
    [SerializeField]
    protected Transform progressParent;
    [SerializeField]
    protected tk2dUIProgressBar progressHp;
    [SerializeField]
    protected CatlikeCoding.TextBox.TextBox textHp;

    protected float hp;

    public float Hp {
        get { return hp; }
    }

    protected float maxHp;

    public float MaxHp {
        // The effective maximum adds bought HP_UP amounts on top of the base set by Init; raising
        // upHP does not touch hp, so the HP_UP purchase rescales hp itself.
        get { return maxHp + upHP; }
    }

    protected float attack;

    public float Attack {
        // Adds bought ATK_UP amounts to the base attack from Init; FinalDamage reads this total.
        get { return attack + upAttack; }
    }

    protected int gem;

    public int Gem {
        get { return gem; }
        set { gem = value; }
    }

    protected int coin;

    /// <summary>
    /// The setter raises OnChangeCoin on every assignment, including spending through EarnCoin with
    /// a negative value; Gem raises no event.
    /// </summary>
    public int TotalCoin {
        get { return coin; }
        set {
            coin = value;
            if(OnChangeCoin != null)
                OnChangeCoin();
        }
    }

    ItemData ownSkill;

    public ItemData OwnSkill {
        get { return ownSkill; }
        set { 
            ownSkill = value;
            if(OnChangeSkill != null)
                OnChangeSkill();
        }
    }

    ItemData ownSkill_Upgrade;

    public ItemData OwnSkill_Upgrade {
        get { return ownSkill_Upgrade; }
        set {
            ownSkill_Upgrade = value;
            if(OnChangeSkill != null)
                OnChangeSkill();
        }
    }

    ItemData ownItem;

    public ItemData OwnItem {
        get { return ownItem; }
        set { ownItem = value; }
    }

    /// <summary>
    /// Both bonuses start at 0 in Init and only grow through BuyItem.
    /// </summary>
    protected float upHP;
    protected float upAttack;

    /// <summary>
    /// Whenever Direction changes, the sprite's x scale becomes the direction's integer value times
    /// this factor, so a negative direction mirrors the sprite.
    /// </summary>
    protected float unitScale = 1.5f;
    /// <summary>
    /// Set by UseAttack and applied later, either by the "Attack" frame event or at once when the
    /// attack clip is missing.
    /// </summary>
    protected int attackDamage;

    protected Transform cachedTransform;

    protected UNIT_DIRECTION direction;
    /// <summary>
    /// True when no clip or the idle clip is current; since UseAttack queues idle after the attack,
    /// AttackPhase polls this to wait for the attack animation to end.
    /// </summary>
    public bool IsReady {
        get { 
            return unitAnimation.CurrentClip == null || unitAnimation.CurrentClip.name == kANI_IDLE;
        }
    }

    /// <summary>
    /// The transform is cached on first use; the value is the local position, relative to the
    /// parent.
    /// </summary>
    public Vector3 Position {
        get { 
            if(cachedTransform == null)
                cachedTransform = transform;
            return cachedTransform.localPosition; 
        }
        set { 
            if(cachedTransform == null)
                cachedTransform = transform;
            cachedTransform.localPosition = value; 
        }
    }

    protected Vector3 heroHeadPoint = new Vector3();
    /// <summary>
    /// World position raised by the sprite height that Init stores in heroHeadPoint; BattleNumber
    /// spawns its floating numbers here, and before Init the offset is zero.
    /// </summary>
    public Vector3 HeadPosition {
        get { 
            if(cachedTransform == null)
                cachedTransform = transform;
            return cachedTransform.position + heroHeadPoint;
        }
    }

    /// <summary>
    /// The scale is only rewritten when the value actually changes, so assigning the current
    /// direction again leaves the sprite as it is.
    /// </summary>
    public UNIT_DIRECTION Direction {
        get { return direction; }
        set {
            if(direction != value) {
                unitSprite.scale = new Vector3((int)value, 1, 1) * unitScale;
            }
            direction = value;
        }
    }

    /// <summary>
    /// ChangeHP clamps hp at 0, so any lethal hit lands exactly on the dead state.
    /// </summary>
    public bool IsDead {
        get { return hp <= 0; }
    }

    protected string nextAnimationName;

    /// <summary>
    /// Prefixes a clip suffix with the sprite name, e.g. sprite "Knight" and "_Idle" give
    /// "Knight_Idle"; subclasses can override the naming.
    /// </summary>
    protected virtual void SetAnimationName(ref string ani_name) {
        ani_name = string.Format("{0}{1}", data.spriteName, ani_name);
    }

    public bool isUpgradeSlot;

    protected virtual void Awake() {
        // Subscribing here lets clip frame events drive the lunge tween and the moment damage
        // lands.
        unitAnimation.AnimationEventTriggered += AnimationEventHandler;
    }

    /// <summary>
    /// A nonzero eventFloat starts a lunge: the tween moves the unit to x = eventFloat, and when
    /// the clip completes it plays back; assigning null then removes every completion subscriber at
    /// once, so the lambda runs a single time.
    /// </summary>
    protected virtual void AnimationEventHandler(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNum) {
        var frame = clip.GetFrame(frameNum);
        if(frame.eventFloat != 0) {
            unitTweener.to = new Vector3(frame.eventFloat, 0, 0);
            unitTweener.PlayForward();
            unitAnimation.AnimationCompleted += (arg1, arg2) => {
                unitTweener.PlayReverse();
                unitAnimation.AnimationCompleted = null;
            };
        }
        // Damage is applied on the marked frame rather than when UseAttack is called, so the hit
        // matches the animation.
        switch(frame.eventInfo) {
        case "Attack":
            BlockManager.Shared.target.Damaged(attackDamage);
            break;
        }
    }

    public virtual void ChangeDirection(UNIT_DIRECTION d) {
        Direction = d;
    }

    /// <summary>
    /// A forced call, an idle animator, no current clip or a looping current clip all play the new
    /// clip at once; otherwise the name is stored in nextAnimationName and WaitAndPlay runs it when
    /// the current one-shot clip completes.
    /// </summary>
    public virtual void PlayAnimation(string name, bool forced = true) {
        if(unitAnimation == null) return;
        var clip = unitAnimation.Library.GetClipByName(name);
        // A missing attack clip would never raise its "Attack" event, so the stored damage is
        // applied immediately instead.
        if(clip == null) {
            Debug.LogError(name + " is Empty ");
            if(name == kANI_ATTACK) {
                BlockManager.Shared.target.Damaged(attackDamage);
            }
            return;
        }
        if(forced || !unitAnimation.Playing ||
            unitAnimation.CurrentClip == null ||
            unitAnimation.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop ||
            unitAnimation.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.LoopSection ||
            unitAnimation.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomLoop) {
            unitAnimation.Play(clip);
            
        } else {
            nextAnimationName = name;
            unitAnimation.AnimationCompleted += WaitAndPlay;   
        }
    }

    /// <summary>
    /// These are not constants: Init rewrites them with the sprite prefix and Dispose restores the
    /// bare suffixes, which must happen before a reused unit is initialized again or the prefix
    /// would be added twice.
    /// </summary>
    protected string kANI_ATTACK = "_Attack";
    protected string kANI_IDLE = "_Idle";
    protected string kANI_WALK = "_Walk";
    /// <summary>
    /// Names are prefixed before any clip is played; hp starts full at data.Hp, bonuses and
    /// holdings are cleared, while the coin total is left unchanged.
    /// </summary>
    public virtual void Init(HeroData data) {
        this.data = data;
        SetAnimationName(ref kANI_ATTACK);
        SetAnimationName(ref kANI_IDLE);
        SetAnimationName(ref kANI_WALK);
        unitSprite.SetSprite(data.spriteName);
        hp = maxHp = data.Hp;
        attack = data.Attack;
        upAttack = 0;
        upHP = 0;
        gem = 0;
        ownItem = null;
        ownSkill = null;
        ownSkill_Upgrade = null;
        // Both offsets come from the bounds after SetSprite, so they follow the new sprite's
        // height; the hp bar sits 100 units above the top.
        heroHeadPoint = new Vector3(0, unitSprite.GetBounds().size.y, 0);
        progressParent.localPosition = new Vector3(0, unitSprite.GetBounds().size.y + 100, 0);
    }

    /// <summary>
    /// Plays the queued name forced so it cannot queue again, clears it, then nulls the animator's
    /// completion subscribers so this handler does not fire on later clips.
    /// </summary>
    public virtual void WaitAndPlay(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
        if(!string.IsNullOrEmpty(nextAnimationName)) {
            PlayAnimation(nextAnimationName, true);
            nextAnimationName = null;
        }
        arg1.AnimationCompleted = null;
    }

    /// <summary>
    /// Shows hp against the effective maximum and colours the bar red at or below 30 percent, green
    /// above; e.g. 25 of 100 gives 0.25 and a red bar.
    /// </summary>
    public virtual void RefreshHP() {
        textHp.SetText(string.Format("<outline>{0:}/{1}</>", hp, MaxHp));
        textHp.RenderText();
        progressHp.Value = hp/MaxHp;
        if(progressHp.Value <= 0.3f) {
            progressHp.clippedSpriteBar.color = Util.FromRGBA255(214, 12, 12, 255);
        } else {
            progressHp.clippedSpriteBar.color = Util.FromRGBA255(21, 214, 12, 255);
        }
    }

    public virtual void Walk() {
        PlayAnimation(kANI_WALK);
    }

    public virtual void Ready() {
        PlayAnimation(kANI_IDLE);
    }

    /// <summary>
    /// The forced call starts the attack clip; the unforced idle call then finds a one-shot clip
    /// playing and queues idle behind it.
    /// </summary>
    public virtual void UseAttack(int damage) {
        attackDamage = damage;
        PlayAnimation(kANI_ATTACK);
        PlayAnimation(kANI_IDLE, false);
    }

    /// <summary>
    /// Shake and the number come first, then hp is lowered and clamped at 0, so an overkill shows
    /// the full number but stops hp at zero.
    /// </summary>
    public virtual void Damaged(int damage) {
        Shake();
        BattleNumber.New(damage, BATTLE_NUMBER_TYPE.Damaged, this);
        ChangeHP(-damage);
        RefreshHP();
    }

    /// <summary>
    /// The number is shown for any value, but the sound plays only for a positive heal.
    /// </summary>
    public virtual void Heal(int heal) {
        BattleNumber.New(heal, BATTLE_NUMBER_TYPE.Heal, this);
        ChangeHP(heal);
        RefreshHP();
        if(heal > 0)
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GET_HEART);
    }

    /// <summary>
    /// BuyItem passes a negative amount to spend coins, which shows a number without the coin
    /// sound.
    /// </summary>
    public void EarnCoin(int coin) {
        TotalCoin += coin;
        BattleNumber.New(coin, BATTLE_NUMBER_TYPE.EarnCoin, this);
        if(coin > 0)
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GET_COIN);
    }

    public void EarnGem(int gem) {
        Gem += gem;
        BattleNumber.New(gem, BATTLE_NUMBER_TYPE.EarnGem, this);
        if(gem > 0)
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GET_GEM);
    }

    /// <summary>
    /// Fails with no change when coins are below the cost; equal coins are enough. Without the
    /// skill slot upgrade a new skill always replaces OwnSkill; with it the first slot fills first,
    /// then the second slot is replaced.
    /// </summary>
    public bool BuyItem(ItemData data) {
        if(TotalCoin < data.Cost)
            return false;
        EarnCoin(-data.Cost);
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_GAME_ITEM_BUY);
        switch(data.ItemType) {
        case ITEM_TYPE.SKILL_BLOCK:
            if(UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_SKILL_SLOT) == 0) {
                OwnSkill = data;
            } else if(OwnSkill == null) {
                OwnSkill = data;
            } else {
                OwnSkill_Upgrade = data;
            }
            break;
        case ITEM_TYPE.ITEM:
            OwnItem = data;
            break;
        case ITEM_TYPE.UPGRADE:
            switch(data.TargetType) {
            case ITEM_TARGET_TYPE.ATK_UP:
                upAttack += data.Amount;
                break;
            case ITEM_TARGET_TYPE.HP_FULL:
                hp = MaxHp;
                RefreshHP();
                break;
            case ITEM_TARGET_TYPE.HP_RECOVERY:
                // Amount is a percent of the effective maximum: Amount 30 with MaxHp 200 restores
                // 60, clamped at MaxHp.
                ChangeHP(MaxHp * (data.Amount * 0.01f));
                RefreshHP();
                break;
            case ITEM_TARGET_TYPE.HP_UP:
                // The ratio is read before upHP grows so the hp fraction is kept: hp 50 of 100
                // with Amount 20 gives ratio 0.5, MaxHp 120 and hp ceil(60) = 60.
                var ratio = hp/MaxHp;
                upHP += data.Amount;
                hp = Mathf.Ceil(MaxHp * ratio);
                RefreshHP();
                break;
            }
            break;
        }
        return true;
    }

    public void UnReadySkill() {
        GameController.Shared.skillManager.SkillReady(SKILL.None);
    }

    /// <summary>
    /// Records which slot is readied so UseSkill later empties that same slot; returns false when
    /// the chosen slot holds no skill.
    /// </summary>
    public bool ReadySkill(bool upgrade_slot = false) {
        isUpgradeSlot = upgrade_slot;
        if(!upgrade_slot) {
            if(OwnSkill == null)
                return false;
            GameController.Shared.skillManager.SkillReady(OwnSkill.Skill);
        } else {
            if(OwnSkill_Upgrade == null)
                return false;
            GameController.Shared.skillManager.SkillReady(OwnSkill_Upgrade.Skill);
        }
        return true;
    }

    /// <summary>
    /// Empties the slot chosen by the last ReadySkill, which raises OnChangeSkill through the
    /// setter, then tells the UI to unready the skill.
    /// </summary>
    public void UseSkill() {
        if(isUpgradeSlot) {
            OwnSkill_Upgrade = null;
        } else {
            OwnSkill = null;
        }
        InGameUIManager.Shared.UnReadySkill();
    }

    /// <summary>
    /// Starts from the data's ratio for the block type and adds the held item's Amount when the
    /// item's target type has the same enum name; the two enums are compared as strings. E.g. ratio
    /// 1.0 plus Amount 0.5 gives 1.5.
    /// </summary>
    public float GetBlockRatio(BLOCK_TYPE type) {
        float ratio = Data.BlockTypeDamageRatioList[type];
        if(ownItem == null)
            return ratio;
        if(ownItem.TargetType.ToString() == type.ToString())
            ratio += ownItem.Amount;
        return ratio;
    }

    /// <summary>
    /// Damage, heal and coin all scale the same ratio by the block count; the virtual methods let
    /// subclasses change each one.
    /// </summary>
    public virtual float GetDamage(BLOCK_TYPE type, int block_count) {
        return GetBlockRatio(type) * block_count;
    }

    public virtual float GetHeal(BLOCK_TYPE type, int block_count) {
        return GetBlockRatio(type) * block_count;
    }

    public virtual float GetCoin(BLOCK_TYPE type, int block_count) {
        return GetBlockRatio(type) * block_count;
    }

    /// <summary>
    /// The upper bound is the effective maximum, including bought upHP.
    /// </summary>
    public virtual void ChangeHP(float val) {
        hp = Mathf.Clamp(hp + val, 0, MaxHp);
    }

    /// <summary>
    /// Drops every subscriber to both events and restores the unprefixed animation names.
    /// </summary>
    public virtual void Dispose() {
        OnChangeCoin = null;
        OnChangeSkill = null;

        kANI_ATTACK = "_Attack";
        kANI_IDLE = "_Idle";
        kANI_WALK = "_Walk";
    }

    public virtual void Dead() {
        Dispose();
        StartCoroutine(Co_Dead(new Color(0.5f, 0, 0, 0), unitSprite.transform.position, unitSprite.transform.rotation, 0.6f, 0.15f));
    }

    /// <summary>
    /// The tint fades from white toward the transparent dark red as intensity decays at 0.6 × 0.2 =
    /// 0.12 per second, so starting at 0.15 it lasts about 1.25 seconds before the object is
    /// destroyed.
    /// </summary>
    IEnumerator Co_Dead(Color effect_color, Vector3 origin_position, Quaternion origin_rotation,
        float shake_decay, float shake_intensity
    ) {
        float color_lerp = shake_intensity;
        while(shake_intensity  > 0) {
            unitSprite.color = Color.Lerp(effect_color, Color.white, shake_intensity/color_lerp);
            shake_intensity -= (shake_decay * (Time.deltaTime*0.2f));
            yield return null;
        }
        unitSprite.transform.localPosition = Vector3.zero;
        // The battle's enemy reference is cleared only when this unit carries the same data id.
        if(BattleManager.Shared.enemy.Data.id == data.id) {
            BattleManager.Shared.enemy = null;
        }
        unitSprite.color = Color.white;
        ResourceManager.Shared.DestroyObj(gameObject);
    }

    /// <summary>
    /// Each frame after the first yield, the sprite is pushed randomly within intensity × 100 plus
    /// intensity × 200 along its facing, while its tint lerps from the effect colour back to white;
    /// at 0.6 per second from 0.15 it lasts about 0.25 seconds, then colour and position are
    /// restored.
    /// </summary>
    IEnumerator Co_Shake(Color effect_color, Vector3 origin_position, Quaternion origin_rotation,
        float shake_decay, float shake_intensity
    ) {
        Color origin_color = unitSprite.color;
        float color_lerp = shake_intensity;
        while(shake_intensity  > 0) {
            yield return null;
            var move = UnityEngine.Random.insideUnitSphere * shake_intensity * 100;
            move.x += shake_intensity * 200 * (int)direction;
            unitSprite.transform.localPosition = origin_position + move;
            unitSprite.color = Color.Lerp(Color.white, effect_color, shake_intensity/color_lerp);
            shake_intensity -= shake_decay * Time.deltaTime;
        }
        unitSprite.color = origin_color;
        unitSprite.transform.localPosition = origin_position;
    }

    public void Shake() {
        // The local position is passed as the origin because Co_Shake moves and restores the
        // sprite through localPosition.
        StartCoroutine(Co_Shake(new Color(0.5f, 0, 0), unitSprite.transform.localPosition, unitSprite.transform.rotation, 0.6f, 0.15f));
    }
}
