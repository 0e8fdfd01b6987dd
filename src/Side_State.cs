/// <summary>
/// Whose turn it is: the hero side is zero and the enemy side is one.
/// </summary>
public enum Side_State
{
    HeroTurn,
    EnemyTurn
}
