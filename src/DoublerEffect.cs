/*
 * Controls a doubler mark on a block: New instantiates the prefab through ResourceManager and
 * parents it to the owner block, and the other members show, hide, play, scale or tint that one
 * sprite.
 */
using UnityEngine;

public class DoublerEffect : MonoBehaviour
{
	[SerializeField] private tk2dSprite sprite = null;
	[SerializeField] private tk2dSpriteAnimator anim = null;

	public static DoublerEffect New(Block owner)
	{
		GameObject obj = ResourceManager.Shared.InstantiateObj("Prefab/DoublerEffect");
		DoublerEffect script = obj.GetComponent<DoublerEffect>();
		script.transform.parent = owner.transform;
		// With z at -1 the mark sits on the block's centre, one unit nearer the camera than the
		// block.
		script.transform.localPosition = new Vector3(0f, 0f, -1f);
		return script;
	}

	public bool Enabled
	{
		set
		{
			gameObject.SetActive(value);
		}
	}

	public void PlayAnim()
	{
		anim.Play();
	}

	public void SetScale(Vector3 scale)
	{
		sprite.scale = scale;
	}

	public void SetColor(Color c)
	{
		sprite.color = c;
	}
}
