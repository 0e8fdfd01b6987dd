/*
 * Runs the between-waves shop screen for one unit. SetShop fills the hero status board and applies
 * the shop upgrade, which widens the item board and adds sale slots. SetShopBoard then rolls a
 * distinct weighted-random item into each slot and selects the first one. Each slot reports clicks
 * back through TargetingItem, which records selectedIndex for OnBuyClick; a bought slot is
 * destroyed and left as a null entry so the other slots keep their indices. A touch that starts on
 * the background or on a slot drags the slot row sideways, and the row is clamped on release;
 * OnResetClick spends gems to reroll the remaining slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TextBox = CatlikeCoding.TextBox;


public class UIShopManager : MonoBehaviour
{
    [SerializeField]
    private UIStatusBoard heroBoard;

    [SerializeField]
    private TextBox.TextBox txtCoin;

    [SerializeField]
    private List<UIShopSaleItem> saleItemList;



    [SerializeField]
    private TextBox.TextBox explainText;
    [SerializeField]
    private tk2dSprite targeting;

    [SerializeField]
    private List<UITweener> tweenerList;

    [SerializeField]
    private tk2dSlicedSprite itemBoard;

    [SerializeField]
    private Transform scrollArea;
    [SerializeField]
    private Collider bgCollider;
    /// <summary>
    /// Leftmost scroll offset for scrollArea. It stays 0 unless there are more than three slots, so
    /// with three or fewer the row snaps back to 0 on release.
    /// </summary>
    private float maxLength;

    [SerializeField]
    private TextBox.TextBox txtGem;
    [SerializeField]
    private TextBox.TextBox txt_reset;

    [SerializeField]
    private TextBox.TextBox txt_reset2;


    private List<ItemData> itemList = new List<ItemData>();

    /// <summary>
    /// Set when a touch begins on the background or on a slot, and it gates dragging and clamping
    /// for the rest of that touch.
    /// </summary>
    private bool touchOK;

    private BaseUnit unit;

    /// <summary>
    /// Position in saleItemList of the slot the buy button acts on.
    /// </summary>
    private int selectedIndex;

    /// <summary>
    /// True from SetCharacterInven until OnEXITClick. OnFinishAnimate destroys the screen only
    /// while it is false.
    /// </summary>
    private bool isAppear;

    /// <summary>
    /// Slot count read from the shop upgrade table. It is zero when the upgrade is not owned, and
    /// slots from index 3 on are added only when it exceeds 3.
    /// </summary>
    private int upgradeValue;

    private void OnEnable()
    {
        CameraTouchHelper.OnTouchBegan += TouchBegan;
        CameraTouchHelper.OnTouchMoved += TouchMove;
        CameraTouchHelper.OnTouchEnded += TouchEnded;
    }

    private void OnDisable()
    {
        CameraTouchHelper.OnTouchBegan -= TouchBegan;
        CameraTouchHelper.OnTouchMoved -= TouchMove;
        CameraTouchHelper.OnTouchEnded -= TouchEnded;
    }

    private void TouchBegan(TouchFinger finger)
    {
        // The background collider is tested first. If it misses, each non-null slot's BoxCollider
        // is tried, which skips slots already bought and nulled.
        touchOK = Util.IsRayHit(bgCollider, finger.touch.position);

        if (!touchOK)
        {
            foreach (UIShopSaleItem ssi in saleItemList)
            {
                if (ssi == null)
                {
                    continue;
                }

                touchOK = Util.IsRayHit(ssi.GetComponent<BoxCollider>(), finger.touch.position);
                if (touchOK)
                {
                    break;
                }
            }
        }
    }
    public void TouchMove(TouchFinger finger)
    {
        if (!touchOK)
        {
            return;
        }

        // Only the horizontal world delta is applied, so the row slides along x without limits
        // while dragging; TouchEnded applies the limits.
        scrollArea.Translate(new Vector3(finger.WorldDelta.x, 0));
    }

    private void TouchEnded(TouchFinger finger, bool is_tap)
    {
        if (!touchOK)
        {
            return;
        }

        // Snaps the row back into the range -maxLength to 0. With maxLength 350, a release at x =
        // -400 ends at -350 and a release at 20 ends at 0.
        if (scrollArea.localPosition.x > 0f)
        {
            scrollArea.localPosition = Vector3.zero;
        }
        if (scrollArea.localPosition.x < -maxLength)
        {
            scrollArea.localPosition = new Vector3(-maxLength, 0f, 0f);
        }
    }

    public void SetShop(BaseUnit battle_unit)
    {
        this.unit = battle_unit;
        SetCharacterInven();
        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_SHOP_DOOR1);

        // Number of shop upgrades owned. Zero leaves the board size and the slot count as they
        // are.
        int ItemCnt = UserData.Shared.GetUpgradeCount("UPGRADE_SHOP_UPGRADE");

        if(ItemCnt != 0)
        {
            List<UpgradeData> dataList = GameData.Shared.GetDataArray<UpgradeData>();
            foreach(UpgradeData data in dataList)
            {
                if(data.id == "UPGRADE_SHOP_UPGRADE")
                {
                    // The owned count indexes ValueList directly, so the entry at ItemCnt becomes
                    // the slot count used by SetShopBoard.
                    upgradeValue = (int)data.ValueList[ItemCnt];
                }
            }

            // Widens the board by a third of its width minus 22 for each upgrade level. For
            // example, width 322 with ItemCnt 1 gives 322 + 300 / 3 = 422.
            float tmp = itemBoard.dimensions.x + (itemBoard.dimensions.x - 22) / 3 * ItemCnt;
            itemBoard.dimensions = new Vector2(tmp, itemBoard.dimensions.y);
        }

        SetShopBoard();

        // Runs after SetShopBoard so the slots it added are counted. Five slots give 175 * 2 = 350
        // units of scroll, 175 being the spacing used when slots are added.
        if(saleItemList.Count > 3)
        {
            maxLength = 175 * (saleItemList.Count - 3);
        }

        // The shop tutorial is shown once. Marking and saving it right away keeps it from
        // appearing on later visits.
        if (!UserData.Shared.IsView(VIEW_TUTORIAL.How_To_Use_Shop))
        {
            UIResourceManager.Shared.CreateUITutorial7();
            UserData.Shared.ViewTutorial(VIEW_TUTORIAL.How_To_Use_Shop);
            UserData.Shared.SaveData();
        }
    }

    public void SetCharacterInven()
    {
        // Shows the shop's unit and marks the screen as open for OnFinishAnimate.
        heroBoard.SetStatusBoard(unit);
        isAppear = true;
    }

    public void SetShopBoard()
    {
        // The format groups thousands and prints at least one digit, so 1234567 shows as 1,234,567
        // and 0 shows as 0.
        txtCoin.SetText(string.Format("{0:###,###,##0}", unit.TotalCoin));
        txtCoin.RenderText();
        SetGem();
        txt_reset.SetText(string.Format(TextData.GetCurrentLocaleText("TEXT_RESET"),GlobalConstants.kDEFAULT_ITEM_RESET_GEM));
        txt_reset.RenderText();
        txt_reset2.SetText(string.Format(TextData.GetCurrentLocaleText("TEXT_RESET"), GlobalConstants.kDEFAULT_ITEM_RESET_GEM));
        txt_reset2.RenderText();

        // Adds slots for indices 3 up to upgradeValue - 1, each at x = first slot's x + 175 * i.
        // For example, upgradeValue 5 adds two slots at +525 and +700, parented under scrollArea
        // so they scroll with the row.
        if(upgradeValue > 3)
        {
            for(int i = 3; i < upgradeValue; i++)
            {
                UIShopSaleItem ssi = UIResourceManager.Shared.CreateUIShopSaleItem();
                ssi.transform.localPosition = new Vector3(saleItemList[0].transform.position.x + 175 * i, saleItemList[0].transform.position.y, saleItemList[0].transform.position.z);
                ssi.transform.parent = scrollArea.transform;
                saleItemList.Add(ssi);
            }
        }

        // Rare items join the pool only once the special item upgrade is owned at least once.
        int rare_unlock = UserData.Shared.GetUpgradeCount("UPGRADE_SPECIAL_ITEM");

        bool rare_unlocked = rare_unlock == 0 ? false : true;

        // itemList is also the pool OnResetClick draws from, so it must be filled here before any
        // reset.
        foreach (ItemData data in GameData.Shared.GetDataArray<ItemData>())
        {
            if(!rare_unlocked && data.RarityType == ITEM_RARITY.Rare)
                continue;
            itemList.Add(data);
        }

        float item_ratio = 0;
        int item_index = 0;

        // Total weight of the pool. The draw below picks a number between 0 and this total and
        // takes the first item whose running sum reaches it.
        for (int i = 0; i < itemList.Count; i++)
        {
            item_ratio += itemList[i].Ratio;
        }

        List<int> same_shop = new List<int>();

        float rand = 0;
        for (int i = 0; i < saleItemList.Count; i++)
        {
            // With weights 10, 30 and 60 the total is 100. A draw of 35 gives running sums of 10
            // and then 40, so index 1 is chosen.
            rand = UnityEngine.Random.Range(0f, item_ratio);

            float ratio = 0;
            for (int j = 0; j < itemList.Count; j++)
            {
                ratio += itemList[j].Ratio;

                if (ratio >= rand)
                {
                    item_index = j;
                    break;
                }
            }

            // A repeated item is rejected and the same slot is drawn again, so no two slots show
            // the same item.
            if (same_shop.Contains(item_index))
            {
                i--;
            }
            else
            {
                saleItemList[i].SetSaleItem(this, itemList[item_index], i);
                same_shop.Add(item_index);
            }
        }

        // Selects the first slot so the marker and the description are filled in when the shop
        // opens.
        saleItemList[0].OnClick();
    }


    public void TargetingItem(int item_Index, ItemData item)
    {
        // Stored for OnBuyClick. The marker takes the slot's local position, with z forced to
        // -120.
        selectedIndex = item_Index;
        Vector3 targetingPos = saleItemList[selectedIndex].transform.localPosition;
        targetingPos.z = -120f;
        targeting.transform.localPosition = targetingPos;

        // The localized description is used as a format string, with item.Amount as its argument.
        explainText.SetText(string.Format(TextData.GetCurrentLocaleText(item.Desc), item.Amount));
        explainText.RenderText();
    }

    public void OnBuyClick()
    {
        // A sold slot stays null in the list. If every slot is sold, selectedIndex still points at
        // one, so a further buy click returns here.
        if (saleItemList[selectedIndex] == null)
        {
            return;
        }

        // BuyItem's result decides the branch; false shows the not-enough-coin popup.
        if (unit.BuyItem(saleItemList[selectedIndex].Item))
        {
            // Flags the skill tutorial for UIStatusManager.OnFinishAnimate to show later, but only
            // for a skill block bought before that tutorial was seen.
            if(!UserData.Shared.IsView(VIEW_TUTORIAL.How_To_Use_Skill) && saleItemList[selectedIndex].Item.ItemType == ITEM_TYPE.SKILL_BLOCK)
            {
                UITutorial6.tutorial6View = true;
            }

            txtCoin.SetText(string.Format("{0:###,###,##0}", unit.TotalCoin));
            txtCoin.RenderText();

            // The board is refreshed from the battle hero's upperSideUnit rather than from the
            // stored unit.
            heroBoard.SetStatusBoard(BattleManager.Shared.hero.upperSideUnit);

            Destroy(saleItemList[selectedIndex].gameObject);
            // Nulled instead of removed so the remaining slots' stored indices still match their
            // list positions.
            saleItemList[selectedIndex] = null;

            bool isStillBuyable = false;

            // Moves the selection to the first slot still on sale. If none is left, the marker is
            // hidden and a sold-out text replaces the description.
            foreach (UIShopSaleItem ssi in saleItemList)
            {
                if(ssi != null)
                {
                    ssi.OnClick();
                    isStillBuyable = true;
                    break;
                }
            }

            if(!isStillBuyable)
            {
                targeting.gameObject.SetActive(false);
                explainText.SetText(TextData.GetCurrentLocaleText("TEXT_SHOP_ITEM_SOLDOUT"));
                explainText.RenderText(); 
            }

        }
        else
        {
            UIPopupManager popup = UIResourceManager.Shared.CreateUIPopupManager();
            popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ENOUGH_COIN", POPUP_TYPE.OK);
        }
    }

    public void OnEXITClick()
    {
        // The game state switches to the next wave at once, while the closing tweens are still
        // playing.
        GameController.Shared.State = GAME_STATE.NextWave;

        foreach (UITweener tween in tweenerList)
        {
            tween.PlayReverse();
        }

        isAppear = false;

        SoundManager.Shared.PlaySFX(SoundConstants.kSFX_SHOP_DOOR2);
    }

    public void OnFinishAnimate()
    {
        // Ignored while the screen is open, so only a call after OnEXITClick destroys it.
        if (isAppear)
        {
            return;
        }

        Destroy(this.gameObject);
    }

    public void OnResetClick()
    {
        // Gems are deducted and saved before the reroll. A player short of gems is offered the
        // purchase screen instead.
        if(UserData.Shared.PrincessCoin >= GlobalConstants.kDEFAULT_ITEM_RESET_GEM)
        {
            SoundManager.Shared.PlaySFX(SoundConstants.kSFX_BTN_SUFFLE);
            UserData.Shared.PrincessCoin -= GlobalConstants.kDEFAULT_ITEM_RESET_GEM;
            UserData.Shared.SaveData();

            float item_ratio = 0;
            int item_index = 0;

            for (int i = 0; i < itemList.Count; i++)
            {
                item_ratio += itemList[i].Ratio;
            }

            List<int> same_shop = new List<int>();

            float rand = 0;
            // Uses the same weighted draw as SetShopBoard, but only over slots not yet sold.
            // Passing i keeps each slot's index equal to its list position.
            for (int i = 0; i < saleItemList.Count; i++)
            {
                if(saleItemList[i] == null)
                {
                    continue;
                }

                rand = UnityEngine.Random.Range(0f, item_ratio);

                float ratio = 0;
                for (int j = 0; j < itemList.Count; j++)
                {
                    ratio += itemList[j].Ratio;

                    if (ratio >= rand)
                    {
                        item_index = j;
                        break;
                    }
                }

                if (same_shop.Contains(item_index))
                {
                    i--;
                }
                else
                {
                    saleItemList[i].SetSaleItem(this, itemList[item_index], i);
                    same_shop.Add(item_index);
                }
            }

            SetGem();

            InGameUIManager.Shared.resetCnt++;
        }
        else
        {
            UIPopupManager popup = UIResourceManager.Shared.CreateUIPopupManager();
            popup.CreateUIPopup("TEXT_MSG_WARNING", "TEXT_MSG_ENOUGH_GEM_GO_IAP", POPUP_TYPE.YESORNO);
            // Choosing the first button fades to black and then opens the purchase screen.
            popup.btn1OnClick += GotoBlack;
        }

    }
    public void GotoBlack()
    {
        UIBlackInOut black = UIResourceManager.Shared.CreateUIBlackInOut();
        black.OnFinishAction += CreateIAP;
    }
    public void CreateIAP(UIBlackInOut black)
    {
        black.FadeOut();
        // Unsubscribing makes this handler run only once per fade.
        black.OnFinishAction -= CreateIAP;
        UIIAPManager iap = UIResourceManager.Shared.CreateUIIAPManager();
        iap.SetIAP(true);
        // Re-reads the gem count from UserData when the player backs out of the purchase screen.
        iap.backClickDelegate += SetGem;
    }

    public void SetGem()
    {
        // Reads the gem total from UserData rather than from the unit, using the same grouping
        // format as the coin text.
        txtGem.SetText(string.Format("{0:###,###,##0}", UserData.Shared.PrincessCoin));
        txtGem.RenderText();
    }


}
