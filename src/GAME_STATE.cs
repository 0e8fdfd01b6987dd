/// <summary>
/// Game flow states with explicit values from zero to sixteen. Ready is zero, so it is the default
/// value of a fresh field.
/// </summary>
public enum GAME_STATE {
    Ready = 0,
    HeroTurn = 1,
    BlockAnimate = 2,
    EnemyTurn = 3,
    InUseSkill = 4,
    BlockProcess = 5,
    AttackPhase = 6,
    MonsterDead = 7,
    MonsterFlee = 8,
    Shop = 9,
    NextStage = 10,
    NextWave = 11,
    Win = 12,
    Lose = 13,
    Tutorial = 14,
    Ending = 15,
    Normal = 16
}
