/*
 * One sale slot in the shop. UIShopManager fills it through SetSaleItem, and OnClick sends the
 * stored index and item back to the manager's TargetingItem.
 */
using UnityEngine;

using TextBox = CatlikeCoding.TextBox;

/// <summary>
/// 상점에서 판매되는 아이템을 표현하는 클래스이다.
/// </summary>
public class UIShopSaleItem : MonoBehaviour
{
    [SerializeField]
    private tk2dBaseSprite itemSprite;

    [SerializeField]
    private TextBox.TextBox itemPrice;

    [SerializeField]
    private tk2dSprite icon;

    [SerializeField]
    private GameObject rareEffect;
    [SerializeField]
    private GameObject rareText;

    private UIShopManager manager;

    private ItemData item;
    public ItemData Item { get { return item; } }

    private string itemExplain;

    /// <summary>
    /// The slot's position in the manager's saleItemList, passed back on click so the manager can
    /// find this slot.
    /// </summary>
    private int index;

    public void SetSaleItem(UIShopManager owner, ItemData item_data, int item_index)
    {
        manager = owner;
        item = item_data;
        index = item_index;
        itemSprite.SetSprite(item.SpriteName);
        itemPrice.SetText(string.Format("{0:###,###,##0}", item.Cost));
        itemPrice.RenderText();

        // Picks the type icon; an item type not listed here leaves the icon as it was.
        switch (item.ItemType)
        {
            case ITEM_TYPE.ITEM :
                icon.SetSprite("icon_item");
                break;
            case ITEM_TYPE.UPGRADE:
                icon.SetSprite("icon_upgrade");
                break;
            case ITEM_TYPE.SKILL_BLOCK:
                icon.SetSprite("icon_skill");
                break;
        }

        // Both rare markers are set every time, so a slot rerolled to a common item drops them.
        if(item.RarityType == ITEM_RARITY.Rare)
        {
            rareEffect.SetActive(true);
            rareText.SetActive(true);
        }
        else
        {
            rareEffect.SetActive(false);
            rareText.SetActive(false);
        }
    }

    public void OnClick()
    {
        manager.TargetingItem(index, item);
    }
}
