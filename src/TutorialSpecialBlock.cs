/*
 * Special block variant whose empty Update skips the base per-frame update.
 */
using UnityEngine;

public class TutorialSpecialBlock : SpecialBlock
{
	protected override void Update ()
	{

	}
}
