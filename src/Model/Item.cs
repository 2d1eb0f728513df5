/*
 * Items: the Item codes of the game's items, ItemData (an item's name, grade, completion points and
 * make count, with its grade colour and icon for the item views), and LobbyItem, the lobby's item
 * card component that LobbyItemGroup lays out.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum Item
    {
        NONE, STIMULANT, BOOTS_OF_ZEPHYRUS, WHETSTONE, SILENCER, COARSE_SILENCER, NAIL, HEARTBIT_SENSOR, RADAR,
        ARROW, BULLET, NETWORK_PC, SYSTEM_PASSCODE, JEOMHYEOLBUB, OPG, QUEEN_OF_HEART
    }

    public enum ItemGrade { COMMON, UNCOMMON, RARE, EPIC, LEGEND }
}

public class ItemData
{
    private static readonly string[] GradeColors = { "ffffff", "3ad13a", "3aa0ff", "b35cff", "ffb400" };
    private const string GrayColor = "808080";

    public BlackSurvival.Model.Item code;
    public string name;
    public BlackSurvival.Model.ItemGrade grade;
    public int completePoint;
    public int initialBundleQty;

    public string GetItemName()
    {
        return LocalizationDB.Dynamic(this.name);
    }

    /// <summary>NGUI colour code (rrggbb) of the grade, or gray.</summary>
    public string GetGradeColor(bool gray)
    {
        return gray ? GrayColor : GradeColors[(int)this.grade];
    }

    public string GetItemColorName()
    {
        return string.Format("[{0}]{1}[-]", this.GetGradeColor(false), this.GetItemName());
    }

    public string GetCompletePoint()
    {
        return this.completePoint.ToString("N0");
    }

    public Texture GetIconTexture()
    {
        return Resources.Load<Texture2D>("Textures/Item/" + this.code);
    }
}

public class LobbyItem : MonoBehaviour
{
}
