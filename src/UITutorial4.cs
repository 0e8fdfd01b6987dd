/*
 * A looping tutorial in which a tweened finger sweeps along a column of blocks, and each frame the
 * finger's x position decides how many blocks are chained to the hero. SetTutorial4 lays out the
 * blocks and starts the tween, Update selects blocks as the finger passes fixed thresholds, and
 * SelectBlock links each new block to the one before it. OnFinish schedules TutorialReset one
 * second later, which clears the selection and replays the tween. OnBGClick destroys the panel and
 * fires the callback once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UITutorial4 : MonoBehaviour 
{
	[SerializeField] private GameObject 			finger;
	[SerializeField] private HeroBlock 				hero;
	[SerializeField] private List<Block> 			blocklist;
	[SerializeField] private TweenPosition			tween;

	public VoidDelegate 					tutorial4Delegate;

	private	List<Block> 					selectedBlockList = new List<Block>(); 
	public	static bool 					tutorial4View = false;

	public void SetTutorial4()
	{
		for(int i=0; i<blocklist.Count; i++)
		{
			// Blocks stack in column 0 below the hero at row 0, one row apart.
			blocklist[i].Row 				= i+1;
			blocklist[i].Column 			= 0;
		}

		hero.Row 							= 0;
		hero.Column 						= 0;

		tween.Play();
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
	}

	private void Update()
	{
		// Thresholds are checked highest first, so at x = 100 the second branch selects blocks 0
		// to 2. Needs at least four blocks in blocklist.
		if( finger.transform.localPosition.x >= 180f )
		{
			SelectBlock(blocklist[0], hero, true);
			SelectBlock(blocklist[1], hero, true);
			SelectBlock(blocklist[2], hero, true);
			SelectBlock(blocklist[3], hero, true);
		}
		else if( finger.transform.localPosition.x >= 73f )
		{
			SelectBlock(blocklist[0], hero, true);
			SelectBlock(blocklist[1], hero, true);
			SelectBlock(blocklist[2], hero, true);
		}
		else if( finger.transform.localPosition.x >= -35f )
		{
			SelectBlock(blocklist[0], hero, true);
			SelectBlock(blocklist[1], hero, true);
		}
		else if( finger.transform.localPosition.x >= -144f )
		{
			SelectBlock(blocklist[0], hero, true);
		}
	}

	public void SelectBlock(Block block, HeroBlock hero, bool is_connect_line = true)
	{
		// Update repeats these calls every frame, so this guard stops a block being added or
		// linked twice.
		if( selectedBlockList.Contains(block) )
			return;

		block.AddList();

		if( is_connect_line )
		{
			// The first block links to the hero and later ones link to the last selected block,
			// forming a chain in selection order.
			if( selectedBlockList.Count == 0 )
				block.ConnectLine(hero);
			else
				block.ConnectLine(selectedBlockList[selectedBlockList.Count-1]);
		}
		selectedBlockList.Add(block);
	}

	public void OnFinish()
	{
		Invoke("TutorialReset", 1f);
	}

	public void TutorialReset()
	{
		for(int i=0; i<blocklist.Count; i++)
		{
			blocklist[i].RemoveList();
		}
		tween.ResetToBeginning();
		tween.Play();
		// Emptying the list lets Update select the blocks again on the next sweep.
		selectedBlockList.Clear();
	}

	public void OnBGClick()
	{
		Destroy(gameObject);

		// The callback is cleared after it runs, so it fires at most once.
		if( tutorial4Delegate != null )
		{
			tutorial4Delegate();
			tutorial4Delegate = null;
		}
	}
}
