/*
 * Runs the battle's block board: a grid of blocks, a queue of upcoming blocks that feeds new grid
 * cells, and the chain the player drags out from their hero. Touch events build selectedBlockList
 * one block at a time. MainCheckBlock decides which block kind may join the chain, and
 * AutoBlockSelect bridges a gap when the finger skips past non-adjacent blocks. When a touch ends
 * with a non-empty chain, ProcessBlockList stores the attacker and target and switches the game
 * state to BlockProcess. Co_BlockProcess then consumes the chain, compacts the grid with SortBlock
 * and picks the next state. Blocks made by CreateBlock come from the front of the preselect queue,
 * and BlockArray keeps each block's Row and Column in step with its cell.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One scene-wide instance is reached through Shared, which Awake assigns, and its touch handlers
/// are attached only while the component is enabled.
/// </summary>
public class BlockManager : MonoBehaviour
{
    static BlockManager _shared;

    /// <summary>
    /// Grid of placed blocks; cells may be null between a removal and the next SortBlock or
    /// CreateBlockList.
    /// </summary>
    BlockArray blockList = new BlockArray();
    /// <summary>
    /// Queue of upcoming blocks, where index 0 is the next one handed out; GetPreselectBlock tops
    /// it back up to kBLOCK_PRESELECT_LENGTH.
    /// </summary>
    List<Block> preselectBlockList = new List<Block>();
	/// <summary>
	/// Current drag chain in selection order; its last entry is the block the next adjacent touch
	/// must connect to.
	/// </summary>
	List<Block> selectedBlockList = new List<Block>();
	/// <summary>
	/// Targets AutoBlockSelect has already tried since the last successful SelectBlock, so a
	/// failing target is not searched again on every move event.
	/// </summary>
	List<Block> checkedBlockList = new List<Block>();
    /// <summary>
    /// Block that fixes which kind may join the chain; its setter also resizes the collider of
    /// every grid block.
    /// </summary>
    Block mainCheckBlock;

    /// <summary>
    /// Attack mode for the pending Co_BlockProcess run: true walks the attacker through the chain,
    /// false processes the blocks where they stand.
    /// </summary>
    bool is_move_hero = true;

    #region public field

    [SerializeField]
    public CatlikeCoding.TextBox.TextBox expectationDamage;

    [SerializeField]
    public HeroBlock heroBlock;

    #endregion

    #region special variable

    public static BlockManager Shared
    {
        get { return _shared; }
    }

    /// <summary>
    /// 저장된 블럭어레이
    /// </summary>
    public BlockArray BlockList
    {
        get { return blockList; }
    }

    public Block MainCheckBlock
    {
        get { return mainCheckBlock; }
        set
        {
            // Any assignment, even of the same value, reapplies selectability and collider size
            // across the whole grid.
            mainCheckBlock = value;

            // Collider sizes are 70 with no main block; with one, matching blocks get 100 (80 ×
            // 1.25) and the rest 80, so matching blocks are easier to hit while dragging.
            float colliderScale = 70f;
            if(mainCheckBlock != null)
            {
                colliderScale = 80f;
                foreach (var item in blockList)
                {
                    if (mainCheckBlock.CheckSameBlock(item))
                    {
                        item.IsSelectType = true;
                        item.SetCollider(colliderScale * 1.25f);
                    }
                    else
                    {
                        item.IsSelectType = false;
                        item.SetCollider(colliderScale);
                    }
                }
            }
            else
            {
                
                // With no main block every kind becomes selectable again.
                foreach (var item in blockList)
                {
                    if (item != null)
                    {
                        item.IsSelectType = true;
                    }

                    item.SetCollider(colliderScale);
                }
            }
        }
    }

    private bool hasDoubler;

    /// <summary>
    /// 블럭 입력 잠금
    /// true : 잠금
    /// false : 활성
    /// </summary>
    bool UnusedInput
    {
        get
        {
            // Input is locked in every state other than HeroTurn, including BlockProcess while a
            // chain is being consumed.
            return (GameController.Shared.State != GAME_STATE.HeroTurn);
        }
    }

    /// <summary>
    /// 블럭 여부
    /// </summary>
    public bool HasDoubler
    {
        get
        {
            return this.hasDoubler;
        }
        set
        {
            // Only a real change touches visuals, and only blocks already in selectedBlockList are
            // updated; blocks added later rely on SelectBlock checking HasDoubler.
            if (this.hasDoubler != value)
            {
                foreach(Block item in selectedBlockList)
                {
                    item.VisualDoubler = value;
                }

                this.hasDoubler = value;
            }
           
        }
    }
    #endregion

    /// <summary>
    /// Set by ProcessBlockList and read by Co_BlockProcess; they keep their values after the run
    /// ends.
    /// </summary>
    public HeroBlock attacker;
    public HeroBlock target;

    #region unity event

    void Awake()
    {
        // Shared returns null until this Awake has run.
        _shared = this;
    }

	// Use this for initialization
	void Start () 
    {
        // 선행블럭 리스트 생성
        SetPreselectList();
        //BlockList 생성.
        CreateBlockList();
    }

    /// <summary>
    /// 선행블럭 뽑기
    /// </summary>
    /// <returns></returns>
    public Block GetPreselectBlock()
    {
        // Takes from the front, so blocks come out in queue order; the list must not be empty,
        // which the refill below keeps true once SetPreselectList has filled it.
        Block block = preselectBlockList[0];
        preselectBlockList.RemoveAt(0);
        // Refills as soon as the queue drops below its length, so the preview row stays full.
        if (preselectBlockList.Count < GlobalConstants.kBLOCK_PRESELECT_LENGTH)
        {
            SetPreselectList();
        }
        return block;
    }
    int GetSpecialBlockCount()
    {
        // Starts at 1 so the divisor in SetPreselectList is never zero: no special blocks gives 4,
        // one gives 8, two give 12.
        int count = 1;
        if (blockList != null)
        {
            foreach (var item in blockList)
            {
                if (item == null) continue;

                if (item.BlockType == BLOCK_TYPE.Special)
                    count++;
            }
        }
        // Specials waiting in the queue count as well, so they lower the odds of another special
        // too.
        if (preselectBlockList != null)
        {
            foreach (var item in preselectBlockList)
            {
                if (item.BlockType == BLOCK_TYPE.Special)
                    count++;
            }
        }
        return count * 4;
    }


    /// <summary>
    /// 선행블럭 리스트 생성
    /// </summary>
    public void SetPreselectList(params Block[] blocks)
    {
        // Index into the caller's blocks, which are queued first and in order before any random
        // ones are made.
        int block_index = 0;

        // 새로운 블럭 생성.
        while (preselectBlockList.Count < GlobalConstants.kBLOCK_PRESELECT_LENGTH)
        {
            Block block;

            // Once the supplied blocks run out, a random block is made; with no arguments this
            // happens from the first iteration.
            if (blocks.Length == block_index)
            {
                // Float Random.Range can return either bound. With no specials, prob is 5 / 4 =
                // 1.25, so about 12.5% of new blocks are special once that content is unlocked;
                // one special present gives 0.625, about 6.25%.
                float rnd = UnityEngine.Random.Range(0f, 10f);
                float prob = 5f / GetSpecialBlockCount();

                // 스페셜 블럭 생성 확률
                if (UserData.Shared.IsUnlock(UNLOCK_CONTENTS.Special_Block) && rnd < prob)
                {
                    block = ResourceManager.Shared.CreateBlock_Special();
                }
                else
                {
                    block = ResourceManager.Shared.CreateBlock();
                }
            }
            else
            {
                block = blocks[block_index++];
            }

            // Each queued block is reset and put into its preview state before it is stored.
            block.Init();
            block.InPreselect();
            preselectBlockList.Add(block);
        }

        // Supplied blocks beyond the target length are still queued, so the list can grow past
        // kBLOCK_PRESELECT_LENGTH; those extra entries are not laid out by the loop below.
        if (blocks.Length > block_index)
        {
            for (; block_index < blocks.Length; block_index++)
            {
                blocks[block_index].Init();
                blocks[block_index].InPreselect();
                preselectBlockList.Add(blocks[block_index]);
            }
        }

        // Lays out the first kBLOCK_PRESELECT_LENGTH entries in a row 30 units apart at y 100,
        // with index 0 at x 0.
        for (block_index = 0; block_index < GlobalConstants.kBLOCK_PRESELECT_LENGTH; block_index++)
        {
            preselectBlockList[block_index].Position = new Vector3(block_index * 30, 100, -10);
        }
    }

    #endregion

    #region input event

    void OnEnable()
    {
        // The events belong to the InputManager and CameraTouchHelper types rather than to this
        // object, so OnDisable detaches the same handlers to stop a disabled manager from reacting
        // to touches.
        InputManager.OnTouchBegan += HandleOnTouchBegan;
        InputManager.OnTouchMoved += HandleOnTouchMoved;
        InputManager.OnTouchEnd += HandleOnTouchEnd;

        CameraTouchHelper.OnTouchMoved += HandleOnTouchMoved_Sub;
        CameraTouchHelper.OnTouchEnded += HandleOnTouchEnded_Sub;
    }

    void OnDisable()
    {
        InputManager.OnTouchBegan -= HandleOnTouchBegan;
        InputManager.OnTouchMoved -= HandleOnTouchMoved;
        InputManager.OnTouchEnd -= HandleOnTouchEnd;

        CameraTouchHelper.OnTouchMoved -= HandleOnTouchMoved_Sub;
        CameraTouchHelper.OnTouchEnded -= HandleOnTouchEnded_Sub;
    }

    /// <summary>
    /// 메인블럭 설정
    /// </summary>
    /// <param name="block"></param>
    public void SetMainCheckBlock(Block block)
    {
        // 메인블럭이 없고 히어로블럭과 인접해있다면 set
        if (MainCheckBlock == null && heroBlock.IsNeighborBlock(block))
        {
            // The first block that touches the dragged hero becomes the main block and fixes the
            // kind for the chain.
            MainCheckBlock = block;
        }

        // 메인블럭이 스페셜 블럭이라면, 스페셜 블럭 선택이 계속 되어진다.
        if (MainCheckBlock != null && MainCheckBlock.BlockType == BLOCK_TYPE.Special)
        {
            // 주목시켜야 할 블럭과 인접해있는지 확인.
            if (MainCheckBlock.IsNeighborBlock(block))
                MainCheckBlock = block;
        }

    }

    #endregion

    #region touch event

    void HandleOnTouchEnded_Sub(TouchFinger finger, bool is_tap)
    {
        // Hides the damage preview whenever a camera-level touch ends, whatever the game state.
        expectationDamage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 블럭 터치 이벤트
    /// 심비오틱 코드
    /// </summary>
    /// <param name="finger"></param>
    void HandleOnTouchMoved_Sub(TouchFinger finger)
    {
        // 블럭 터치가 비활성화 상태라면 리턴.
        if (UnusedInput)
        {
            expectationDamage.gameObject.SetActive(false);

            return;
        }

        // The preview is shown only while a chain exists.
        if (selectedBlockList.Count == 0)
        {
            expectationDamage.gameObject.SetActive(false);
            return;
        }
        else
        {
            expectationDamage.gameObject.SetActive(true);
        }

        // The preview follows the finger, placed 150 units above it at z -100.
        Vector3 vec = finger.WorldPosition;
        vec.z = -100f;
        vec.y += 150;
        expectationDamage.transform.position = vec;

        // Expected damage is recomputed from the whole chain on every move.
        expectationDamage.SetText(BattleManager.Shared.Expectation(selectedBlockList, expectationDamage));
        expectationDamage.RenderText();
    }

    /// <summary>
    /// 터치 블럭 시작.
    /// 터치를 시작한 한 곳에서 검색후 히어로블럭이면 
    /// 히어로블럭으로 인식시킨다.
    /// </summary>
    /// <param name="col"></param>
    void HandleOnTouchBegan(Collider col)
    {
        // 블럭 터치가 비활성화 상태라면 리턴.
        if (UnusedInput)
        {
            return;
        }

        SetHeroBlock(col);
    }

    void SetHeroBlock(Collider col)
    {
        // Only the hero block whose data equals BattleManager's player hero can start a drag; the
        // enemy hero block is ignored.
        HeroBlock targetBlock = col.GetComponent<HeroBlock>();

        if (targetBlock != null)
        {
            if (targetBlock.EqualData(BattleManager.Shared.hero.Data))
            {
                heroBlock = targetBlock;
            }
        }
        else
        {
            // 빈블럭 선택
            if (col.GetComponent<Block>() != null)
            {
                // Touching an ordinary block while no hero is grabbed shows the hero guide
                // instead.
                GameController.Shared.HeroGuide.ShowGuide();
            }
        }
    }

    /// <summary>
    /// 블럭 터치 이벤트
    /// </summary>
    /// <param name="col"></param>
    void HandleOnTouchMoved(Collider col)
	{
        // 블럭 터치가 비활성화 상태라면 리턴.
        if (UnusedInput)
        {
            return;
        }

        // 만약 히어로블럭이 잡혀있지 않은 상태라면
        // 잡히도록 처리한 후 종료.
		if (heroBlock == null) 
		{
            // A drag that starts off the hero can still pick it up by moving onto it; nothing else
            // happens until it does.
            SetHeroBlock(col);
			return;
		}

		Block targetBlock = col.GetComponent<Block>();

        if (targetBlock != null)
        {
            // 만약 터치후 터치한 블럭이 히어로블럭이 아 닌경우
            if (!(targetBlock is HeroBlock))
            {
                // 메인블럭으로 설정.
                SetMainCheckBlock(targetBlock);

                // Anchor for adjacency is the last chained block, or the main block while the
                // chain is empty.
                Block prevBlock = null;
                if (selectedBlockList.Count > 0)
                    prevBlock = selectedBlockList[selectedBlockList.Count - 1];
                else
                    prevBlock = MainCheckBlock;

                // 메인블럭 초기화 상태가 아닌 경우.
                // 타입쳌 ( 같은 타입끼리만 select )
                // 이미 선택된 블럭일 경우
                // 인접한 블럭이 아닐경우
                if (MainCheckBlock != null && MainCheckBlock.CheckSameBlock(targetBlock))
                {

                    // Moving back onto a chained block trims the chain behind it. For example,
                    // with chain A, B, C, D and target B, D and then C are removed, leaving A, B.
                    if (selectedBlockList.Contains(targetBlock))
                    {
                        for (int i = selectedBlockList.Count - 1; i >= 0; i--)
                        {
                            if (selectedBlockList[i] == targetBlock)
                                break;

                            // If the main block is trimmed away, it is replaced below by the new
                            // last block.
                            if (selectedBlockList[i] == MainCheckBlock)
                                MainCheckBlock = null;

                            selectedBlockList[i].RemoveList();
                            // VisualDoubler is cleared here because the HasDoubler setter only
                            // reaches blocks that remain in the list.
                            selectedBlockList[i].VisualDoubler = false;
                            selectedBlockList.RemoveAt(i);
                        }

                        // Doubler state is recomputed from the blocks that are left so it matches
                        // the trimmed chain.
                        bool has_doubler = false;
                        foreach (var item in selectedBlockList)
                        {
                            if (item.IsDoubler)
                            {
                                has_doubler = true;
                                break;
                            }
                        }
                        HasDoubler = has_doubler;

                        if (MainCheckBlock == null)
                        {
                            // The target stays in the list, so the list cannot be empty here.
                            MainCheckBlock = selectedBlockList[selectedBlockList.Count - 1];
                        }
                    }
                    else if (prevBlock.IsNeighborBlock(targetBlock))
                    {
                        // 이전 블럭과 마지막에 선택된 블럭과 이전 블럭과 인접해 있다면.
                        // 리스트에 추가.
                        SelectBlock(targetBlock, heroBlock);
                    }
                    else
                    {
                        // 직전 선택된 블럭이 인접하지 않았다면 자동으로 선택되도록.
                        AutoBlockSelect(targetBlock);
                    }
                }
            }
            else
            {
                // 만약 히어로블럭이라면 히어로블럭이 내가 선택한 히어로블럭이면
                // 리스트에 있는 블럭들을 빼줌.
                HeroBlock hero = targetBlock as HeroBlock;

                // Dragging back onto the player's own hero cancels the whole chain.
                if (hero.EqualData(BattleManager.Shared.hero.Data) && selectedBlockList.Count > 0)
                {
                    for (int i = selectedBlockList.Count - 1; i >= 0; i--)
                    {
                        if (selectedBlockList[i] == hero)
                            break;

                        selectedBlockList[i].RemoveList();
                        selectedBlockList.RemoveAt(i);
                    }

                    MainCheckBlock = null;
                    HasDoubler = false;
                }

            }
        }
    }

    /// <summary>
    /// 자동 선택
    /// </summary>
    /// <param name="block"></param>
    public void AutoBlockSelect(Block block)
    {
        // Each target is searched at most once until SelectBlock clears checkedBlockList.
        if (checkedBlockList.Contains(block))
            return;
            
        checkedBlockList.Add(block);

        // Saved so a failed search can restore the main block, because SetMainCheckBlock below may
        // move it when it is special.
        Block archiveMainBlock = MainCheckBlock;
        // Path under construction. It only grows, and blocks in it or in the chain are never
        // candidates again, so the loop ends after at most kROW × kCOLUMN steps.
        List<Block> buffer = new List<Block>();
        bool finish = false;

        // 검사 블럭 행렬
        while (true)
        {   
            // 검색 블럭 순서(등록된 버퍼 우선)
            Block curSelectedBlock;
            // The walk starts from the chain's last block, so selectedBlockList must hold at least
            // one block; later steps continue from the newest buffered block.
            if (buffer.Count == 0)
                curSelectedBlock = selectedBlockList[selectedBlockList.Count - 1];
            else
                curSelectedBlock = buffer[buffer.Count - 1];

            SetMainCheckBlock(curSelectedBlock);

            // v_y and v_x become the signs of (current − target). For example, current (2,2) and
            // target (4,5) give v_y = −1 and v_x = −1.
            int v_y = curSelectedBlock.Row - block.Row;
            int v_x = curSelectedBlock.Column - block.Column;

            // Reaching the target ends in success; when it is reached through the search, the
            // target is the last buffered block.
            if (v_x == 0 && v_y == 0) 
            {
                // 검사 완료
                finish = true;
                break;
            }

            if (v_y != 0)
            {
                v_y = v_y < 0 ? -1 : 1;
            }

            if(v_x != 0)
            {
                v_x = v_x < 0 ? -1 : 1;
            }

            List<Block> prioritySearchList = new List<Block>();

            // 인접 블럭 행렬
            for (int i = -1; i <= 1; i++)
            {
                // Collects the in-bounds neighbours, up to eight, that match the main block's kind
                // and are not yet chained or buffered.
                for (int j = -1; j <= 1; j++)
                {
                    // 미 갱신 블럭은 제외
                    if ((i == 0 && j == 0) ||
                        curSelectedBlock.Row + i < 0 || curSelectedBlock.Row + i >= GlobalConstants.kROW ||
                        curSelectedBlock.Column + j < 0 || curSelectedBlock.Column + j >= GlobalConstants.kCOLUMN)
                        continue;

                    Block add_block = blockList[curSelectedBlock.Row + i, curSelectedBlock.Column + j];

                    // 같은 타입일 경우.
                    if (MainCheckBlock.CheckSameBlock(add_block) && 
                        // 이미 선택된 블럭이 아닌 경우.
                        !selectedBlockList.Contains(add_block) &&
                        // 버퍼에 담겨있지 않은 경우.
                        !buffer.Contains(add_block))
                    {
                        // 잠시 버퍼에 담고,
                        prioritySearchList.Add(add_block);
                    }
                }
            }

            // A dead end with no candidate fails the search, and nothing is selected.
            if (prioritySearchList.Count == 0)
                break;

            Block selectB = null;
            bool flag = false;
            // A neighbour one straight or diagonal step toward the target wins at once; otherwise
            // the last candidate matching the direction on a moving axis wins; otherwise the last
            // candidate of all. With current (2,2) and target (4,5), (3,3) gives (−1,−1) and wins,
            // while (3,2) gives (−1,0) and only matches the row direction.
            foreach (var item in prioritySearchList)
            {
                if (selectB == null)
                    selectB = item;

                int tempV_y = curSelectedBlock.Row - item.Row;
                int tempV_x = curSelectedBlock.Column - item.Column;

                if (tempV_y == v_y && tempV_x == v_x)
                {
                    selectB = item;
                    break;
                }
                else if ((tempV_y == v_y && v_y != 0) || (tempV_x == v_x && tempV_x != 0))
                {
                    selectB = item;
                    flag = true;
                }
                else
                {
                    if (!flag)
                    {
                        selectB = item;
                    }
                }
            }

            if (selectB != null)
            {
                buffer.Add(selectB);
            }
        }

        // 검사 성공후 선택된 블럭 리스트에 버퍼값을 추가.
        if (finish)
        {
            // Buffered blocks are chained in path order, each linked by a line to the one before
            // it.
            foreach (var item in buffer)
            {
                SelectBlock(item, heroBlock);
            }
        }
        else
        {
            MainCheckBlock = archiveMainBlock;
        }
    }


    /// <summary>
    /// 블럭 리스트에 블럭 선택
    /// </summary>
    /// <param name="block"></param>
    /// <param name="hero"></param>
    public void SelectBlock(Block block, HeroBlock hero, bool is_connect_line = true)
    {
        // A successful selection changes the chain, so targets that failed before may be reachable
        // now.
        checkedBlockList.Clear();

        block.AddList();

        ///////////////////////////////////// line 연결 처리
        if (is_connect_line)
        {
            // The sound index is the new chain length clamped to 1..6: the first block plays
            // suffix 1, and the seventh and every later one play 6.
            int line_length = Mathf.Clamp(selectedBlockList.Count + 1, 1, 6);
            SoundManager.Shared.PlaySFX(string.Format("{0}{1}", SoundConstants.kSFX_SELECT_BLOCK, line_length));

            // The first block links to the hero passed in; later blocks link to the current chain
            // end.
            if (selectedBlockList.Count == 0)
            {
                block.ConnectLine(hero);
            }
            else
            {
                block.ConnectLine(selectedBlockList[selectedBlockList.Count - 1]);
            }

            // A block joining after a doubler is marked as well. When the block itself is a
            // doubler, the setter marks the blocks already in the list, and this block is appended
            // afterwards.
            if (HasDoubler) 
            {
                block.VisualDoubler = true;
            }

            if (block.IsDoubler)
            {
                HasDoubler = true;
            }
        }
        /////////////////////////////////////

        selectedBlockList.Add(block);
    }

    /// <summary>
    /// 블럭 터치 종료
    /// 메인 블럭 상태 관리.
    /// </summary>
    /// <param name="col"></param>
    void HandleOnTouchEnd(Collider col)
    {
        // 블럭 터치가 비활성화 상태라면 리턴.
		if (UnusedInput)
		{
			return;
		}

        // 선택된 블럭이 있을 경우 저장 후 Null
		if (ProcessBlockList(heroBlock, BattleManager.Shared.enemy))
		{
            // 블럭 공격이 진행되면 가이드를 제거한다.
            GameController.Shared.HeroGuide.StopGuide();

            // The remaining move count only counts down while it is positive, so it stops at 0.
            if (GameController.Shared.stageManager.CurrentCountLimit > 0)
                GameController.Shared.stageManager.CurrentCountLimit--;

            // Co_BlockProcess checks for EnemyTurn when deciding whether to credit doubler score.
            GameController.Shared.Side = Side_State.EnemyTurn;
		}

        // Reset whether or not the chain was committed: colliders shrink back, and the next drag
        // has to grab the hero again.
        MainCheckBlock = null;
        heroBlock = null;
    }

    #endregion


    /// <summary>
    /// 선택된 블럭 리스트 처리 시작.
    /// </summary>
    public bool ProcessBlockList(HeroBlock attacker, HeroBlock target, bool is_move_hero = true)
    {

        // An empty chain commits nothing and leaves the state unchanged.
        if (selectedBlockList.Count > 0)
        {
            this.attacker = attacker;
            this.target = target;

            this.is_move_hero = is_move_hero;

            // Switching to BlockProcess also locks touch input through UnusedInput.
            GameController.Shared.State = GAME_STATE.BlockProcess;

            return true;
        }
        else
        {
            return false;
        }
    }

    public IEnumerator Co_BlockProcess()
    {
        // The count is taken before the chain is consumed; zero leads to an extra half-second
        // pause further down.
        int count = selectedBlockList.Count;

        // 이동공격일 경우
        if (is_move_hero)
        {
            // The attacker moves fast while stepping through the chain and is set back to
            // kBLOCK_MINIMUM_SPEED afterwards.
            attacker.minimumSpeed = 1000f;

            int redCount = 0;
            int blueCount = 0;

            if (count > 0)
            {
                // Combo restarts only when a move attack consumes blocks.
                combo = 1;
                // Cell of the first chained block, read before the swaps change Row and Column; a
                // doubler is placed here.
                int row = selectedBlockList[0].Row;
                int col = selectedBlockList[0].Column;

                foreach (var item in selectedBlockList)
                {
                    // Swap moves the attacker into this block's cell and the block into the
                    // attacker's previous cell, so the attacker steps along the chain one cell per
                    // block.
                    blockList.Swap(item, attacker);

                    if (item.BlockType == BLOCK_TYPE.Block4)
                        blueCount++;
                    else if (item.BlockType == BLOCK_TYPE.Block5)
                        redCount++;

                    //연산
                    blockList.Process(item);

                    item.Dispose(false);

                    // One frame lets the move begin before the loop waits on the Animate state.
                    yield return null;

                    while (attacker.BlockState == BLOCK_STATE.Animate)
                    {
                        yield return null;
                    }
                }

                Block doubler = null;

                // 2단 블럭을 획득했는지 확인, 2단 블럭 해금 우선.
                if (UserData.Shared.IsUnlock(UNLOCK_CONTENTS.Double_Block))
                {
                    // When both counts reach kDOUBLER_COUNT, the Block5 doubler is the one kept,
                    // since it is assigned second.
                    if (blueCount >= GlobalConstants.kDOUBLER_COUNT)
                    {
                        doubler = ResourceManager.Shared.CreateBlock();
                        doubler.Init(BLOCK_TYPE.Block4);
                    }

                    if (redCount >= GlobalConstants.kDOUBLER_COUNT)
                    {
                        doubler = ResourceManager.Shared.CreateBlock();
                        doubler.Init(BLOCK_TYPE.Block5);
                    }
                }

                if (doubler != null)
                {
                    if (!UserData.Shared.IsView(VIEW_TUTORIAL.Double_Block) &&
                        !UITutorial3.tutorial3View)
                    {
                        UITutorial3.tutorial3View = true;
                    }

                    doubler.IsDoubler = true;

                    doubler.Assign(row, col);

                    // Overwrites whatever the grid holds at that cell with the doubler.
                    blockList[row, col] = doubler;

                    doubler.Position = doubler.GetArrayPosition();

                    BattleEffecter.New("Effect_DoublerInit", doubler.transform, new Vector3(0, 0, -10));

                    // 적 턴으로 넘어간 상태일 때, 플레이어에 점수로 집계.
                    if (GameController.Shared.Side == Side_State.EnemyTurn)
                    {
                        // Score
                        ScoreManager.Shared.AddScore_CreateDoublerBlock(doubler);
                    }
                }

                

            }

            attacker.minimumSpeed = GlobalConstants.kBLOCK_MINIMUM_SPEED;
        }
        else
        {
            // 블럭 공격
            foreach (var item in selectedBlockList)
            {
                blockList.Process(item);
                item.Dispose(true);
            }

            // An in-place attack waits for every block animation to finish before sorting.
            while (!IsBlockReady())
            {
                yield return null;
            }
        }

        // 블럭을 1개도 사용하지 못하였을 경우의 예외 처리입니다.
        if (count == 0)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // The chain is cleared before SortBlock, so the consumed blocks leave the selection.
        selectedBlockList.Clear();

        HasDoubler = false;

        // 블럭 소팅
        SortBlock();

        // One frame passes so block movement from the sort can begin before readiness is polled.
        yield return null;

        while (!IsBlockReady())
        {
            yield return null;
        }

        // 스페셜블럭이 쌓여있다면 그대로 사용.
        if (attacker.specialBlockList.Count > 0)
        {

            // One queued special block is used per run, and the state is set back to BlockProcess
            // instead of AttackPhase.
            GameController.Shared.skillManager.UseSpecialBlock(attacker, target, attacker.specialBlockList[0]);

            BattleEffecter effect_spacial_block = BattleEffecter.New("Effect_SpecialBlock", attacker.transform, new Vector3(0, 0, -10));

            tk2dSprite sprite_effect = effect_spacial_block.GetComponent<tk2dSprite>();
            SpecialBlock.SetSpecialSprite(sprite_effect, attacker.specialBlockList[0]);

            sprite_effect.SetSprite(attacker.specialBlockList[0].spriteName);

            attacker.specialBlockList.RemoveAt(0);



            BattleEffecter effecter = BattleEffecter.New("Effect_Combo", attacker.transform, new Vector3(0, 0, -10));
            CatlikeCoding.TextBox.TextBox text = effecter.GetComponent<CatlikeCoding.TextBox.TextBox>();

            // Shows the current combo and then increments it. After a move attack resets combo to
            // 1, the first special shows Combo 1 and leaves 2.
            text.SetText("<outline>Combo " + combo++);
            text.RenderText();


            GameController.Shared.State = GAME_STATE.BlockProcess;
        }
        else
        {
            GameController.Shared.State = GAME_STATE.AttackPhase;
        }
    }

    /// <summary>
    /// Combo counter shown on special-block effects; it keeps its value between runs.
    /// </summary>
    int combo = 1;
    
    /// <summary>
    /// 블럭의 상태들을 검사하여 (결과물을 반환)
    /// </summary>
    /// <returns></returns>
    public bool IsBlockReady()
    {
        // Scans the grid row by row and returns false at the first animating block; empty cells
        // are skipped.
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                var block = blockList[i, j];
                if(block != null)
                {
                    if (block.BlockState == BLOCK_STATE.Animate)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Init
    /// </summary>
	public void Init()
    { }

	#region Create New Block
    
    /// <summary>
    /// 블럭 리셋
    /// </summary>
    public void Reset()
    {
        // Disposes every grid block; hero blocks also dispose their upper-side unit and destroy
        // its object.
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                if (blockList[i, j] != null)
                {
                    if (blockList[i, j].BlockType == BLOCK_TYPE.Hero)
                    {
                        (blockList[i, j] as HeroBlock).upperSideUnit.Dispose();

                        ResourceManager.Shared.DestroyObj((blockList[i, j] as HeroBlock).upperSideUnit.gameObject);
                        blockList[i, j].Dispose();
                    }
                    else
                    {
                        blockList[i, j].Dispose();
                    }

                    // The cell is cleared so CreateBlockList refills it.
                    blockList[i, j] = null;
                }
            }
        }

        for (int i = 0; i < preselectBlockList.Count; i++)
        {
            preselectBlockList[i].Dispose();
            preselectBlockList[i] = null;
        }

        // The queue is rebuilt before the grid, because CreateBlockList draws from it.
        preselectBlockList.Clear();
        SetPreselectList();


        CreateBlockList();

        // Shuffle also switches the game state to BlockAnimate.
        blockList.Shuffle();
    }

    /// <summary>
    /// 히어로블럭 설정
    /// </summary>
    public void SetHeroBlock()
    {
        // 블럭 생성.
        HeroBlock block = ResourceManager.Shared.CreateBlock_Hero() as HeroBlock;


        // 램덤 위치 설정.
        int row = UnityEngine.Random.Range(0, GlobalConstants.kROW);
        int column = UnityEngine.Random.Range(0, GlobalConstants.kCOLUMN);
        // Starts at y 150, with x taken from the row like every new block.
        block.Position = new Vector3(GlobalConstants.kBLOCK_INTERVAL * row, 150);

        block.Assign(row, column);

        // Hero data comes from the player's selected unit ID.
        HeroData heroData = GameData.Shared.GetData<HeroData>(UserData.Shared.UnitID);

        block.Init(heroData);

        BattleManager.Shared.hero = block;

        // The block in the chosen cell is disposed first; Remove does not clear the cell, and the
        // assignment below replaces it.
        blockList.Remove(blockList[row, column]);

        blockList[row, column] = block;


        // 유닛 연결
        InGameUIManager.Shared.ConnectHero(block.upperSideUnit);

        GameController.Shared.HeroGuide.Init(block);
    }

    public void SetEnemyBlock(int level, string enemy_id)
    {
        // 블럭 생성.
        HeroBlock block = ResourceManager.Shared.CreateBlock_Hero() as HeroBlock;

        // 램덤 위치 설정.
        int row = UnityEngine.Random.Range(0, GlobalConstants.kROW);
        int column = UnityEngine.Random.Range(0, GlobalConstants.kCOLUMN);
        // On a clash with the player's hero, both axes move one cell toward the middle, so the
        // enemy ends up diagonally adjacent. For example, a roll of (0,0) on the hero becomes
        // (1,1), while a row at or past the middle steps back by one.
        if(BattleManager.Shared.hero.Row == row && BattleManager.Shared.hero.Column == column)
        {
            // 위치 보정.
            row = (row < GlobalConstants.kROW * 0.5f) ? row + 1 : row - 1;
            column = (column < GlobalConstants.kCOLUMN * 0.5f) ? column + 1 : column - 1;
        }
        
        block.Position = new Vector3(GlobalConstants.kBLOCK_INTERVAL * row, 150);

        block.Assign(row, column);


        HeroData heroData = GameData.Shared.GetData<HeroData>(enemy_id);

        block.Init(heroData);
        (block.upperSideUnit as MonsterUnit).SetLevel(level);
        BattleManager.Shared.enemy = block;

        Debug.Log(" Init monster : " + heroData.id);

        blockList.Remove(blockList[row, column]);

        blockList[row, column] = block;

        // The enemy AI is bound to the new block.
        GameController.Shared.EnemyAIController.Init(block);

        

    }

	/// <summary>
	/// 블럭 생성.
	/// </summary>
	public void CreateBlockList()
    {
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                // Only empty cells are filled, so existing blocks and heroes stay where they are.
                if (blockList[i, j] == null)
                {
                    blockList[i, j] = CreateBlock(i, j);
                }
            }
        }
    }

    /// <summary>
    /// 블럭 공간을 만들어 소팅후, 재 생성.
    /// </summary>
    public void SortBlock()
    {
        // Within each row, blocks move toward the highest column index, and new blocks fill the
        // freed low indices.
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            int count = 0;
            // Scans from the last column down, counting empty cells; the first block found below a
            // gap moves up by that count, and the scan restarts.
            for (int j = GlobalConstants.kCOLUMN - 1; j >= 0; j--)
            {
                if (blockList[i, j] == null)
                {
                    count++;
                }
                else
                {
                    if (count > 0)
                    {
                        blockList[i, j + count] = blockList[i, j];
                        blockList[i, j] = null;
                        blockList[i, j + count].Assign(i, j + count);

                        // The for loop's j-- makes the next check kCOLUMN − 2, which is fine
                        // because the top cell is already filled by then. With four columns [A,
                        // null, B, null], B moves to 3, then A moves to 2.
                        j = GlobalConstants.kCOLUMN - 1;
                        count = 0;
                    }
                }
            }

            // The remaining count is the number of empty low cells, 0..count−1, which are filled
            // from count−1 down; the example ends as [new, new, A, B].
            if (count > 0)
            {
                for (int j = count - 1; j >= 0; j--)
                {
                    blockList[i, j] = CreateBlock(i, j);
                }
            }
        }
    }

    public Block CreateBlock(int row, int column)
    {
        // Every block made here takes the front of the preselect queue, which may trigger a
        // refill.
        Block block = GetPreselectBlock();

        // 튜토리얼 연출
        if (block.BlockType == BLOCK_TYPE.Special &&
            !UserData.Shared.IsView(VIEW_TUTORIAL.Special_Block) &&
            !UITutorial4.tutorial4View)
        {
            UITutorial4.tutorial4View = true;
        }

        // Spawned at y 150 with x taken from the row; Assign records the grid coordinates.
        block.Position = new Vector3(GlobalConstants.kBLOCK_INTERVAL * row, 150);
        block.Assign(row, column);

        return block;
    }

    #endregion
}

#region class BlockArray : IEnumerable, IEnumerable<Block>

/// <summary>
/// 블럭 행렬
/// </summary>
public class BlockArray : IEnumerable, IEnumerable<Block>
{
    /// <summary>
    /// Last pair passed to Swap, kept for UndoSwap.
    /// </summary>
    Block backupG1;
    Block backupG2;
    /// <summary>
    /// Indexed [row, column] with kROW × kCOLUMN cells, any of which may be null.
    /// </summary>
    Block[,] blocks = new Block[GlobalConstants.kROW, GlobalConstants.kCOLUMN];

    public Block this[int row, int column]
    {
        get
        {
            // Out-of-range access logs the row and column and rethrows the same exception.
            try
            {
                return blocks[row, column];

            }
            catch (System.Exception)
            {
                Debug.LogError(row + "   " + column);
                throw;
            }
        }
        set
        {
            blocks[row, column] = value;
        }
    }

    /// <summary>
    /// IEnumerable 해제.
    /// 
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// 블럭 순서 알고리즘
    /// </summary>
    /// <returns></returns>
    public IEnumerator<Block> GetEnumerator()
    {
        // Row-major order that also yields null cells, so callers receive nulls.
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                yield return blocks[i, j];
            }
        }
    }

    /// <summary>
    /// 선택된 블럭 리스트 처리.
    /// </summary>
    /// <param name="list"></param>
    public void Process(List<Block> process_list)
    {
        foreach (var item in process_list)
        {
            Process(item);
        }
    }

    /// <summary>
    /// 블럭의 연산
    /// </summary>
    /// <param name="item"></param>
	public void Process(Block item)
	{
		// Delegates to the block's own Process.
		item.Process();
	}

	/// <summary>
	/// 블럭 삭제
	/// </summary>
	/// <param name="list"></param>
	public void Remove(List<Block> remove_list)
    {
        foreach (var item in remove_list)
        {
            Remove(item);
        }
    }

    /// <summary>
    /// 블럭 상태 해제
    /// </summary>
    /// <param name="item"></param>
	public void Remove(Block item)
    {
        // 블럭이 없다면 무시.
        if (item == null) return;

        // 블럭 해제.
        item.Dispose();
    }

    /// <summary>
    /// 블럭 한도우 스왑
    /// </summary>
    /// <param name="g1_block"></param>
    /// <param name="g2_block"></param>
    public void Swap(Block g1_block, Block g2_block)
	{
		// The pair is recorded so UndoSwap can pass it to Swap again.
		backupG1 = g1_block;
		backupG2 = g2_block;

		int row1 = g1_block.Row;
		int column1 = g1_block.Column;

		int row2 = g2_block.Row;
		int column2 = g2_block.Column;

		// Cells are exchanged at the coordinates read above; SwapColumnRow then exchanges Row and
		// Column so each block's fields match its new cell.
		Block temp1 = blocks[row1, column1];
		blocks[row1, column1] = blocks[row2, column2];
		blocks[row2, column2] = temp1;

		SwapColumnRow(g1_block, g2_block);
    }
    
    /// <summary>
    /// Each cell is swapped with a random cell at the same or a later row and the same or a later
    /// column. Integer Random.Range excludes its upper bound, so picks stay in range. Swap reads
    /// Row from both blocks, so every cell must hold a block.
    /// </summary>
    public void Shuffle()
    {
        for (int i = 0; i < GlobalConstants.kROW; i++)
        {
            for (int j = 0; j < GlobalConstants.kCOLUMN; j++)
            {
                int row = UnityEngine.Random.Range(i, GlobalConstants.kROW);
                int column = UnityEngine.Random.Range(j, GlobalConstants.kCOLUMN);

                Swap(blocks[i, j], blocks[row, column]);
            }
        }

        GameController.Shared.State = GAME_STATE.BlockAnimate;
    }

	public void UndoSwap()
	{
		// Throws if Swap has never run on this array.
		if (backupG1 == null || backupG2 == null)
			throw new Exception("Backup is null");

		// Swapping the same pair again restores it; the backups still hold that pair, so a second
		// UndoSwap swaps it back once more.
		Swap(backupG1, backupG2);
	}

	/// <summary>
	/// Exchanges only the blocks' Row and Column fields and leaves the grid untouched.
	/// </summary>
	public void SwapColumnRow(Block a, Block b)
	{
		int row = a.Row;
		a.Row = b.Row;
		b.Row = row;

		int column = a.Column;
		a.Column = b.Column;
		b.Column = column;
    }
}
#endregion
