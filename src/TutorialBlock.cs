/*
 * Block variant whose empty Update skips the base per-frame update.
 */
using UnityEngine;

public class TutorialBlock : Block
{
	protected override void Update ()
	{

	}
}
