/*
 * Finds the longest chain of matching blocks that starts next to the hero block and animates a
 * pointer along it as a play hint. Co_LongBlockList counts the block types on the board, then runs
 * a depth-first search from each of the hero's up to eight neighbours, keeping the longest path in
 * longestBlockList. Co_GuidePoint then tweens the pointer in at the hero, slides it through that
 * path and tweens it out. Init must run before ShowGuide, because the search reads the board from
 * BlockManager and starts from the hero's row and column. The startGuide flag keeps a second
 * search from starting while one runs, and StopGuide cancels everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HeroPlayGuide : MonoBehaviour
{
    BlockManager blockManager;
    HeroBlock heroBlock;

    /// <summary>
    /// Best path found so far across all searches, ordered from the starting neighbour outward; the
    /// pointer visits blocks in this order.
    /// </summary>
    List<Block> longestBlockList = new List<Block>();

    /// <summary>
    /// Largest count of any single block type on the board, used as an upper bound on chain length
    /// so that no further searches start once a chain reaches it.
    /// </summary>
    int longestLength;
    /// <summary>
    /// Search calls made in the current guide run, shared by all recursive searches and capped at
    /// 20000.
    /// </summary>
    int checkCount;

    /// <summary>
    /// Reference block that CheckSameBlock compares against while one starting neighbour's chain is
    /// searched.
    /// </summary>
    Block mainCheckBlock;

    public Dictionary<BLOCK_TYPE, int> typeToBlockCount = new Dictionary<BLOCK_TYPE, int>();
    BlockArray list = new BlockArray();

    public HeroBlock Hero_Block { get { return heroBlock; } }
    public TweenScale point;
    /// <summary>
    /// True from the start of Co_LongBlockList until the guide ends or is stopped; ShowGuide does
    /// nothing while it is set.
    /// </summary>
    public bool startGuide;

    /// <summary>
    /// The pointer sprite's transform sits at an offset of (+20, -65, -10) from the spot it marks,
    /// and this property hides that offset: setting (100, 100, 0) moves the transform to (120, 35,
    /// -10), and reading it back gives (100, 100, 0).
    /// </summary>
    public Vector3 PointPosition
    {
        get
        {
            Vector3 position = point.transform.position;
            position.x -= 20f;
            position.y += 65f;
            position.z += 10f;
            return position;
        }
        set
        {
            Vector3 position = value;
            position.x += 20f;
            position.y -= 65f;
            position.z -= 10f;

            point.transform.position = position;
        }
    }

    public void Init(HeroBlock hero)
    {
        this.heroBlock = hero;
        this.blockManager = BlockManager.Shared;
        point.gameObject.SetActive(false);
    }

    public void ShowGuide()
    {
        if (!startGuide)
            StartCoroutine("Co_LongBlockList");
    }

    public void StopGuide()
    {
        // Stops the search and pointer coroutines in progress, then resets the flag and hides the
        // pointer so the next ShowGuide starts fresh.
        StopAllCoroutines();
        startGuide = false;
        point.gameObject.SetActive(false);
    }


    public IEnumerator Co_GuidePoint()
    {
        bool point_animating = true;
        point.gameObject.SetActive(true);
        PointPosition = heroBlock.transform.position;
        point.ResetToBeginning();
        point.PlayForward();
        point.SetOnFinished(() =>
        {
            point_animating = false;
        });

        // Waits for the forward scale tween to finish before moving the pointer.
        while (point_animating)
            yield return null;

        foreach (Block b in longestBlockList)
        {
            Vector3 pos = b.transform.position;
            // Vector3.MoveTowards lands exactly on the target once it is within one step, so the
            // exact comparison ends the loop; the pointer moves at 800 units per second.
            while (pos != PointPosition)
            {
                PointPosition = Vector3.MoveTowards(PointPosition, pos, 800f * Time.deltaTime);
                yield return null;
            }
        }

        yield return null;

        // Only the outgoing tween's finish callback hides the pointer and clears startGuide; this
        // coroutine returns without waiting for it.
        point.PlayReverse();
        point.SetOnFinished(() =>
        {
            point.gameObject.SetActive(false);
            startGuide = false;
        });
    }

    public IEnumerator Co_LongBlockList()
    {
        startGuide = true;
        longestBlockList.Clear();
        checkCount = 0;
        typeToBlockCount.Clear();
        longestLength = 0;
        // Reads the board as BlockManager holds it when the search begins; every search call looks
        // blocks up in this array.
        list = blockManager.BlockList;
        for (int i = 0; i< GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                if (typeToBlockCount.ContainsKey(list[i, j].BlockType))
                    typeToBlockCount[list[i, j].BlockType]++;
                else
                    typeToBlockCount.Add(list[i, j].BlockType, 1);
            }
        }

        // For example, a board with 12 blocks of one type and 9 of another gives longestLength 12.
        foreach (int n in typeToBlockCount.Values)
        {
            if (longestLength < n)
                longestLength = n;
        }

        for (int u = -1; u <= 1; u++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (u == 0 && j == 0)
                    continue;

                if (heroBlock.Row + u < 0 || heroBlock.Row + u >= GlobalConstants.kROW)
                    continue;
                if (heroBlock.Column + j < 0 || heroBlock.Column + j >= GlobalConstants.kCOLUMN)
                    continue;

                // Once a chain as long as the most common type's count has been found, no longer
                // chain can exist, so the remaining neighbours are skipped.
                if (longestBlockList.Count >= longestLength)
                    continue;

                // The hero's own type is never used to start a chain.
                if (list[heroBlock.Row + u, heroBlock.Column + j].BlockType == BLOCK_TYPE.Hero)
                    continue;

                mainCheckBlock = list[heroBlock.Row + u, heroBlock.Column + j];
                // Each starting neighbour gets a fresh empty path, and the next neighbour waits
                // until this search has finished.
                yield return StartCoroutine(GetNeighborBlock(list[heroBlock.Row + u, heroBlock.Column + j], new List<Block>()));
            }
        }
        yield return StartCoroutine("Co_GuidePoint");

        // Runs as soon as Co_GuidePoint returns, which is when the outgoing tween has only just
        // started.
        startGuide = false;
    }


    /// <summary>
    /// Depth-first search over the eight surrounding cells that extends the path already taken to
    /// block with each matching neighbour not yet on it. It records the path in longestBlockList
    /// whenever the path beats the best length so far.
    /// </summary>
    IEnumerator GetNeighborBlock(Block block, List<Block> already)
    {
        // When the chain began on a Special block, the first block reached after it becomes the
        // reference, so a Special start takes on the type of the chain it joins.
        if (mainCheckBlock.BlockType == BLOCK_TYPE.Special)
            mainCheckBlock = block;

        checkCount++;

        already.Add(block);
        // A copy is stored because already is cleared once this call has finished branching.
        if (longestBlockList.Count < already.Count)
            longestBlockList = new List<Block>(already);

        for (int u = -1; u <= 1; u++)
        {
            for (int j = -1; j <= 1; j++)
            {
                if (u == 0 && j == 0)
                    continue;

                if (block.Row + u < 0 || block.Row + u >= GlobalConstants.kROW)
                    continue;
                if (block.Column + j < 0 || block.Column + j >= GlobalConstants.kCOLUMN)
                    continue;

                // After 20000 calls in one guide run, no more neighbours are expanded, which
                // bounds the work on large same-type areas.
                if (checkCount >= 20000)
                    continue;

                Block temp = list[block.Row + u, block.Column + j];
                if (mainCheckBlock.CheckSameBlock(temp) && !already.Contains(temp))
                {
                    // Each branch gets its own copy of the path, so sibling branches do not see
                    // each other's blocks.
                    List<Block> new_list = new List<Block>(already);

                    // Unity runs a started coroutine at once up to its first yield, which here is
                    // the final yield, so most nested searches finish before the loop goes on. At
                    // multiples of 10000 calls the caller instead waits on the nested search,
                    // letting a frame pass.
                    if (checkCount % 10000 == 0)
                        yield return StartCoroutine(GetNeighborBlock(temp, new_list));
                    else
                        StartCoroutine(GetNeighborBlock(temp, new_list));
                }
            }
        }

        // Safe to clear here because every branch started above received its own copy.
        already.Clear();
        already = null;

        yield return null;
    }
}
