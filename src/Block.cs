/*
 * Holds one puzzle block's type, grid cell, sprite and collider, and each frame slides it toward
 * the position derived from its row and column while fading its tint toward white or gray.
 * Selection code shrinks it with AddList, draws a link toward a neighbouring block with
 * ConnectLine, and restores it with RemoveList. Every size change goes through the Scale setter,
 * which keeps the sprite, the doubler effect and the collider in step. Dispose clears its slot in
 * BlockManager's grid and destroys the object, either at once or after a burst effect finishes. A
 * row or column of -10 marks a block that is off the grid.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
	protected Color 	defaultColor = Color.white;
	protected Color 	grayOutColor = new Color(0.4f, 0.4f, 0.4f);

	protected BLOCK_STATE blockState = BLOCK_STATE.Ready;
	protected bool		  isSelectType = true;
	[SerializeField] public 	tk2dSprite	  sprite = null;
	[SerializeField] protected tk2dSlicedSprite lineSprite = null;

	protected BLOCK_TYPE blockType = BLOCK_TYPE.Block1;

	/// <summary>
	/// -10 is the off-grid marker: Update treats any negative row or column as outside the grid,
	/// and Dispose resets both to it.
	/// </summary>
	[SerializeField] protected int row = -10;
	[SerializeField] protected int column = -10;
	[SerializeField] protected BoxCollider colliderRef = null;
	[SerializeField] protected Transform cachedTransform = null;

	[SerializeField]	private DoublerEffect doubler = null;

	private bool 	isDoubler = false;
	private	bool	visualDoubler = false;

	/// <summary>
	/// Lerp factor for the tint fade; it grows by 2 per second and is reset to 0 by the
	/// IsSelectType setter so each new fade starts over.
	/// </summary>
	protected 	float colorDelta = 0f;

	/// <summary>
	/// Non-null while a delayed-dispose effect plays; Update returns early for that whole time.
	/// </summary>
	private 	BattleEffecter 	bang = null;

	/// <summary>
	/// Collider edge length per unit of sprite scale, e.g. 70 * 0.6 gives 42.
	/// </summary>
	private 	float	scaleValue = 70f;

	private		float	speed = 300f;

	/// <summary>
	/// Added to the remaining distance in Update so the move speed never falls to zero near the
	/// target.
	/// </summary>
	public float minimumSpeed = GlobalConstants.kBLOCK_MINIMUM_SPEED;

	public bool IsDoubler
	{
		get
		{
			return isDoubler;
		}

		set
		{
			// The effect is created lazily, and SetDoubler also starts its animation.
			if (doubler == null)
			{
				SetDoubler();
			}

			doubler.Enabled = value;
			isDoubler = value;
		}
	}

	public bool VisualDoubler
	{
		get
		{
			return visualDoubler || IsDoubler;
		}

		set
		{
			if (doubler == null)
			{
				SetDoubler();
			}

			// Keeps the effect visible while the real doubler flag is still on.
			doubler.Enabled = value || IsDoubler;

			visualDoubler = value;
			// Reapplies the current scale so the doubler effect and the collider match the sprite.
			Scale = Scale;
		}
	}

	public BLOCK_STATE BlockState
	{
		get
		{
			return blockState;
		}
	}

	public bool IsSelectType
	{
		get
		{
			return isSelectType;
		}

		set
		{
			colorDelta = 0f;
			isSelectType = value;
		}
	}

	public int Row
	{
		get
		{
			return row;
		}

		set
		{
			row = value;
		}
	}

	public int Column
	{
		get
		{
			return column;
		}

		set
		{
			column = value;
		}
	}

	public BoxCollider ColliderRef
	{
		get
		{
			if (colliderRef == null)
			{
				colliderRef = GetComponent<BoxCollider>();
			}

			return colliderRef;
		}
	}

	public BLOCK_TYPE BlockType
	{
		get
		{
			return blockType;
		}
	}

	public Vector3 Position
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			return cachedTransform.localPosition;
		}

		set
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			cachedTransform.localPosition = value;
		}
	}

	public virtual Vector3 Scale
	{
		get
		{
			return sprite.scale;
		}

		set
		{
			// The sprite must be set first because SetCollider reads Scale back.
			sprite.scale = value;

			if (doubler != null)
			{
				doubler.SetScale(value);
			}

			SetCollider();
		}
	}

	public void Dispose(bool on_effecter_finish)
	{
		// True hides the sprite and keeps the object until the burst effect ends; false destroys
		// it immediately. Both paths play the sound and spawn a type-specific image effect plus a
		// particle burst tinted with GetBlockColor.
		if (on_effecter_finish)
		{
			SoundManager.Shared.PlaySFX(SoundConstants.kSFX_BLOCK_BANG);
			
			switch (blockType)
			{
				case BLOCK_TYPE.Block2:
					bang = BattleEffecter.New("EffecterImg2", cachedTransform.parent, this.Position);
					break;

				case BLOCK_TYPE.Block3:
					bang = BattleEffecter.New("EffecterImg3", cachedTransform.parent, this.Position);
					break;

				default:
					bang = BattleEffecter.New("EffecterImg", cachedTransform.parent, this.Position);
					break;
			}
			
			BattleEffecter particle = BattleEffecter.New("Particle_Bang", cachedTransform.parent, this.Position);
			particle.particleSystem.startColor = GetBlockColor();
			
			blockState = BLOCK_STATE.Animate;
			
			sprite.gameObject.SetActive(false);

			IsDoubler = false;
			
			VisualDoubler = false;
			
			if (lineSprite != null)
			{
				lineSprite.gameObject.SetActive(false);
			}

			// Runs when the effect finishes; the parameterless Dispose then clears the grid slot
			// and destroys the object.
			bang.OnFinish = () =>
			{
				blockState = BLOCK_STATE.Animate;
				this.Dispose();
				bang = null;
			};
		}
		else
		{
			SoundManager.Shared.PlaySFX(SoundConstants.kSFX_BLOCK_BANG);
			
			switch (blockType)
			{
				case BLOCK_TYPE.Block2:
					BattleEffecter.New("EffecterImg2", cachedTransform.parent, this.Position);
					break;

				case BLOCK_TYPE.Block3:
					BattleEffecter.New("EffecterImg3", cachedTransform.parent, this.Position);
					break;

				default:
					BattleEffecter.New("EffecterImg", cachedTransform.parent, this.Position);
					break;
			}
			
			BattleEffecter particle = BattleEffecter.New("Particle_Bang", cachedTransform.parent, this.Position);
			particle.particleSystem.startColor = GetBlockColor();
			
			this.Dispose();
		}
	}

	public virtual void Dispose()
	{
		IsDoubler = false;
		VisualDoubler = false;

		if (lineSprite != null)
		{
			lineSprite.gameObject.SetActive(false);
		}

		// Only in-range cells are cleared, so blocks still at -10 leave the grid untouched.
		if( (row >= 0) && (row < GlobalConstants.kROW) && (column >= 0) && (column < GlobalConstants.kCOLUMN) )
		{
			BlockManager.Shared.BlockList[row, column] = null;
		}
		
		// Restores the sprite's visibility and stops any animation before the object is handed to
		// ResourceManager.
		sprite.gameObject.SetActive(true);
		
		tk2dSpriteAnimator spriteAnimator = sprite.GetComponent<tk2dSpriteAnimator>();
		if(spriteAnimator)
		{
			spriteAnimator.enabled = false;
			spriteAnimator.Stop();
		}
		
		row = -10;
		column = -10;
		
		ResourceManager.Shared.DestroyObj(this.gameObject);
	}

	public Color GetBlockColor()
	{
		// Block1 and any type without a case stay white.
		Color result = Color.white;

		switch (blockType)
		{
			case BLOCK_TYPE.Block1:
				break;

			case BLOCK_TYPE.Block2:
				result = Util.FromRGBA255(224, 111, 139, 255);
				break;

			case BLOCK_TYPE.Block3:
				result = Util.FromRGBA255(247, 226, 107, 255);
				break;

			case BLOCK_TYPE.Block4:
				result = Util.FromRGBA255(117, 236, 242, 255);
				break;

			case BLOCK_TYPE.Block5:
				result = Util.FromRGBA255(241, 43, 43, 255);
				break;
		}

		return result;
	}

	public virtual void Process()
	{
		// Skips repeat calls while the state is still Processed.
		if (blockState == BLOCK_STATE.Processed)
		{
			return;
		}

		BattleManager.Shared.ProcessBlock(BlockManager.Shared.attacker, BlockManager.Shared.target, this, 1);

		blockState = BLOCK_STATE.Processed;
	}

	public virtual void InPreselect()
	{
		// Preselected blocks are shown at 0.3 scale.
		Scale = Vector3.one * 0.3f;
	}

	public virtual void Assign(int r, int c)
	{
		row = r;
		column = c;

		Scale = Vector3.one;
	}

	public virtual void Init(BLOCK_TYPE type)
	{
		blockType = type;

		sprite.SetSprite(GetBlockSprite());
	}

	public void ChangeBlock(BLOCK_TYPE type)
	{
		blockType = type;
		sprite.SetSprite(GetBlockSprite());
		
		if (type != BLOCK_TYPE.Block3)
		{
			// Only Block3 animates; GetBlockSprite starts its animator, so every other type stops
			// it here.
			tk2dSpriteAnimator spriteAnimator = sprite.GetComponent<tk2dSpriteAnimator>();
			if(spriteAnimator)
			{
				spriteAnimator.enabled = false;
				spriteAnimator.Stop();
			}
		}
		
		// The doubler is kept only for Block4 and Block5.
		if (type != BLOCK_TYPE.Block4 && type != BLOCK_TYPE.Block5)
		{
			IsDoubler = false;
		}
	}

	public Vector3 GetArrayPosition()
	{
		// Row maps to x and column to negative y, e.g. row 2, column 3 gives (2*interval,
		// -3*interval).
		return new Vector3(GlobalConstants.kBLOCK_INTERVAL * row, -GlobalConstants.kBLOCK_INTERVAL * column);
	}

	public virtual void Init()
	{
		// Gives Block2 20%, Block3 20%, Block4 30% and Block5 30%, e.g. 0.55 picks Block4;
		// Random.Range can return exactly 1, which leaves blockType unchanged, and Block1 is never
		// chosen.
		float rand = UnityEngine.Random.Range(0f, 1f);

		if (rand < 0.2f)
		{
			blockType = BLOCK_TYPE.Block2;
		}
		else if (rand < 0.4f)
		{
			blockType = BLOCK_TYPE.Block3;
		}
		else if (rand < 0.7f)
		{
			blockType = BLOCK_TYPE.Block4;	
		}
		else if (rand < 1f)
		{
			blockType = BLOCK_TYPE.Block5;
		}

		Init(blockType);
	}

	public virtual string GetBlockSprite()
	{
		switch (blockType)
		{
			case BLOCK_TYPE.Block1:
				return "block1";

			case BLOCK_TYPE.Block2:
				return "block2";

			case BLOCK_TYPE.Block3:
				// Side effect: asking for the Block3 sprite enables and plays the animator.
				tk2dSpriteAnimator spriteAnimator = sprite.GetComponent<tk2dSpriteAnimator>();
				if(spriteAnimator)
				{
					spriteAnimator.enabled = true;
					spriteAnimator.Play();
				}
				return "block3";

			case BLOCK_TYPE.Block4:
				return "block4";

			case BLOCK_TYPE.Block5:
				return "block5";

			case BLOCK_TYPE.Hero:
				return "hero";

		}

		// Types without a case, such as Special, get null.
		return null;
	}

	public virtual void ConnectLine(Block block)
	{
		if (lineSprite == null)
		{
			lineSprite = ResourceManager.Shared.CreateLine();
		}

		lineSprite.gameObject.SetActive(true);
		lineSprite.transform.parent = cachedTransform;

		int r = block.row - row;
		int c = block.column - column;

		// top
		if (r == -1 && c == 0)
		{
			lineSprite.dimensions = new Vector2(19, 3);
			lineSprite.transform.localPosition = new Vector3(0, -3f, -2f);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}
		// top-right
		else if (r == -1 && c == 1)
		{
			lineSprite.dimensions = new Vector2(27, 3);
			lineSprite.transform.localPosition = new Vector3(0, -3f, -2f);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
		}
		// right
		else if (r == 0 && c == 1)
		{
			lineSprite.dimensions = new Vector2(19, 3);
			lineSprite.transform.localPosition = new Vector3(3f, -3f, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
		}
		// right-bottom
		else if (r == 1 && c == 1)
		{
			lineSprite.dimensions = new Vector2(27, 3);
			lineSprite.transform.localPosition = new Vector3(0, 3f, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 135));
		}
		// bottom
		else if (r == 1 && c == 0)
		{
			lineSprite.dimensions = new Vector2(19, 3);
			lineSprite.transform.localPosition = new Vector3(-3f, 3f, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
		}
		// bottom-left
		else if (r == 1 && c == -1)
		{
			lineSprite.dimensions = new Vector2(27, 3);
			lineSprite.transform.localPosition = new Vector3(-3f, 0f, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 225));
		}
		// left
		else if (r == 0 && c == -1)
		{
			lineSprite.dimensions = new Vector2(19, 3);
			lineSprite.transform.localPosition = new Vector3(-3f, -3f, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
		}
		// left-top
		else if (r == -1 && c == -1)
		{
			lineSprite.dimensions = new Vector2(27, 3);
			lineSprite.transform.localPosition = new Vector3(3f, -6, -2);
			lineSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 315));
		}
	}

	// -1은 저장된 scale_value로 하겠다는 뜻 (기본값)
	public void SetCollider(float scale_value = -1f)
	{
		// A negative argument reuses the stored value, while a non-negative one is saved for later
		// calls.
		if (scale_value < 0)
		{
			scale_value = this.scaleValue;
		}
		else
		{
			this.scaleValue = scale_value;
		}
		
		// Scale.x sets both sides, so the collider is always square, e.g. 70 at scale 1.
		ColliderRef.size = new Vector3(scaleValue * Scale.x, scaleValue * Scale.x, 1f);
	}

	public void SetDoubler()
	{
		doubler = DoublerEffect.New(this);
		doubler.PlayAnim();
	}

	public virtual void AddList()
	{
		// Blocks in the selection list are shown at 0.6 scale.
		Scale = Vector3.one * 0.6f;
	}

	public virtual void RemoveList()
	{
		if (lineSprite != null)
		{
			lineSprite.gameObject.SetActive(false);
		}

		// Clears only the visual highlight; if IsDoubler is set, the effect stays on.
		VisualDoubler = false;
		Scale = Vector3.one;
	}

	public virtual bool CheckSameBlock(Block block)
	{
		// A Special argument matches any type, but a Special caller matches only Special, so the
		// check is not symmetric.
		return blockType == block.BlockType || block.BlockType == BLOCK_TYPE.Special;
	}

	public virtual bool IsNeighborBlock(Block block)
	{
		int rowDiff	= Mathf.Abs(block.row - this.row);
		int colDiff = Mathf.Abs(block.column - this.column);

		// Diagonal cells and the block itself count, e.g. (2,2) and (3,3) differ by 1 and 1 and
		// return true.
		return (rowDiff < 2 && colDiff < 2);
	}

	protected virtual void Update()
	{
		// 폭발중이면
		if (bang != null)
		{
			return;
		}

		if (column < 0 || row < 0)
		{
			// Off-grid blocks that are not Ready become ContainPreselect with a 1x1 collider;
			// Ready ones are left alone.
			if (blockState != BLOCK_STATE.Ready)
			{
				blockState = BLOCK_STATE.ContainPreselect;
				ColliderRef.size = new Vector3(1f, 1f, 1);
			}

			return;
		}
		else
		{
			Vector3 arrayPosition = GetArrayPosition();
			if (arrayPosition != Position)
			{
				// Farther blocks move faster, e.g. a distance of 100 moves by (100 + minimumSpeed)
				// * deltaTime this frame.
				speed = (Vector3.Distance(Position, arrayPosition)) + minimumSpeed;
				Position = Vector3.MoveTowards(Position, arrayPosition, speed * Time.deltaTime);
				blockState = BLOCK_STATE.Animate;
			}
			else
			{
				blockState = BLOCK_STATE.Ready;
			}
		}

		if (sprite.color != CurrentColor())
		{
			// SetColor로 적용하면 색상이 변하지 않아서 sprite.color로 값을 변경해준다.
			Color result = Color.Lerp(sprite.color, CurrentColor(), colorDelta);
			sprite.color = result;
			
			// From a reset at 0, the factor reaches 1 after about half a second, and the Lerp then
			// lands on the target.
			colorDelta += Time.deltaTime * 2f;

			if (doubler != null)
			{
				doubler.SetColor(result);
			}
		}
	}

	protected virtual Color CurrentColor()
	{
		// Selectable blocks use the default white; the rest fade to gray.
		if (isSelectType)
		{
			return defaultColor;
		}
		else
		{
			return grayOutColor;
		}
	}

	public override string ToString()
	{
		return string.Format ("[Block: BlockState={0}, Column={1}, Row={2}, ColliderRef={3}, BlockType={4}, Position={5}]", BlockState, Column, Row, ColliderRef, BlockType, Position);
	}
}
