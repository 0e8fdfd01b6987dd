/*
 * Spawns a gem that launches upward, falls under damped gravity to a fixed ground height, and is
 * collected when the hero's upper-side unit comes within 30 units of it horizontally. New
 * instantiates the prefab, positions it, picks a random launch velocity and calls Init to choose
 * the sprite and store the amount. Update then steps the motion through AdvanceTime each frame
 * until the gem reaches the ground, and checks for pickup every frame.
 */
using UnityEngine;

public class DropGem : MonoBehaviour {
    [SerializeField]
    private tk2dSpriteAnimator gemSprite;
    [SerializeField]
    private TweenPosition appearAnim;

    private int amount;
    private Vector2 aniPos;

    float degree;
    float angular_velocity;
    float damp_per_sec = 0.5f;
    float elapsedTime;
    float ground_y;
    Vector2 gravity_per_sec = new Vector2(0f, -2000f);
    Vector2 velocity = Vector2.zero;

    public Vector2 Position {
        get {
            return transform.localPosition.GetXY();
        }
        set {
            transform.localPosition = value;
        }
    }

    public static DropGem New(bool is_big, int amount, Transform parent, Vector3 pos) {
        var obj = ResourceManager.Shared.InstantiateObj("Prefab/DropGem");
        var drop_gem = obj.GetComponent<DropGem>();
        drop_gem.transform.parent = parent;
        // The ground sits 30 above the spawn point for big gems and 24 for small ones. The gem
        // starts 5 above that ground, so the ground_y < Position.y test in Update is true on the
        // first frame and the flight begins.
        pos.y += is_big ? 30f : 24f;
        drop_gem.ground_y = pos.y;
        pos.y += 5f;
        drop_gem.transform.localPosition = pos;



        var forward = new Vector2(0f, 1f);
        // The launch direction is straight up, passed to Rotate with an angle drawn from [-15,
        // 15]. The speed is drawn from 800 to 1100, so an angle of 0 with a speed of 1000 gives a
        // velocity of (0, 1000).
        var degree = Random.Range(-15f, 15f);
        var speed = Random.Range(800f, 1100f);
        forward = forward.Rotate(degree);

        drop_gem.Position = pos;
        drop_gem.aniPos = drop_gem.Position;
        drop_gem.velocity = forward * speed;
        drop_gem.Init(is_big, amount);
        return drop_gem;
    }

    public void Init(bool is_big, int amount) {
        if (is_big)
            gemSprite.Play("gem");
        else
            gemSprite.Play("small_gem");
        this.amount = amount;
    }

    public Vector2 AdvanceTime(float dt_sec) {
        // Each step is an explicit Euler step: damping removes a share of the velocity, gravity is
        // added, then aniPos moves. For example, with dt 0.02 and velocity (0, 1000), damping
        // leaves 990, gravity subtracts 40 to leave 950, and aniPos rises by 19.
        velocity -= velocity * (damp_per_sec * dt_sec);
        velocity += gravity_per_sec * dt_sec;
        aniPos += velocity * dt_sec;

        angular_velocity -= angular_velocity * (damp_per_sec * dt_sec);
        degree += angular_velocity * dt_sec;

        return aniPos;
    }

    void Update() {
        if (ground_y < Position.y)
            Position = AdvanceTime(Time.deltaTime);
        else {
            // At or below the ground the gem is snapped to ground_y and keeps its last x.
            aniPos.y = ground_y;
            Position = aniPos;
        }


        if (BattleManager.Shared.hero.upperSideUnit != null) {
            var unitPosition = BattleManager.Shared.hero.upperSideUnit.transform.position;
            // Pickup compares world x only, within 30 on either side. It credits amount once and
            // then destroys the gem object.
            if (transform.position.x < unitPosition.x + 30f && transform.position.x > unitPosition.x - 30f) {
                BattleManager.Shared.hero.EarnGem(amount);
                ResourceManager.Shared.DestroyObj(gameObject);
            }
        }
    }
}
