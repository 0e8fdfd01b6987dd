/*
 * Shows this object and plays its sprite animation in a loop, turning it 90 degrees further about
 * Z after each completed cycle.
 */
using UnityEngine;

public class CurrentHeroBlockAnim : MonoBehaviour 
{
	public tk2dSpriteAnimator animator = null;
	public float z_r = 0f;

	public void On()
	{
		if (animator == null)
		{
			animator = this.GetComponent<tk2dSpriteAnimator>();
		}

		this.gameObject.SetActive(true);
		animator.Play();
		animator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1,tk2dSpriteAnimationClip arg2) { 
			animator.Play();
			// The angle steps 90, 180, 270, then reaching 360 resets it to 0.
			z_r += 90f;
			if (z_r >= 360f)
			{
				z_r = 0f;
			}
			transform.rotation = Quaternion.Euler (0f, 0f, z_r);
		};
	}
	public void Off()
	{
		this.gameObject.SetActive(false);
	}
}
