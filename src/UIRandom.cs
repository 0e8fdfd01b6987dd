/*
 * Shows a hero reveal. SetRandom plays the purchase sound, sets the hero's sprite and outlined
 * localized name, and starts the colour tween, and OK destroys the window.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

public class UIRandom : MonoBehaviour
{
    [SerializeField] tk2dSprite randomHero;
    [SerializeField] TextBox randomHeroName;
    [SerializeField] UITweener tweenColor;

    public void SetRandom(HeroUnit hero) {
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_IAP_BUY);
        randomHero.SetSprite(hero.Data.spriteName);
        randomHeroName.SetText("<outline>" + TextData.GetCurrentLocaleText(hero.Data.name) + "</>");
        randomHeroName.RenderText();

        tweenColor.Play();
    }

    public void OnOKClick() {
        Destroy(gameObject);
    }
}
