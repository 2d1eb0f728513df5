/*
 * Goods: a reward or inventory entry named by a goods type, a sub type (an asset name, a character
 * class number, an item code) and an amount. Names come from the game table (GameDB) through the
 * localization table; icons come from the UI atlas, or the item atlas for supply boxes.
 */
using System;
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum GoodsType { ASSET, CHARACTER, SKIN, ANNOUNCE, LANTERN, POTENTIAL_SKILL, BOOSTER, BOOSTER_DURATION, SUPPLY_BOX, TICKET }
    public enum AssetType { BEARPOINT, GEM, GOLD }
    public enum ImageAtlasType { ITEM, UI }

    public class Goods
    {
        public GoodsType goodsType;
        public string subType;
        public int amount;

        public Goods() { }

        public Goods(GoodsType goodsType, string subType, int amount)
        {
            this.goodsType = goodsType;
            this.subType = subType;
            this.amount = amount;
        }

        public int GetIntSubType()
        {
            return int.Parse(this.subType);
        }

        /// <summary>Characters are named by the character table, skins by their character, the rest by the goods name table.</summary>
        public virtual string GetName()
        {
            if (this.goodsType == GoodsType.CHARACTER)
            {
                return GameDB.character.Find(this.GetIntSubType()).Name;
            }
            if (this.goodsType == GoodsType.SKIN)
            {
                return GameDB.character.FindBySkin(this.GetIntSubType()).Name;
            }
            return LocalizationDB.Dynamic(GameDB.GoodsName(this.goodsType, this.subType));
        }

        /// <summary>Format with {0} for the amount: days for boosters with a duration, a count otherwise.</summary>
        public string GetAmountFmt()
        {
            return this.goodsType == GoodsType.BOOSTER_DURATION ? LocalizationDB.Dynamic("{0}일") : "x{0}";
        }

        public string GetNameWithAmount()
        {
            return this.NameWithAmount(" ");
        }

        public string GetNameWithAmount2Line()
        {
            return this.NameWithAmount("\n");
        }

        private string NameWithAmount(string separator)
        {
            if (this.goodsType == GoodsType.CHARACTER || this.goodsType == GoodsType.SKIN)
            {
                return this.GetName();
            }
            return this.GetName() + separator + string.Format(this.GetAmountFmt(), this.amount);
        }

        public UIAtlas GetSpriteAtlas()
        {
            ImageAtlasType atlas = this.goodsType == GoodsType.SUPPLY_BOX ? ImageAtlasType.ITEM : ImageAtlasType.UI;
            return Resources.Load<UIAtlas>("Atlas/" + atlas);
        }

        /// <summary>e.g. ASSET/BEARPOINT gives "Icon_ASSET_BEARPOINT".</summary>
        public string GetSpriteName()
        {
            return string.Format("Icon_{0}_{1}", this.goodsType, this.subType);
        }
    }

    /// <summary>
    /// An entry of the player's inventory; goods with an expiry show the days left instead of a count.
    /// </summary>
    public class InvenGoods : Goods
    {
        public DateTime expireDtm;

        public string GetAmountText()
        {
            if (this.expireDtm == DateTime.MinValue)
            {
                return string.Format(this.GetAmountFmt(), this.amount);
            }
            int days = Math.Max(0, (int)Math.Ceiling((this.expireDtm - DateTime.UtcNow).TotalDays));
            return LocalizationDB.StringFormat("{0}일 남음", days);
        }

        /// <summary>Resource description (textures) of this entry.</summary>
        public T ResourceMeta<T>() where T : BlackSurvival.Resource.GoodsResource, new()
        {
            T meta = new T();
            meta.goods = this;
            return meta;
        }
    }
}

namespace BlackSurvival.Resource
{
    using BlackSurvival.Model;

    public abstract class GoodsResource
    {
        public Goods goods;

        protected Texture2D Load(string kind)
        {
            return Resources.Load<Texture2D>(string.Format("Textures/Goods/{0}/{1}{2}", this.goods.goodsType, this.goods.subType, kind));
        }
    }

    public class AnnounceGoodsResource : GoodsResource
    {
        public Texture2D GetThumTexture() { return this.Load("_thumb"); }
    }

    public class ThumbnailGoodsResource : GoodsResource
    {
        public Texture2D GetTexture() { return this.Load(string.Empty); }
    }
}
