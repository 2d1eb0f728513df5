/*
 * Displays one item tile with an icon, a grade-colored name, points and an optional make count,
 * all found by child name in Awake. SetupInfo stores the ItemData and fills the widgets. SetGray
 * and SetupGradeHaveColor then dim or restore the tile from that stored item. Clicks forward the
 * button's option text and number to the open LobbyItemView to move through its item tree.
 */
using UnityEngine;

public class ItemSetObj : MonoBehaviour
{
    private UISprite IconBG = null;
    private UILabel Name = null;
    private UILabel Point = null;
    /// <summary>
    /// Optional: stays null on prefabs without the Spr_MakeCount/Label_MakeCount child, and every
    /// make-count update is then skipped.
    /// </summary>
    private UILabel MakeCount = null;

    private UITexture Icon = null;

    private ItemData CompItem = null;
	
    private void Awake()
    {
        CompItem = null;

        Name = transform.Find("Label_Name").GetComponent<UILabel>();
        Point = transform.Find("Label_Point").GetComponent<UILabel>();

        IconBG = transform.Find("Spr_BG").GetComponent<UISprite>();

        if (transform.Find("Spr_MakeCount/Label_MakeCount") != null)
        {
            MakeCount = transform.Find("Spr_MakeCount/Label_MakeCount").GetComponent<UILabel>();
        }
        else
        {
            MakeCount = null;
        }

        Icon = transform.Find("Tx_Icon").GetComponent<UITexture>();

        ClearItem();
    }

    public void ClearItem()
    {
        CompItem = null;

        Name.text = string.Empty;
        Point.text = string.Empty;

        if (MakeCount != null)
        {
            MakeCount.text = string.Empty;
        }

        SetItemIcon(null);
    }

    private void SetItemIcon(ItemData itemData)
    {
        if (itemData != null)
        {
            Icon.mainTexture = itemData.GetIconTexture();
        }
        else
        {
            disposeRf();
        }
    }

    public void SetupInfo(ItemData itemData)
    {
        CompItem = itemData;

        // NGUI reads the bracketed grade color in front of the name as a color tag for the label
        // text.
        Name.text = string.Format("[{1}]{0}", itemData.GetItemName(), itemData.GetGradeColor(false));
        Point.text = itemData.GetCompletePoint();

        if (MakeCount != null)
        {
            // Shows initialBundleQty through a localized count format.
            MakeCount.text = LocalizationDB.StringFormat("{0}개", itemData.initialBundleQty);
        }

        SetItemIcon(itemData);
    }

    /// <summary>
    /// Does nothing before SetupInfo. True restores full color; false dims the icon and background
    /// to the half color and the points to the quarter color.
    /// </summary>
    public void SetupGradeHaveColor(bool ColorHave = true)
    {
        if (CompItem != null)
        {
            Name.text = string.Format("[{1}]{0}", CompItem.GetItemName(), CompItem.GetGradeColor(!ColorHave));

            if (ColorHave == true)
            {
                Icon.color = GlobalConfig.color_Full;
                IconBG.color = GlobalConfig.color_Full;
                Point.color = GlobalConfig.color_Full;
            }
            else
            {
                Icon.color = GlobalConfig.color_Half;
                IconBG.color = GlobalConfig.color_Half;
                Point.color = GlobalConfig.color_Quater;
            }
        }
    }

    public ItemData GetItem()
    {
        return CompItem;
    }

    /// <summary>
    /// Grayed tiles also get the dimmed colors, so the gray flag and ColorHave are always opposite.
    /// </summary>
    public void SetGray(bool _flag)
    {
        Icon.GrayScale(_flag);
        SetupGradeHaveColor(!_flag);
    }

    /// <summary>
    /// Clears the texture on the material as well as on the widget.
    /// </summary>
    public void disposeRf()
    {
        if (Icon.material != null)
        {
            Icon.material.mainTexture = null;
        }

        Icon.mainTexture = null;
    }

    public void OnClick(ButtonProperty property)
    {
        LobbyItemView tempPopUpView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();

        if (tempPopUpView != null)
        {
            tempPopUpView.SetTreeItem(property.optionText, property.optionNumber);
        }
    }

    /// <summary>
    /// Passes only the option number, unlike OnClick, which also sends the option text.
    /// </summary>
    public void OnClickMore(ButtonProperty property)
    {
        LobbyItemView tempPopUpView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();

        if (tempPopUpView != null)
        {
            tempPopUpView.SelectLowItem(property.optionNumber);
        }
    }
}
