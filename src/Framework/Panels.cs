/*
 * Lobby panels and views that the scripts reach: the main menu with its containers (one per tab;
 * a container loads its data, then shows the asked category, or its last one for -1), the
 * inventory view of the collection, the match-waiting panel, the character detail panel and the
 * item view that the item tiles drive.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// The values double as indexes into Lobby_MainMenu.containers, whose length is taken from this
/// enum, so a new tab gets a slot automatically but reordering shifts which container each tab
/// opens.
/// </summary>
public enum ContainerTab
{
    Shop,
    MysteryPC,
    Collection,
    Character,
}

public enum CollectionCategory
{
    Inven,
    Story,
    Housing,
}

public abstract class ContainerView : MonoBehaviour
{
    /// <summary>
    /// Category shown when Show is called with a negative category.
    /// </summary>
    public int selectedCategory;

    protected ContainerView() : base()
    {
    }

    public abstract void ShowCategory(int category);

    /// <summary>
    /// Answers success at once, so a container that does not override this shows its category
    /// synchronously inside Show; overrides fetch their data first and report whether it arrived.
    /// </summary>
    protected virtual void RequestData(Action<bool> callback = null)
    {
        callback(true);
    }

    /// <summary>
    /// The view is activated before the request, so on a failed request it stays visible without
    /// any category shown; for example, Show(-1) with selectedCategory 2 shows category 2, while
    /// Show(1) shows 1.
    /// </summary>
    public void Show(int category)
    {
        gameObject.SetActive(true);
        RequestData((success) =>
        {
            if (success)
                ShowCategory(category < 0 ? selectedCategory : category);
        });
    }
}

public class Lobby_MainMenu : Lobby_Panel<Lobby_MainMenu>
{
    /// <summary>Container of each ContainerTab, by its value; tabs without one stay null.</summary>
    public ContainerView[] containers = new ContainerView[Enum.GetValues(typeof(ContainerTab)).Length];

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    public void ShowContainer(ContainerTab tab, int category)
    {
        // Deactivates every container first so only the chosen tab's container ends up active.
        CloseContainers();
        LobbyPanelManager.inst.openPanel(this);
        // The menu panel is already open here, so a tab without a container leaves the menu open
        // with no container active and only logs the error.
        if (containers[(int)tab] == null)
        {
            ArchLogger.Error("[Lobby_MainMenu.ShowContainer] no container : {0}", tab);
            return;
        }
        containers[(int)tab].Show(category);
    }

    public void CloseContainers()
    {
        foreach (var container in containers)
        {
            if (container != null)
                container.gameObject.SetActive(false);
        }
    }
}

public class LobbyCollectionViewInven : LobbyCollectionView
{
    public UIGrid grid;
    public GameObject itemPrefab;
    public CollectionInvenItem selectedItem;
    private readonly List<CollectionInvenItem> items = new List<CollectionInvenItem>();

    /// <summary>One cell per inventory entry, rebuilt on each enable.</summary>
    protected override void _OnEnable()
    {
        // Old cells are destroyed and the selection cleared before rebuilding, since selectedItem
        // would otherwise point at a destroyed cell.
        foreach (var item in items)
            Destroy(item.gameObject);
        items.Clear();
        selectedItem = null;

        foreach (var goods in Lobby.inst.inven.goods)
        {
            GameObject obj = Instantiate(itemPrefab);
            // Passing false keeps the prefab's local position and scale under the grid instead of
            // preserving its world transform.
            obj.transform.SetParent(grid.transform, false);
            obj.SetActive(true);
            CollectionInvenItem item = obj.GetComponent<CollectionInvenItem>();
            item.Init(this, goods);
            items.Add(item);
        }
        // Lays out the cells once after all of them are added rather than after each one.
        grid.Reposition();
    }

    public void onClickItem(CollectionInvenItem item)
    {
        // Clearing the previous highlight keeps at most one cell selected; clicking the already
        // selected cell clears it and sets it again, so it stays selected.
        if (selectedItem != null)
            selectedItem.setSelected(false);
        selectedItem = item;
        item.setSelected(true);
    }
}

public class Lobby_WaitingMatch : Lobby_Panel<Lobby_WaitingMatch>
{
    public bool isWaiting;

    public bool IsWaiting()
    {
        return isWaiting;
    }

    public void ShowBlockingPopUp()
    {
        PopUpControl.inst.Warning(LocalizationDB.Dynamic("매칭 대기 중에는 이용할 수 없습니다."));
    }
}

public class LobbyCharacterDetail : Lobby_Panel<LobbyCharacterDetail>
{
    public UILabel nameLabel;
    public int selectedCharacterClass;
    public Character character;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    public void SetSelectedCharacter(int characterClass)
    {
        selectedCharacterClass = characterClass;
    }

    public void SetDataRequestCharacters(int characterClass)
    {
        // Always fetches the roster again and runs no callback afterwards.
        SetCharacterData(characterClass, true, null);
    }

    /// <summary>
    /// Selects the character and, when isRequest, first fetches the roster again; the callback runs
    /// once the data is shown.
    /// </summary>
    public void SetCharacterData(int characterClass, bool isRequest, Action callback)
    {
        // The selection is stored before any request because ShowCharacter reads the name from
        // selectedCharacterClass, not from character.
        SetSelectedCharacter(characterClass);
        if (!isRequest)
        {
            ShowCharacter(callback);
            return;
        }
        RequestDelegate.request<CharacterApi.CharactersResult>(CharacterApi.characters(), (err, res) =>
        {
            // On an error, character is left as it was and the callback never runs.
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            // Find yields null when the roster has no character of this class.
            character = res.characters.Find(x => x.characterClass == characterClass);
            ShowCharacter(callback);
        });
    }

    private void ShowCharacter(Action callback)
    {
        nameLabel.text = LocalizationDB.Dynamic(GameDB.character.Find(selectedCharacterClass).Name);
        if (callback != null)
            callback();
    }
}

public class LobbyItemView : BigPopUpView
{
    public ItemData selectedItem;
    public string treeItem;
    public int treeIndex;
    public int lowItemIndex;

    /// <summary>
    /// Answers success at once, so BigPopupControl.ShowBigPopup opens this view without waiting for
    /// any data.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {
        responsedCallback(true);
    }

    public void SelectHighRankItem(ItemData item)
    {
        selectedItem = item;
    }

    public void SetTreeItem(string item, int index)
    {
        treeItem = item;
        treeIndex = index;
    }

    public void SelectLowItem(int index)
    {
        lowItemIndex = index;
    }
}
