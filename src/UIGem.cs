/*
 * Shows a gem reward: the particle count and the "+amount" label both use the passed value, a
 * sound plays, and the object destroys itself after three seconds.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class UIGem : MonoBehaviour
{
	[SerializeField] private ParticleSystem particleEffect;
	[SerializeField] private TextBox txt_gem;

	public void SetGemEffect(int MaxParticle)
	{
		SoundManager.Shared.PlaySFX(SoundConstants.kSFX_IAP_BUY);
		particleEffect.maxParticles = MaxParticle;
		particleEffect.Play();

		txt_gem.SetText("<outline>+" + MaxParticle + "</>");
		txt_gem.RenderText();

		Invoke("EXIT", 3f);
	}

	public void EXIT()
	{
		Destroy(gameObject);
	}
}
