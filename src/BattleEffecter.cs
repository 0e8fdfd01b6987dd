/*
 * Spawns a named effect prefab under a parent, plays it, then reports completion and destroys the
 * object. Init picks one playback mode by priority: the sprite animation first, then the tweeners,
 * then the particle system timed by its duration. Each mode ends in OnEndEffect, which fires
 * OnFinish at most once before destroying the object.
 */
using UnityEngine;

public class BattleEffecter : MonoBehaviour {

	[SerializeField] private tk2dSpriteAnimator tk2dAnim;
	[SerializeField] private UITweener[] tweenerList;
	[SerializeField] private ParticleSystem particle;

	public VoidDelegate OnFinish;

	//////////////////////////////////////////////////////
	#region factory func.
	public ParticleSystem particleSystem { get { return particle; } }

	public static BattleEffecter New(string name, Transform parent, Vector3 pos) {
		GameObject obj = ResourceManager.Shared.InstantiateObj("Prefab/Effect/" + name);
		BattleEffecter script = obj.GetComponent<BattleEffecter>();
		script.Init();
		script.transform.parent = parent;
		script.transform.localPosition = pos;
		return script;
	}

	#endregion

	//////////////////////////////////////////////////////
	#region logic func.

	public void Init() {
		if (tk2dAnim != null) {
			tk2dAnim.AnimationCompleted = OnAnimationComplete;
			tk2dAnim.Play();
		} else if (tweenerList.Length > 0) {
            // Only the first tweener's finish triggers the end, whatever the durations of the
            // others.
            tweenerList[0].SetOnFinished(() => {
				OnEndEffect();
			});

			foreach (UITweener tweener in tweenerList) {
				tweener.ResetToBeginning();
				tweener.PlayForward();
            }
		} else if (particle != null) {
			particle.Play();
			// Invoke finds the method by its name string, so renaming OnParticleEnd silently stops
			// the effect from ending.
			Invoke("OnParticleEnd", particle.duration);
		}
	}

	private void OnParticleEnd() {
		OnEndEffect();
	}

	private void OnAnimationComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		OnEndEffect();
	}

	public void OnEndEffect() {
		if (OnFinish != null) {
			OnFinish();
			// Clearing the delegate means a repeated end call will not notify the listener twice.
			OnFinish = null;
		}
        ResourceManager.Shared.DestroyObj(gameObject);
	}

	#endregion
}
