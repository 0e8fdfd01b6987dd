/*
 * Plays a looping demo of dragging a chain from the hero through a column of blocks. SetTutorial1
 * puts the hero at row 0 and block i at row i + 1 in column 0, then starts the finger tween.
 * Update adds blocks to the chain as the finger's x passes fixed marks, and OnFinish waits a
 * second before resetting the chain and replaying the tween. Closing the popup fires
 * tutorial1Delegate once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITutorial1 : MonoBehaviour
{
    [SerializeField]
    private GameObject finger;
    [SerializeField]
    private HeroBlock hero;

    [SerializeField]
    private List<Block> blocklist;

    [SerializeField]
    private TweenPosition tween;

    public VoidDelegate tutorial1Delegate;

    private List<Block> selectedBlockList = new List<Block>();

    public void SetTutorial1()
    {
        for (int i = 0; i < blocklist.Count; i++)
        {
            blocklist[i].Row = i + 1;
            blocklist[i].Column = 0;
        }

        hero.Row = 0;
        hero.Column = 0;

        tween.Play();
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_MSG_POPUP);
    }

    private void Update()
    {
        // The marks at -144, -35, 73 and 180 select one to four blocks, so blocklist must hold at
        // least four.
        if(finger.transform.localPosition.x >= 180f)
        {
            SelectBlock(blocklist[0], hero);
            SelectBlock(blocklist[1], hero);
            SelectBlock(blocklist[2], hero);
            SelectBlock(blocklist[3], hero);
        }
        else if(finger.transform.localPosition.x >= 73f)
        {
            SelectBlock(blocklist[0], hero);
            SelectBlock(blocklist[1], hero);
            SelectBlock(blocklist[2], hero);
        }
        else if(finger.transform.localPosition.x >= -35f)
        {
            SelectBlock(blocklist[0], hero);
            SelectBlock(blocklist[1], hero);
        }
        else if(finger.transform.localPosition.x >= -144f)
        {
            SelectBlock(blocklist[0], hero);
        }
    }

    public void SelectBlock(Block block, HeroBlock hero, bool is_connect_line = true)
    {
        // Blocks already chosen are skipped, so selecting them again each frame adds nothing. The
        // first block links to the hero and each later one to the previous block.
        if (selectedBlockList.Contains(block))
        {
            return;
        }

        block.AddList();

        if (is_connect_line)
        {
            if (selectedBlockList.Count == 0)
            {
                block.ConnectLine(hero);
            }
            else
            {
                block.ConnectLine(selectedBlockList[selectedBlockList.Count - 1]);
            }
        }

        selectedBlockList.Add(block);

        
    }

    public void OnFinish()
    {
        Invoke("TutorialReset", 1f);
    }

    public void TutorialReset()
    {
        for(int i = 0; i < blocklist.Count; i++)
        {
            blocklist[i].RemoveList();
        }
        tween.ResetToBeginning();
        tween.Play();
        selectedBlockList.Clear();
    }

    public void OnBGClick()
    {
        Destroy(this.gameObject);
        if(tutorial1Delegate != null)
        {
            // Cleared after the call so the delegate cannot fire twice.
            tutorial1Delegate();
            tutorial1Delegate = null;
        }
    }

}
