/*
 * Shows the character roster as a scrolling grid of five cards per row, with one tab per weapon
 * type. Each enable binds the widgets and clears the roster. RequestData then fetches the
 * characters and refreshes products in parallel, and only when both succeed does it sort the
 * roster and build the discount table. ShowCategory filters the sorted roster into
 * filteredCharacterList and rebuilds the wrap content, whose row callback renders five cards from
 * that list. Clicking a card closes the main menu and opens the character detail panel once its
 * data is set.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterContainerView : ContainerView
{
    /// <summary>
    /// Cards per grid row; the row count and each row's first index in filteredCharacterList are
    /// derived from it.
    /// </summary>
    private const int ITEM_COLUMN_COUNT = 5;
    private UIScrollView uiScrollView;
    private UIWrapContent uiWrapContent;
    /// <summary>
    /// Full roster from the server, sorted in place by SortCharacterList; null until a request
    /// succeeds, and reset to null on every enable.
    /// </summary>
    private List<Character> characterList;
    /// <summary>
    /// The subset of characterList for the current tab, kept in the same sorted order; the grid
    /// reads only this list.
    /// </summary>
    private List<Character> filteredCharacterList = new List<Character>();
    /// <summary>
    /// Active promotion per character class, rebuilt on each sort; it drives both the sort order
    /// and the discount tag.
    /// </summary>
    private Dictionary<int, Promotion> promotionInfo = new Dictionary<int, Promotion>();
    /// <summary>
    /// Tab button per weapon type, with NONE as the all tab; filled once by Init.
    /// </summary>
    private Dictionary<WeaponType, ArchTabButton> categoryIndexer = new Dictionary<WeaponType, ArchTabButton>();

    private static readonly Color32 SELECTION_BORDER_COLOR = new Color32(60, 163, 230, 255);

    public CharacterContainerView() : base()
    {
    }

    protected void OnEnable()
    {
        Init();
    }

    /// <summary>
    /// Does nothing until the roster has loaded. A value that is not a WeaponType falls back to
    /// NONE, which shows every character.
    /// </summary>
    public override void ShowCategory(int weaponType)
    {
        if (characterList == null)
        {
            return;
        }

        if (!Enum.IsDefined(typeof(WeaponType), weaponType))
        {
            ShowCategory((int)WeaponType.NONE);
            return;
        }

        // Pressing the matching tab keeps the tab highlight in step when the category is chosen
        // from code rather than by a click.
        if (categoryIndexer.ContainsKey((WeaponType)weaponType))
        {
            categoryIndexer[(WeaponType)weaponType].PushButton();
        }

        filteredCharacterList.Clear();

        if (weaponType == (int)WeaponType.NONE)
        {
            filteredCharacterList.AddRange(characterList);
        }
        else
        {
            // A character is kept when the weapon type is one of its main familiarities in the
            // character table.
            for (int i = 0; i < characterList.Count; i++)
            {
                CharacterClassData characterData = GameDB.character.Find(characterList[i].characterClass);

                if (characterData.FindMainFamiliarities().ContainsKey((WeaponType)weaponType))
                {
                    filteredCharacterList.Add(characterList[i]);
                }
            }
        }

        selectedCategory = weaponType;
        UpdateView();
    }

    public void OnTabChange(ButtonProperty property)
    {
        ShowCategory(property.optionNumber);
    }

    public void OnClickItem(ButtonProperty buttonProperty)
    {
        if (Lobby_Panel<LobbyCharacterDetail>.Instance == null)
        {
            ArchLogger.Error("[CharacterContainerView.OnClickItem] LobbyCharacterDetail is null");
            return;
        }

        // The main menu is closed first, and the detail panel opens only in the callback, after
        // SetCharacterData has applied the character class carried in optionNumber.
        Singleton<LobbyPanelManager>.inst.closePanel(Lobby_Panel<Lobby_MainMenu>.inst);
        Lobby_Panel<Lobby_MainMenu>.inst.CloseContainers();

        Lobby_Panel<LobbyCharacterDetail>.inst.SetCharacterData(buttonProperty.optionNumber, true, () =>
        {
            Lobby_Panel<LobbyCharacterDetail>.inst.open();
        });

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(buttonProperty.optionNumber, SoundTotalSituation.SELECT);
    }

    void Init()
    {
        if (uiScrollView == null)
        {
            uiScrollView = GameUtil.Bind<UIScrollView>(transform, "Table/WrapScrollView");
        }

        if (uiWrapContent == null)
        {
            uiWrapContent = GameUtil.Bind<UIWrapContent>(uiScrollView.transform, "WrapContent");
        }

        // Tabs are registered only on the first enable; adding the same key a second time would
        // throw.
        if (categoryIndexer.Count <= 0)
        {
            categoryIndexer.Add(WeaponType.NONE, GameUtil.Bind<ArchTabButton>(transform, "Tab/ALL"));
            categoryIndexer.Add(WeaponType.PUNCH, GameUtil.Bind<ArchTabButton>(transform, "Tab/PUNCH"));
            categoryIndexer.Add(WeaponType.BLUNT, GameUtil.Bind<ArchTabButton>(transform, "Tab/BLUNT"));
            categoryIndexer.Add(WeaponType.BLADE, GameUtil.Bind<ArchTabButton>(transform, "Tab/BLADE"));
            categoryIndexer.Add(WeaponType.STAB, GameUtil.Bind<ArchTabButton>(transform, "Tab/STAB"));
            categoryIndexer.Add(WeaponType.THROW, GameUtil.Bind<ArchTabButton>(transform, "Tab/THROW"));
            categoryIndexer.Add(WeaponType.GUN, GameUtil.Bind<ArchTabButton>(transform, "Tab/GUN"));
            categoryIndexer.Add(WeaponType.BOW, GameUtil.Bind<ArchTabButton>(transform, "Tab/BOW"));
        }

        // Dropping the roster on each enable makes ShowCategory a no-op until RequestData returns
        // fresh data.
        characterList = null;
    }

    protected override void RequestData(Action<bool> callback = null)
    {
        // Both requests run in parallel. The characters call stores the roster, and the product
        // refresh counts as failed when it returns null. SortCharacterList runs only if both
        // succeed, and callback receives the overall result.
        ArchAsync.Parallel(
            (cb) =>
            {
                var request = CharacterApi.characters();
                RequestDelegate.request<CharacterApi.CharactersResult>(request, (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb.Invoke(false);
                    }
                    else
                    {
                        characterList = res.characters;
                        cb.Invoke(true);
                    }
                });
            }, (cb) =>
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct((res) =>
                {
                    cb.Invoke(res != null);
                });
            })
            .OnSuccess(() =>
            {
                SortCharacterList();
            })
            .Excute(callback);
    }

    private void SortCharacterList()
    {
        if (characterList == null)
        {
            return;
        }

        // Discounts are looked up only for characters whose purchase type is NONE or TRIAL,
        // through their GEM product.
        List<Character> viewTargetCharacters = characterList.FindAll(x => x.characterPurchaseType == CharacterPurchaseType.NONE || x.characterPurchaseType == CharacterPurchaseType.TRIAL);

        promotionInfo.Clear();

        foreach (var character in viewTargetCharacters)
        {
            Product product = GameDB.product.FindCharacter(character.characterClass, PurchaseMethod.GEM);

            if (product != null)
            {
                string productId = product.productId;
                Promotion promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(productId);
                if (promotion != null)
                {
                    promotionInfo.Add(character.characterClass, promotion);
                }
            }
        }

        // Sort keys, in order: higher purchase type first, with every value above ETERNAL counted
        // as ETERNAL; discounted before not; NEW tag before not; COMING_SOON tag before not;
        // higher grade; higher rankPlayCount; then lower characterClass. The last key settles
        // every remaining tie, so the order is the same on each load.
        characterList.Sort((Character x, Character y) =>
        {
            int compareResult;

            int tempX = Mathf.Min((int)CharacterPurchaseType.ETERNAL, (int)x.characterPurchaseType);
            int tempY = Mathf.Min((int)CharacterPurchaseType.ETERNAL, (int)y.characterPurchaseType);
            compareResult = tempY.CompareTo(tempX);
            compareResult = compareResult == 0 ? promotionInfo.ContainsKey(y.characterClass).CompareTo(promotionInfo.ContainsKey(x.characterClass)) : compareResult;

            // 0 sorts before 1, so tagged characters come first.
            tempX = IsExistTag(x, true) ? 0 : 1;
            tempY = IsExistTag(y, true) ? 0 : 1;
            compareResult = compareResult == 0 ? tempX.CompareTo(tempY) : compareResult;

            tempX = IsExistTag(x, false) ? 0 : 1;
            tempY = IsExistTag(y, false) ? 0 : 1;
            compareResult = compareResult == 0 ? tempX.CompareTo(tempY) : compareResult;

            compareResult = compareResult == 0 ? ((int)y.characterGrade).CompareTo((int)x.characterGrade) : compareResult;
            compareResult = compareResult == 0 ? y.rankPlayCount.CompareTo(x.rankPlayCount) : compareResult;
            compareResult = compareResult == 0 ? x.characterClass.CompareTo(y.characterClass) : compareResult;

            return compareResult;
        });
    }

    private void UpdateView()
    {
        // Culling is off, and the rows run downward from index 0: maxIndex is 0 and minIndex is
        // zero or negative.
        uiWrapContent.cullContent = false;
        uiWrapContent.maxIndex = 0;
        // Unary minus applies before the division, which truncates toward zero. With 12
        // characters, -11/5 = -2, so rows 0, -1 and -2 hold 5, 5 and 2 cards. With 0 characters,
        // 1/5 = 0, which gives one row with every card hidden.
        uiWrapContent.minIndex = -(filteredCharacterList.Count - 1) / ITEM_COLUMN_COUNT;

        uiWrapContent.onInitializeItem = (go, wrapIndex, realIndex) =>
        {
            Lobby250ItemGroup itemGroup = go.GetComponent<Lobby250ItemGroup>();

            if (itemGroup != null)
            {
                // realIndex is 0 or negative, so the row at realIndex -2 starts at list index 10.
                RenderRow(itemGroup, -realIndex * ITEM_COLUMN_COUNT);
            }
        };

        // The row objects are reordered by name and the scroll view returns to the top, so a new
        // filter starts from its first row.
        uiWrapContent.SortAlphabetically();
        uiScrollView.ResetPosition();
    }

    private void RenderRow(Lobby250ItemGroup itemGroup, int page)
    {
        Lobby250Item[] items = itemGroup.GetItems();

        for (int i = 0; i < items.Length; i++)
        {
            Lobby250Item item = items[i];

            // Slots past the end of the list, or with a negative start, are hidden rather than
            // left showing old cards.
            if (page < 0 || filteredCharacterList.Count <= page)
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
                Character character = filteredCharacterList[page];
                RenderItem(item, character);
            }

            ++page;
        }

        // Re-lays out the group after slots were shown or hidden.
        itemGroup.Reposition();
    }

    private void RenderItem(Lobby250Item item, Character character)
    {
        if (item == null || character == null)
        {
            return;
        }

        string nickname = character.CharData.Name;
        Texture2D texture = character.FullTexture;
        CharacterGrade grade = character.characterGrade;
        // Ownership comes from the product manager's owned list, not from the character's purchase
        // type.
        bool isOwn = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists(x => x.characterClass == character.characterClass);
        bool isTrial = character.characterPurchaseType == CharacterPurchaseType.TRIAL;

        Rect allItemRect = GameDB.character.GetLobbyCharacterItmeRect(character.activeCharacterSkinType);

        item.CreateCharacterCard(nickname, texture, (int)grade, isOwn, isTrial, MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsActiveLive2D(character.activeCharacterSkinType), allItemRect)
            .AddDeadMark(character.toNormalRemainSeconds);
        item.SetOnClickEvent(OnClickItem, nickname, character.characterClass);

        // A discount tag takes precedence: the NEW or COMING_SOON tag is looked up only for
        // characters without a promotion.
        if (promotionInfo.ContainsKey(character.characterClass))
        {
            item.AddDiscountTag(promotionInfo[character.characterClass].discountPercent);
        }
        else
        {
            List<NewProduct> newProducts = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts;

            if (newProducts != null)
            {
                for (int i = 0; i < newProducts.Count; i++)
                {
                    NewProduct newProduct = newProducts[i];
                    Product newProductData = GameDB.product.Find(newProduct.productId);

                    if (newProductData.goods.goodsType == GoodsType.CHARACTER)
                    {
                        Product charProductGem = GameDB.product.FindCharacter(character.characterClass, PurchaseMethod.GEM);
                        Product charProductGold = GameDB.product.FindCharacter(character.characterClass, PurchaseMethod.GOLD);

                        // A new-product entry belongs to this character when its id is the
                        // character's GEM or GOLD product; the first match supplies the tag.
                        if (newProductData.productId == charProductGem?.productId ||
                            newProductData.productId == charProductGold?.productId)
                        {
                            item.AddTypeTag(newProduct.type);
                            break;
                        }
                    }
                }
            }
        }

        // The user's active character gets the blue selection border.
        if (Lobby.inst.user.GetActiveCharacterNum() == character.characterNum)
        {
            item.AddColorFrame(SELECTION_BORDER_COLOR);
        }
    }

    /// <summary>
    /// Returns true when a new-product entry of type NEW (isNew true) or COMING_SOON (isNew false)
    /// is a character product whose id matches this character's GEM or GOLD product. The sort calls
    /// it four times per comparison, and each call scans the whole new-product list.
    /// </summary>
    public bool IsExistTag(Character character, bool isNew)
    {
        List<NewProduct> newProducts = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetNewProducts;

        if (newProducts != null)
        {
            foreach (var product in newProducts)
            {
                Product newProductData = GameDB.product.Find(product.productId);
                NewProductType newProductTypeToCheck = isNew ? NewProductType.NEW : NewProductType.COMING_SOON;

                if (newProductData.goods.goodsType == GoodsType.CHARACTER && product.type == newProductTypeToCheck)
                {
                    Product charProductGem = GameDB.product.FindCharacter(character.characterClass, PurchaseMethod.GEM);
                    Product charProductGold = GameDB.product.FindCharacter(character.characterClass, PurchaseMethod.GOLD);

                    if (newProductData.productId == charProductGem?.productId ||
                        newProductData.productId == charProductGold?.productId)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
