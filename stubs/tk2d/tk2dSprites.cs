// Stand-in for 2D Toolkit's sprites: a blank placeholder that keeps its sprite name, colour, scale and dimensions.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName;           // host-facing: the shown sprite, set by the player and by SetSprite
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void SetSprite(string name) { spriteName = name; }

	// The placeholder is a 100 x 100 box around the origin, in local space, times scale.
	public virtual Bounds GetBounds() { return BoxBounds(100f, 100f); }

	protected Bounds BoxBounds(float w, float h)
	{
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(w * scale.x), Mathf.Abs(h * scale.y), 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(100f, 100f);

	public override Bounds GetBounds() { return BoxBounds(dimensions.x, dimensions.y); }
}
