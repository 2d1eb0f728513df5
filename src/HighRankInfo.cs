/*
 * Displays one high-rank item tile. Awake finds its icon, name and point widgets by child name and
 * clears them, and SetupInfo fills them from an ItemData. A click passes the stored item to the
 * open LobbyItemView. Clearing the icon drops the texture reference from both the widget and its
 * material.
 */
using UnityEngine;

public class HighRankInfo : MonoBehaviour
{
    private UITexture Icon = null;
    private UILabel Name = null;
    private UILabel Point = null;

    private ItemData CompItem = null;
	
    /// <summary>
    /// Each child must exist under these names; otherwise the lookup returns null and Awake fails.
    /// </summary>
    private void Awake()
    {
        Icon = transform.Find("Tx_Icon").GetComponent<UITexture>();
        Name = transform.Find("Label_Name").GetComponent<UILabel>();
        Point = transform.Find("Label_Point").GetComponent<UILabel>();

        ClearItem();
    }

    public void ClearItem()
    {
        Name.text = string.Empty;
        Point.text = string.Empty;

        SetItemIcon(null);

        CompItem = null;
    }

    public void SetupInfo(ItemData _Item)
    {
        CompItem = _Item;

        this.Name.text = _Item.GetItemColorName();
        Point.text = _Item.GetCompletePoint();

        SetItemIcon(CompItem);
    }

    public void SetupName(int _Number)
    {
        gameObject.name = string.Format("HighRankItem_{0}", _Number);
    }

    public void SetGray(bool _flag)
    {
        Icon.GrayScale(_flag);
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

    public void disposeRf()
    {
        if (Icon.material != null)
        {
            Icon.material.mainTexture = null;
        }

        Icon.mainTexture = null;
    }

    /// <summary>
    /// The click is ignored when no LobbyItemView instance is available. After ClearItem it passes
    /// null.
    /// </summary>
    public void OnClickHighRankItem(ButtonProperty property)
    {
        LobbyItemView tempPopUpView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();

        if (tempPopUpView != null)
        {
            tempPopUpView.SelectHighRankItem(CompItem);
        }
    }
}
