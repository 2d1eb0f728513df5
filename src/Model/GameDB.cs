/*
 * GameDB: the game's static tables (characters, products, constants, attendance events, quests,
 * field types, goods names), read once from the embedded data file GameDB.json; Load(json) reloads
 * them from a text of the same shape. The table classes find rows by their keys.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using BlackSurvival.Model;
using UnityEngine;

public static class GameDB
{
    public static CharacterTable character;
    public static ProductTable product;
    public static Constants constants;
    public static AttendanceEventTable attendanceEvent;
    public static QuestTable quest;
    public static FieldTypeTable fieldType;
    /// <summary>Localization key of each goods name, by "GOODSTYPE_subType".</summary>
    public static Dictionary<string, string> goodsName;

    private class Tables
    {
        public CharacterTable character;
        public ProductTable product;
        public Constants constants;
        public AttendanceEventTable attendanceEvent;
        public QuestTable quest;
        public FieldTypeTable fieldType;
        public Dictionary<string, string> goodsName;
    }

    static GameDB()
    {
        Load();
    }

    public static void Load(string json = null)
    {
        if (json == null)
        {
            using (StreamReader r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("GameDB.json")))
                json = r.ReadToEnd();
        }
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        Tables t = JsonSerializer.Deserialize<Tables>(json, options);
        character = t.character ?? new CharacterTable();
        product = t.product ?? new ProductTable();
        constants = t.constants ?? new Constants();
        attendanceEvent = t.attendanceEvent ?? new AttendanceEventTable();
        quest = t.quest ?? new QuestTable();
        fieldType = t.fieldType ?? new FieldTypeTable();
        goodsName = t.goodsName ?? new Dictionary<string, string>();
    }

    /// <summary>The name key of a goods, or "TYPE_subType" itself when the table has none.</summary>
    public static string GoodsName(GoodsType goodsType, string subType)
    {
        string key = goodsType + "_" + subType, name;
        return goodsName.TryGetValue(key, out name) ? name : key;
    }
}

public class Constants
{
    /// <summary>Hours between two free bear-point roulette draws.</summary>
    public int FREE_BP_ROULETTE_HOURS;
}

public class CharacterTable : List<CharacterClassData>
{
    public CharacterClassData Find(int characterClass)
    {
        return this.Find(x => x.characterNum == characterClass);
    }

    public CharacterClassData FindBySkin(int skinType)
    {
        return this.Find(x => x.skins.Exists(s => s.skinType == skinType));
    }

    public int GetDefaultSkinType(int characterClass)
    {
        return this.Find(characterClass).skins[0].skinType;
    }

    public Texture2D GetSkinTexture(int skinType)
    {
        return Resources.Load<Texture2D>("Character/Full/" + skinType);
    }

    public Texture2D GetEventStatTexture(int skinType)
    {
        return Resources.Load<Texture2D>("Character/Event/" + skinType);
    }

    public Texture2D GetProfileSprite(int skinType)
    {
        return Resources.Load<Texture2D>("Character/Profile/" + skinType);
    }

    /// <summary>The part of the full texture a lobby card shows; the whole texture for an unknown skin.</summary>
    public Rect GetLobbyCharacterItmeRect(int skinType)
    {
        CharacterClassData data = this.FindBySkin(skinType);
        float[] r = data == null ? null : data.skins.Find(s => s.skinType == skinType).itemRect;
        return r == null ? new Rect(0, 0, 1, 1) : new Rect(r[0], r[1], r[2], r[3]);
    }
}

public class ProductTable : List<Product>
{
    public Product Find(string productId)
    {
        return this.Find(x => x.productId == productId);
    }

    /// <summary>The product that sells the character for the given asset.</summary>
    public Product FindCharacter(int characterClass, PurchaseMethod purchaseMethod)
    {
        return this.Find(x => x.goods != null && x.goods.goodsType == GoodsType.CHARACTER && x.goods.subType == characterClass.ToString() && x.purchaseMethod == purchaseMethod);
    }

    /// <summary>The roulette of the type that draws count times.</summary>
    public Product FindRoulett(string rouletteType, int count)
    {
        return this.Find(x => x.rouletteType == rouletteType && x.count == count);
    }
}

public class AttendanceEventTable : List<AttendanceEvent>
{
    public AttendanceEvent Find(int eventId)
    {
        return this.Find(x => x.eventId == eventId);
    }
}

public class FieldTypeTable : List<FieldTypeData>
{
    public FieldTypeData Find(int fieldType)
    {
        return this.Find(x => x.fieldType == fieldType);
    }
}

namespace BlackSurvival.Model
{
    /// <summary>A field (map area) type: its name key and background texture.</summary>
    public class FieldTypeData
    {
        public int fieldType;
        public string name;
        public string backgroundPath;

        public Texture2D Background
        {
            get { return Resources.Load<Texture2D>(this.backgroundPath); }
        }
    }
}
