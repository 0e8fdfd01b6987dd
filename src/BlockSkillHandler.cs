/*
 * Callback signature for a block skill, taking the using hero, the target hero and the chosen
 * block.
 */
using UnityEngine;

public delegate void BlockSkillHandler(HeroBlock user,HeroBlock target, Block selected);
