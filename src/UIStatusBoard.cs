/*
 * Shows one unit's name, attack, block ratios, owned item and skills, and health. SetStatusBoard
 * stores the unit and then runs SetUnitStatus and SetUnitHpProgressbar. Both read only the stored
 * unit, can be called again to refresh the display, and log an error and return when no unit is
 * stored. Optional parts such as the portrait, the slot sprites and the item slot are skipped when
 * not assigned, so boards with different layouts share this script.
 */
using UnityEngine;
using TextBox = CatlikeCoding.TextBox;

/// <summary>
/// 유닛 정보를 보여주는 클래스이다.
/// </summary>
public class UIStatusBoard : MonoBehaviour
{
    [SerializeField]
    private tk2dUIProgressBar progressHp;
    [SerializeField]
    private TextBox.TextBox txtHp;
    [SerializeField]
    public tk2dSprite character;
    [SerializeField]
    private TextBox.TextBox unitName;
    [SerializeField]
    private TextBox.TextBox atk;
    [SerializeField]
    private TextBox.TextBox block4;
    [SerializeField]
    private TextBox.TextBox block5;
    [SerializeField]
    private TextBox.TextBox block2;
    [SerializeField]
    private TextBox.TextBox block3;

    [SerializeField]
    private tk2dBaseSprite slotItem;
    [SerializeField]
    private tk2dBaseSprite slotSkill;
    [SerializeField]
    private tk2dBaseSprite slotSkill2_Locked;
    [SerializeField]
    private tk2dBaseSprite slotSkill2;

    [SerializeField]
    private GameObject itemSlot;
    [SerializeField]
    private tk2dSprite item;

    /// <summary>
    /// Set only by SetStatusBoard; ItemClicked also reads it.
    /// </summary>
    BaseUnit unit;

    public void SetStatusBoard(BaseUnit battle_Unit)
    {
        unit = battle_Unit;
        SetUnitStatus();
        SetUnitHpProgressbar();
    }


    public void SetUnitStatus()
    {
        if (unit == null)
        {
            Debug.LogError("BaseUnit is null");
            return;
        }

        if(character != null)
        {
            character.SetSprite(unit.Data.spriteName);

            var charBound = character.GetBounds();
            // Scale defaults to 1.3. When the height exceeds 100 it becomes 100 / height;
            // otherwise, when the width does, it becomes 100 / width. Height is checked first, so
            // a sprite 300 wide and 200 high gets 0.5 and ends up 150 wide.
            float max = 1.3f;
            if (charBound.size.y > 100f)
            {
                max = 100f / charBound.size.y;
            }
            else if(charBound.size.x > 100f)
            {
                max = 100f / charBound.size.x;
            }
            character.transform.localScale = Vector3.one * max;

            // Lowers the portrait by half its bound height times the scale; for example, height
            // 200 at scale 0.5 puts it at y = -50, with z -1.
            character.transform.localPosition = new Vector3(0f, -character.GetBounds().size.y * 0.5f * max, -1f);
        }

        unitName.SetText("<outline>" + TextData.GetCurrentLocaleText(unit.Data.name) + "</>");
        unitName.RenderText();

        atk.SetText(unit.Attack.ToString());
        atk.RenderText();

        block4.SetText(unit.GetBlockRatio(BLOCK_TYPE.Block4).ToString());
        block4.RenderText();
        block5.SetText(unit.GetBlockRatio(BLOCK_TYPE.Block5).ToString());
        block5.RenderText();

        block2.SetText(unit.GetBlockRatio(BLOCK_TYPE.Block2).ToString());
        block2.RenderText();
        block3.SetText(unit.GetBlockRatio(BLOCK_TYPE.Block3).ToString());
        block3.RenderText();

        // Slot sprites are handled only when both the item slot and the skill slot are assigned.
        // An empty item or skill hides its slot.
        if(slotItem != null && slotSkill != null)
        {
            if(unit.OwnItem != null)
            {
                slotItem.gameObject.SetActive(true);
                slotItem.SetSprite(unit.OwnItem.SpriteName);
            }
            else
            {
                slotItem.gameObject.SetActive(false);
            }
            if(unit.OwnSkill != null)
            {
                slotSkill.gameObject.SetActive(true);
                slotSkill.SetSprite(unit.OwnSkill.SpriteName);
            }
            else
            {
                slotSkill.gameObject.SetActive(false);
            }

            // The second skill slot stays locked until the skill slot upgrade is owned. After that
            // it shows the upgrade skill, or hides when there is none.
            if(UserData.Shared.GetUpgradeCount(GlobalConstants.kUPGRADE_SKILL_SLOT) == 0)
            {
                slotSkill2_Locked.gameObject.SetActive(true);
                slotSkill2.gameObject.SetActive(false);
            }
            else
            {
                slotSkill2_Locked.gameObject.SetActive(false);
                if (unit.OwnSkill_Upgrade != null)
                {
                    slotSkill2.gameObject.SetActive(true);
                    slotSkill2.SetSprite(unit.OwnSkill_Upgrade.SpriteName);
                }
                else
                {
                    slotSkill2.gameObject.SetActive(false);
                }
            }
        }

        if (itemSlot != null)
        {
            
            // The item slot appears only for hero units, and its sprite appears only when an item
            // is owned.
            if (unit.Data.type == HERO_TYPE.Hero)
            {
                itemSlot.SetActive(true);
                if (unit.OwnItem != null)
                {
                    item.gameObject.SetActive(true);
                    item.SetSprite(unit.OwnItem.SpriteName);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                itemSlot.SetActive(false);
            }
            
        }

    }

    public void SetUnitHpProgressbar()
    {
        if (unit == null)
        {
            Debug.LogError("BaseUnit is null");
            return;
        }

        // The bar fill is Hp divided by MaxHp. At 0.3 or below the bar turns red; above that it is
        // green.
        progressHp.Value = unit.Hp / unit.MaxHp;
        txtHp.SetText(unit.Hp + "/" + unit.MaxHp);
        txtHp.RenderText();
        if(progressHp.Value <= 0.3f)
        {

            progressHp.clippedSpriteBar.color = Util.FromRGBA255(214f, 12f, 12f, 255f);
        }
        else
        {
            progressHp.clippedSpriteBar.color = Util.FromRGBA255(21f, 214f, 12f, 255f);
        }
        
    }

    public void ItemClicked()
    {
        UIDescriptionPopupManager popup = UIResourceManager.Shared.CreateUIDescriptionPopupManager();
        // Opens a description popup for the stored unit's owned item.
        popup.CreateUIPopup(unit.OwnItem, POPUP_TYPE.OK);
    }
}
