/// <summary>
/// Two attack kinds: a block attack is zero and a skill is one.
/// </summary>
public enum ATTACK_TYPE
{
    BlockAttack = 0,
    Skill = 1
}
