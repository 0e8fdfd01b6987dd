/*
 * Spawns a floating number that pops out of a unit's head when it is damaged, heals or gains coins
 * or gems. New instantiates the prefab and SetNumber picks colour, sign, optional icon and launch
 * velocity by type, then starts the alpha tween. Update moves it each frame with AdvanceTime's
 * damped, gravity-pulled motion and matches the icon's alpha to the text, and OnFinished destroys
 * the object.
 */
using System;
using UnityEngine;

public class BattleNumber : MonoBehaviour {
    [SerializeField]
    private CatlikeCoding.TextBox.TextBox text;
    [SerializeField]
    private int number;
    [SerializeField]
    private BATTLE_NUMBER_TYPE type;

    [SerializeField]
    private TweenAlpha alphaAnim;

    [SerializeField]
    private tk2dSprite sprite;

    public Vector2 Position {
        get { return transform.position.GetXY(); }
        set { transform.position = value; }
    }

    /// <summary>
    /// The transform follows the simulated pos every frame, and the icon copies the text tint's
    /// alpha so both fade together.
    /// </summary>
    private void Update() {
        Position = AdvanceTime(Time.deltaTime);
        if(sprite.gameObject.activeSelf) {
            Color c = sprite.color;
            c.a = text.tint.a;
            sprite.color = c;
        }
    }

    Vector2 pos;
    float degree;
    float angular_velocity;
    /// <summary>
    /// Velocity loses half its magnitude per second to damping, and gravity pulls down at 1000
    /// units per second squared.
    /// </summary>
    float damp_per_sec = 0.5f;
    Vector2 gravity_per_sec = new Vector2(0, -1000);
    Vector2 velocity = Vector2.zero;

    float elapsedTime;

    public static void New(int num, BATTLE_NUMBER_TYPE type, BaseUnit parent) {
        var unit = ResourceManager.Shared.InstantiateObj("Prefab/BattleNumber");
        unit.transform.Reset();
        var num_text = unit.GetComponent<BattleNumber>();
        num_text.SetNumber(num, type, parent);
    }

    /// <summary>
    /// Launch defaults to straight up at 1000. Damaged tilts the launch 40 degrees, the side set by
    /// the sign of the parent's direction, at a random speed of 250 to 500 and is the only type
    /// drawn with "-". Attack keeps the default launch and leaves the icon's state unchanged.
    /// </summary>
    public void SetNumber(int num, BATTLE_NUMBER_TYPE type, BaseUnit parent) {
        Position = parent.HeadPosition;
        pos = Position;
        this.type = type;
        var s_velocity = new Vector2(0, 1);
        velocity = s_velocity * 1000f;
        string s_num = "+";
        switch(type) {
        case BATTLE_NUMBER_TYPE.Attack:
            text.tint = Util.FromRGBA255(150, 0, 0, 255);
            break;
        case BATTLE_NUMBER_TYPE.Damaged:
            sprite.gameObject.SetActive(false);
            text.tint = Color.red;
            s_velocity = s_velocity.Rotate((int)parent.Direction < 0 ? 40 : -40);
            velocity = s_velocity * UnityEngine.Random.Range(250f, 500f);
            s_num = "-";
            break;
        case BATTLE_NUMBER_TYPE.EarnCoin:
            sprite.gameObject.SetActive(true);
            sprite.SetSprite("block3");
            text.tint = new Color(1, 1, 0.4f, 1);
            velocity = s_velocity * 800f;
            break;
        case BATTLE_NUMBER_TYPE.Heal:
            sprite.gameObject.SetActive(true);
            sprite.SetSprite("block2");
            text.tint = Util.FromRGBA255(224, 110, 139, 255);
            velocity = s_velocity * 500f;
            break;
        case BATTLE_NUMBER_TYPE.EarnGem:
            sprite.gameObject.SetActive(true);
            sprite.SetSprite("gem1");
            text.tint = Util.FromRGBA255(85, 156, 253, 255);
            velocity = s_velocity * 500f;
            break;
        }
        text.SetText(string.Format("<outline>{0}{1}</>", s_num, num));
        text.RenderText();
        // With an icon, text and icon are pushed apart by half their widths so the pair centres on
        // the spawn point.
        if(sprite.gameObject.activeSelf) {
            var text_size = text.TextRendererBounds;
            var sprite_size = sprite.GetBounds();
            text.transform.localPosition = new Vector3(text_size.size.x * 0.5f, 0);
            sprite.transform.localPosition = new Vector3(-sprite_size.size.x * 0.5f ,0, -1);
        } else {
            text.transform.localPosition = Vector3.zero;
        }
        alphaAnim.ResetToBeginning();
        alphaAnim.PlayForward();
    }

    /// <summary>
    /// Clears motion and elapsed time but leaves degree and gravity as they are.
    /// </summary>
    public void Reset() {
        pos = velocity = Vector2.zero;
        angular_velocity = 0.0f;
        damp_per_sec = 0.5f;
        elapsedTime = 0;
    }

    /// <summary>
    /// Moves in a straight line with no gravity or damping; angular velocity decays at a rate of 1
    /// per second.
    /// </summary>
    public Vector2 AdvanceTimeNoGravityNoDamp(float dt_sec) {
        pos += velocity * dt_sec;
        angular_velocity -= angular_velocity*dt_sec;
        degree += angular_velocity * dt_sec;
        return pos;
    }

    /// <summary>
    /// Same step as AdvanceTime without the rotation update.
    /// </summary>
    public Vector2 AdvanceTimeNoAngular(float dt_sec) {
        velocity -= velocity * (damp_per_sec * dt_sec);
        velocity += gravity_per_sec * dt_sec;
        pos += velocity * dt_sec;
        return pos;
    }

    /// <summary>
    /// One explicit Euler step: with dt 0.02 and velocity 1000 up, damping leaves 990, gravity
    /// leaves 970, and pos rises by 19.4.
    /// </summary>
    public Vector2 AdvanceTime(float dt_sec) {
        velocity -= velocity * (damp_per_sec * dt_sec);
        velocity += gravity_per_sec * dt_sec;
        pos += velocity * dt_sec;

        angular_velocity -= angular_velocity * (damp_per_sec * dt_sec);
        degree += angular_velocity * dt_sec;
        return pos;
    }

    public void OnFinished() {
        ResourceManager.Shared.DestroyObj(gameObject);
    }
}
