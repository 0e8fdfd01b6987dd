/*
 * Hero block variant whose empty Update skips the base per-frame update.
 */
using UnityEngine;

public class TutorialHeroBlock : HeroBlock
{
	protected override void Update ()
	{

	}
}
