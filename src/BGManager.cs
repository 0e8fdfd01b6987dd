/*
 * Scrolls the stage background and plays status animations over it. ChangeBG builds a background
 * and takes its mover container, which MoveBG then drives each step while counting distance toward
 * a wave interval; Reset clears that count. A status manager is created on first use and shared by
 * the click and versus-effect paths.
 */
using UnityEngine;

public class BGManager : MonoBehaviour {

    static BGManager _shared = null;

    public static BGManager Shared
    {
        get
        {
            return _shared;
        }
    }

    GameObject state;
    public GameObject bg;
    public BGMoverContainer moverContainer;
    UIStatusManager status;

    float totalMove = 0.0f;

    void Awake()
    {
        // Each Awake overwrites the shared reference, so the latest instance wins and Shared is
        // null before any Awake.
        _shared = this;
    }

    public void Reset()
    {
        totalMove = 0.0f;
    }

    void OnBGClick()
    {
        if (BattleManager.Shared.enemy == null)
        {
            return;
        }

        if(status == null)
        {
            status = UIResourceManager.Shared.CreateUIStatusManager();
        }

        status.Init();
        status.Animate();
    }

    public void EnemyVSEffect()
    {
        if(status == null)
        {
            status = UIResourceManager.Shared.CreateUIStatusManager();
        }

        status.Init();
        status.VSEffectAnimate();
    }

    public void ChangeBG(StageData data)
    {
        if (bg != null)
        {
            Destroy(bg);
        }

        bg = ResourceManager.Shared.CreateBG(data.Bg);

        bg.transform.parent = this.transform;
        bg.transform.Reset();
        moverContainer = bg.GetComponent<BGMoverContainer>();
        moverContainer.skyBG.color = data.SkyColor;

    }

    public bool MoveBG(float move_delta)
    {       
        totalMove += move_delta;

        // True while the running total exceeds kWAVE_INTERVAL. Otherwise this step moves by what
        // was left to the interval, the total resets, and false reports the wave done.
        if (totalMove > GlobalConstants.kWAVE_INTERVAL)
        {
            moverContainer.Move(move_delta);
            return true;
        }

        // If the interval were 10 and the total reached 4 after a delta of 2, this step becomes 2
        // + 6 = 8.
        move_delta -= totalMove - GlobalConstants.kWAVE_INTERVAL;
        moverContainer.Move(move_delta);

        Reset();
        return false;
    }

}
